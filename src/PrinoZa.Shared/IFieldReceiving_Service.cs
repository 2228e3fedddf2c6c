/*
 * Declares async reads of receiving and received items per job, updates to a record or its
 * received quantity, and transactions per purchasing identifier.
 */
namespace PrinoZa.Shared.Models
{
    public interface IFieldReceiving_Service
    {
        Task<List<FieldReceivingModel>> GetReceiving(int JobNumber);
        Task<List<FieldReceivingModel>> GetReceived(int JobNumber);
        Task<FieldReceivingModel> UpdateReceiving(FieldReceivingModel fr);
        Task<FieldReceivingModel> UpdateQtyRcvd(FieldReceivingModel fr);
        Task<List<FieldReceivingTransaction>> GetTransactions(int purchasingId);
    }
}
