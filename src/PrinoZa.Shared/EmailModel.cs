namespace PrinoZa.Shared.Models
{
    /// <summary>
    /// An e-mail for the server to send; the AutoEmail ids pick the stored recipient lists.
    /// </summary>
    public class EmailModel
    {
        public string sSubject { get; set; }
        public string sMessage { get; set; }
        public string sStackTrack { get; set; }
        public string sUA { get; set; }
        public string sUser { get; set; }
        public string sCC { get; set; }
        public bool isHTML { get; set; }
        public int AutoEmailClassId { get; set; }
        public int AutoEmailGroupClassId { get; set; }
    }
}
