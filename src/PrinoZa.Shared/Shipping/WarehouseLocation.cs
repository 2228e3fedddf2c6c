/*
 * Maps tblWarehouseLocations rows for Dapper.Contrib with a database-generated Id, a name, a
 * description and an active flag.
 */
using Dapper.Contrib.Extensions;

namespace PrinoZa.Shared.Models.Shipping
{
    [Table("tblWarehouseLocations")]
    public class WarehouseLocation
    {
        [Key]
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
    }
}
