using System;

namespace SyveRio.Shared
{
    /// <summary>
    /// A news entry; ImageUrl is the link the entry opens.
    /// </summary>
    public class NewsModel : BaseModel
    {
        public int Id { get; set; }
        public int ContentTypeId { get; set; }
        public string? Title { get; set; }
        public string? Content { get; set; }
        public DateTime DateOfShow { get; set; }
        public string? ThumbnailURL { get; set; }
        public string? ImageUrl { get; set; }
    }
}
