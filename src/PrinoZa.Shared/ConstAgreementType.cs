/*
 * Holds the agreement type strings; Keyman's text is "Key Employee", not its name.
 */
namespace PrinoZa.Shared.Models
{
    public static class ConstAgreementType
    {
        public const string None = "None";
        public const string Traveler = "Traveler";
        public const string Keyman = "Key Employee";
    }

}
