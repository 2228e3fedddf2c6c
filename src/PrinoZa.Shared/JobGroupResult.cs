/*
 * Reports success or an error message, together with a list of grouped job numbers.
 */
using System.Collections.Generic;

namespace PrinoZa.Shared.Models
{
    public class JobGroupResult
    {
        public bool Ok { get; set; }
        public string ErrorMessage { get; set; }
        public List<int> JobGroup { get; set; }
    }
}
