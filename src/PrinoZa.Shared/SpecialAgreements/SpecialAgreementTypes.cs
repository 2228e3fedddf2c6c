/*
 * Numbers special agreement types; multi-word members carry Description text with spaces, and None
 * is zero, the default of an unset field.
 */
using System.ComponentModel;

namespace PrinoZa.Shared.Models.SpecialAgreements
{
    public enum SpecialAgreementTypes
    {
        None = 0,
        Traveler = 1,
        [Description("Key Employee")]
        KeyEmployee = 2,
        [Description("Direct Appointment")]
        DirectAppointment = 3,
        [Description("Advancement")]
        Advancement = 4
    }
}
