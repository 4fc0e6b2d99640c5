/*
 * Reads the chat list and one chat's messages by contact id. Adding a message takes the caller's
 * timestamp and returns a bool.
 */
using SyveRio.Models;

namespace SyveRio.Services.ChatOnlineService
{
    public interface IChatService
    {
        Task<IEnumerable<ChatOnlineModel>> ReadChatsOnline();
        Task<IEnumerable<ChatDetailModel>> ReadChatDetails(int contactusId);
        Task<bool> AddChatMessage(int contcatUsId, string message, DateTime createdDate);

    }
}
