/*
 * Declares async lookup, maximum, minimum and sum queries, each taking and returning a
 * HelperModel.
 */
namespace PrinoZa.Shared.Models
{
    public interface IHelper_Service
    {
        Task<HelperModel> Dlookup(HelperModel h);
        Task<HelperModel> DMax(HelperModel h);
        Task<HelperModel> DMin(HelperModel h);
        Task<HelperModel> DSum(HelperModel h);
    }
}
