/*
 * Declares async email sending and lookups of automatic recipients and recipient groups by numeric
 * class identifier.
 */
namespace PrinoZa.Shared.Models
{
    public interface IEmail_Service
    {
        Task<EmailModel> SendErrorEmail(EmailModel em, string host);
        Task<EmailModel> SendMail(EmailModel em);
        Task<List<AutoRecipients>> GetAutoRecipients(int classID);
        Task<List<AutoRecipientGroup>> GetAutoRecipientGroups(int classID);
    }
}
