/*
 * Defines an empty reading page model and a read entry with an id and a name.
 */
namespace SyveRio.Models
{
    public class ReadingPageModel
    {
    }


    public class ReadModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
