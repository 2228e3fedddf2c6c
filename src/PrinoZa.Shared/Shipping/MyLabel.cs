/*
 * Maps one MYLABEL row for Dapper.Contrib: three text boxes, a user, an optional job number and a
 * logo flag, keyed by a database-generated MYLABELID.
 */
using Dapper.Contrib.Extensions;

namespace PrinoZa.Shared.Models.Shipping
{
    [Table("MYLABEL")]
    public class MyLabel
    {
        [Key]
        public int MYLABELID { get; set; }
        public string MYLABELUSER { get; set; }
        public string MYLABELBOX1 { get; set; }
        public string MYLABELBOX2 { get; set; }
        public string MYLABELBOX3 { get; set; }
        public int? JOBNUMBER { get; set; }
        public bool LOGO { get; set; }
    }
};
