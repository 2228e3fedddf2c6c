/*
 * Bundles a tool request header, its detail lines, the entries not in the list and the sending
 * employee into one object.
 */
using System.Collections.Generic;

namespace PrinoZa.Shared.Models
{
    public class FieldToolEmail
    {
        public FieldToolHeader Header { get; set; }
        public List<FieldToolDetail> Detail { get; set; }
        public List<FieldToolNotInList> NotInList { get; set; }
        public Employee Sender { get; set; }
    }
}
