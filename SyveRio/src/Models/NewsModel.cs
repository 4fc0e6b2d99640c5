/*
 * Extends the shared news model with scroll settings; the constructor creates a default
 * ScrollToConfiguration so Config starts non-null.
 */
using SyveRio.Controls;
using SyveRio.Shared;

namespace SyveRio.Models
{
    public class NewsModel : Shared.NewsModel, IScrollItem, IConfigurableScrollItem
    {
        public ScrollToConfiguration Config { get; set; }

        public NewsModel() 
        {
            Config = new ScrollToConfiguration();
        }
    }
}
