using Microsoft.Maui.Controls;
using SyveRio.Models;
using SyveRio.Shared.Enums;

namespace SyveRio.Views.Templates
{
    public class MessageTemplateSelector : DataTemplateSelector
    {
        public DataTemplate UserTextTemplate { get; set; }
        public DataTemplate UserReplyTextTemplate { get; set; }
        public MessageTemplateSelector()
        {
            // Defaults are set here, but both properties are settable, so a page can replace
            // either template after construction.
            this.UserTextTemplate = new DataTemplate(() => new UserTextTemplate());
            this.UserReplyTextTemplate = new DataTemplate(() => new UserReplyTextTemplate());
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var itemDetail = item as ChatDetailModel;
            // Any message type other than User falls through to the reply layout, so new message
            // types get that layout too.
            if (itemDetail.MessageType != MessageType.User)
                return this.UserReplyTextTemplate;
            return this.UserTextTemplate;
        }
    }
}
