/*
 * Selects which field-time hour fields to check, from none through each kind to all.
 */
using System.ComponentModel.DataAnnotations;

namespace PrinoZa.Shared.Models.FieldTime
{
    public enum ValidateFieldTimeFields
    {
        None = 0,
        Straight = 1,
        Over = 2,
        Double = 3,
        Total = 4,
        All = 5
    }
}
