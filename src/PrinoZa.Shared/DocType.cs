/*
 * Numbers the picture document types with fixed, non-consecutive identifier values.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Dapper.Contrib.Extensions;

namespace PrinoZa.Shared.Models
{
    public enum DocType
    {
        DLPicture = 3,
        SSPicture = 5,
        UCPicture = 28,
        VCPicture = 29
    }
}
