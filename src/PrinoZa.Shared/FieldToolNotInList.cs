/*
 * Holds a tool line for a job that is entered by name, with its ID, request number, quantity, name
 * and note.
 */
using System.ComponentModel.DataAnnotations;

namespace PrinoZa.Shared.Models
{
    public class FieldToolNotInList
    {
        public int TOOLID { get; set; }
        public int JOBNUMBER { get; set; }
        public string TOOLREQNO { get; set; }
        public int TOOLQTY { get; set; }

        /// <summary>
        /// Validation rejects names longer than 100 characters and shows this message.
        /// </summary>
        [StringLength(100, ErrorMessage = "That tool name that you entering is more than 100 characters.")]
        public string TOOLNAMEJN { get; set; }

        public string TOOLNOTE { get; set; }
    }
}
