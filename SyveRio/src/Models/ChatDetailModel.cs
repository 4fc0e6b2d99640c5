using SyveRio.Helpers;

namespace SyveRio.Models
{
    /// <summary>
    /// A chat message as the chat page shows it: the sender's initial, and whether the time fits
    /// on the line beside a short message.
    /// </summary>
    public class ChatDetailModel : Shared.ChatDetailModel
    {
        public bool IsTimeVisible => (this.Message ?? string.Empty).Length <= 30;

        public string Avatar => string.IsNullOrEmpty(Settings.Name) ? string.Empty : Settings.Name.Substring(0, 1).ToUpper();
    }
}
