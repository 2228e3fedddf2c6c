// Stands in for BlazorInputFile: the code only imports the namespace; uploads go through Telerik.
namespace BlazorInputFile;

public interface IFileListEntry { }
