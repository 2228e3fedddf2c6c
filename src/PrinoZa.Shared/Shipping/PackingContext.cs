/*
 * Bundles lookup lists for packing screens with an OS string, held as public fields rather than
 * properties.
 */
namespace PrinoZa.Shared.Models.Shipping
{
    public class PackingContext
    {
        public List<PackingEmployee> PackingEmployees;
        public List<CompanyAddress> Vendors;
        public List<CompanyAddress> JobShippingAddresses;
        public List<CompanyContact> JobShippingContacts;
        public string OS;
    }
}
