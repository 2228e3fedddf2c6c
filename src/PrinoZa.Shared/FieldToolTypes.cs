/*
 * Holds a single tool type string, one per row.
 */
namespace PrinoZa.Shared.Models
{
    public class FieldToolTypes
    {
        public string TOOLTYPE { get; set; }
    }
}
