/*
 * Declares async operations on rental field equipment records for a job: three per-job list reads
 * plus a returns read, and insert, update and delete. Lookup lists of descriptions, sizes and
 * special options come from separate calls, and each write takes a model and returns a model.
 */
namespace PrinoZa.Shared.Models
{
    public interface IRentalFieldEquipment_Service
    {
        Task<List<RentalFieldEquipmentModel>> GetRFE(int JobNumber);
        Task<List<RentalFieldEquipmentModel>> GetNOTRFE(int JobNumber);
        Task<List<RentalFieldEquipmentModel>> GetRETRFE(int JobNumber);
        Task<List<string>> GetDescriptions();
        Task<List<RFESizes>> GetRFESizes();
        Task<List<RFESpecOps>> GetRFESpecOps();
        Task<RentalFieldEquipmentModel> InsertRFE(RentalFieldEquipmentModel xrfe);
        Task<RentalFieldEquipmentModel> DeleteRFE(RentalFieldEquipmentModel fe);
        Task<RentalFieldEquipmentModel> UpdateRFE(RentalFieldEquipmentModel xrfe);
        Task<List<RentalFieldEquipmentModel>> GetRFEReturns(int JobNumber);
    }
}
