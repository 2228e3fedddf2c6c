/*
 * Holds one state's abbreviation and name, a W4 flag, and a string code and an int code.
 */
using System.ComponentModel.DataAnnotations;

namespace PrinoZa.Shared.Models
{
    public class States
    {
        public string stateAbbreviation { get; set; }
        public string stateName { get; set; }
        public bool stateW4 { get; set; }
        public string CMAS_StCode { get; set; }
        public int CMAS_GLCode { get; set; }
    }
}
