/*
 * Holds two job numbers, Job1 and Job2, as one request input.
 */
namespace PrinoZa.Shared.Models
{
    public class JobGroupParam
    {
        public int Job1 { get; set; }
        public int Job2 { get; set; }
    }
}
