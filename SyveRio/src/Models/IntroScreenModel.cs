/*
 * Holds the title, image and description text of one intro screen.
 */
namespace SyveRio.Models
{
    public class IntroScreenModel
    {
        public string IntroTitle { get; set; }
        public string IntroImage { get; set; }
        public string IntroDescription { get; set; }
    }
}
