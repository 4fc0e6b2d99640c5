using System.Collections.ObjectModel;
using SyveRio.Shared;

namespace SyveRio.Models
{
    /// <summary>
    /// A group of chat messages.
    /// </summary>
    public class ChatGroupModel : ObservableCollection<ChatDetailModel>
    {
    }
}
