/*
 * Holds an employee number and name; FullName reads as "Last, First".
 */
namespace PrinoZa.Shared.Models.Shipping
{
    public class PackingEmployee
    {
        public int Number { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string FullName { get { return LastName + ", " + FirstName; } }
    }
}
