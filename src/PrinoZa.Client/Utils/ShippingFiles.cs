using PrinoZa.Shared.Models.Shipping;

namespace PrinoZa.Client.Utils
{
  /// <summary>
  /// Links to a packing list's documents in the file service: one Documents folder per job and packing list.
  /// </summary>
  public static class ShippingDocuments
  {
    public static string GetPackingFolderUrl(int jobNumber, string packNo)
      => $"/api/SharePointFileService/Files/{jobNumber}/{Uri.EscapeDataString(packNo)}/Documents";

    public static SharePointDocument GetSharePointDocument(int jobNumber, string packNo, string file) => new()
    {
      File = file,
      Url = GetPackingFolderUrl(jobNumber, packNo) + "/" + Uri.EscapeDataString(file),
      OpenNew = true
    };
  }

  /// <summary>
  /// Links to a packing list's photos, and their store paths (job/packNo/Photos/file) for GetBase64Image.
  /// </summary>
  public static class ShippingPhotos
  {
    public static string GetPackingFolderUrl(int jobNumber, string packNo)
      => $"/api/SharePointFileService/Files/{jobNumber}/{Uri.EscapeDataString(packNo)}/Photos";

    public static string GetPhotoUrl(int jobNumber, string packNo, string file)
      => GetPackingFolderUrl(jobNumber, packNo) + "/" + Uri.EscapeDataString(file);

    public static string GetPhotoPath(int jobNumber, string packNo, string file) => $"{jobNumber}/{packNo}/Photos/{file}";
  }
}
