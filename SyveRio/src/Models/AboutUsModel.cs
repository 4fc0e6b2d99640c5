namespace SyveRio.Models
{
    /// <summary>
    /// An entry of the about-us and branches lists; Image is an embedded image name.
    /// </summary>
    public class AboutUsModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public string Description { get; set; }
    }
}
