/*
 * Reports an ID, a success flag and an error message for a time update.
 */
namespace PrinoZa.Shared.Models
{
    public class UpdateTimeResult
    {
        public int Id { get; set; }
        public bool IsSuccessful { get; set; }
        public string ErrorMessage { get; set; }
    }
}
