namespace PrinoZa.Shared.Models;

/// <summary>
/// Returns every drawing for the given job number.
/// </summary>
public interface IDrawingList_Service
{
    /// <summary> Gets List of all Drawings for the requested Job. </summary>
    Task<List<DrawingListsModel>> GetDrawingList(int JobNumber);
}
