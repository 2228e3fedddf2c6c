/*
 * Pairs a job number with a free-text search term for packing lists.
 */
namespace PrinoZa.Shared.Models.Shipping
{
    public class SearchPackingListsParams
    {
        public int JobNumber { get; set; }
        public string SearchTerm { get; set; }
    }
}
