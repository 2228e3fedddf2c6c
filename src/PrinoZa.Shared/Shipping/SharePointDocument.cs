/*
 * Describes a SharePoint file name, its URL and an OpenNew flag.
 */
namespace PrinoZa.Shared.Models.Shipping
{
    public class SharePointDocument
    {
        public string File { get; set; }
        public string Url { get; set; }
        public bool OpenNew { get; set; }
    }
}
