/*
 * Holds one saved link with its title, an ID and a number.
 */
namespace PrinoZa.Shared.Models
{
    public class Favorites
    { 
        public int Number { get; set; }
        public string Link { get; set; }
        public string LinkTitle { get; set; }
        public int ID { get; set; }
    }
}
