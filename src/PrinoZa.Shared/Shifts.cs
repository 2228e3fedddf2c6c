/*
 * Names work shifts; Night_B3 carries a description with its hyphenated display text.
 */
using System.ComponentModel;

namespace PrinoZa.Shared.Models
{
    public enum Shifts
    {
        Day = 0,
        Night = 1,
        [Description("Night-B3")]
        Night_B3 = 2,
        Third = 3
    }
}
