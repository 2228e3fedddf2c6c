// Part of the stand-in for the API server (not the real one): /api/SharePointFileService, packing-list documents and photos from the seed files in files/.
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.StaticFiles;

namespace ApiServer;

public static class SharePointFileServiceEndpoints
{
    public static void MapSharePointFileService(this WebApplication app)
    {
        var dir = Path.Combine(AppContext.BaseDirectory, "files");
        if (!Directory.Exists(dir)) dir = Path.Combine(app.Environment.ContentRootPath, "files");
        var g = app.MapGroup("/api/SharePointFileService");
        g.MapGet("/GetPackingDocuments/{job:int}/{packNo}", (int job, string packNo, Store s) => s.PackingFolder(job, packNo, "Documents").Select(f => f.File).ToList());
        g.MapGet("/GetPackingPhotos/{job:int}/{packNo}", (int job, string packNo, Store s) => s.PackingFolder(job, packNo, "Photos").Select(f => f.File).ToList());
        // The path is job/packNo/folder/file; the answer is the photo as a plain-text data URL.
        g.MapPost("/GetBase64Image", ([FromBody] string path, Store s) =>
        {
            var p = path?.Split('/', 4);
            var f = p?.Length == 4 && int.TryParse(p[0], out var job) ? s.PackingFolder(job, p[1], p[2]).FirstOrDefault(x => x.File == p[3]) : null;
            return Results.Text(f == null ? "" : "data:image/jpeg;base64," + Convert.ToBase64String(File.ReadAllBytes(Path.Combine(dir, f.Source))));
        });
        // The links: a folder lists its file names, a file is served from its seed file.
        g.MapGet("/Files/{job:int}/{packNo}/{folder}", (int job, string packNo, string folder, Store s) => s.PackingFolder(job, packNo, folder).Select(f => f.File).ToList());
        g.MapGet("/Files/{job:int}/{packNo}/{folder}/{file}", (int job, string packNo, string folder, string file, Store s) =>
        {
            var f = s.PackingFolder(job, packNo, folder).FirstOrDefault(x => x.File == file);
            if (f == null) return Results.NotFound();
            new FileExtensionContentTypeProvider().TryGetContentType(f.Source, out var type);
            return Results.File(Path.Combine(dir, f.Source), type ?? "application/octet-stream");
        });
    }
}
