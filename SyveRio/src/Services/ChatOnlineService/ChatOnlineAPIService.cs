/*
 * Sends chat messages, reads the messages of one conversation and lists open chats through
 * IRequestService. Two chat models share a name: the Shared one is the body that is sent, and the
 * Models one is what reads return.
 */
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using SyveRio.Shared.Enums;
using Microsoft.Maui.Controls;

namespace SyveRio.Services.ChatOnlineService;

public class ChatOnlineAPIService : IChatService
{
    IRequestService requestService = DependencyService.Get<IRequestService>();

    public async Task<bool> AddChatMessage(int contcatUsId, string message, DateTime createdDate)
    {
        // A new message is marked as typed by the user with status 0. The creation time comes from
        // the caller, not from the clock here.
        Shared.ChatDetailModel chatDetail = new()
        {
            ContactUsId = contcatUsId,
            CreatedOn = createdDate,
            Message = message,
            MessageStatus = 0,
            MessageType = MessageType.User,
        };

        // Adding and reading messages pass an empty string as the token, while the chat list
        // passes Settings.Token.
        return await requestService.PostAsync<Shared.ChatDetailModel,bool>(Settings.BaseUrl + "/api/chat/add",chatDetail,"");
    }

    public async Task<IEnumerable<Models.ChatDetailModel>> ReadChatDetails(int contactusId)
    {
        return await requestService.GetAsync<IEnumerable<Models.ChatDetailModel>>(Settings.BaseUrl + $"/api/chat/read?contactusId={contactusId}", "");
    }

    public async Task<IEnumerable<ChatOnlineModel>> ReadChatsOnline()
    {
        return await requestService.GetAsync<IEnumerable<ChatOnlineModel>>(Settings.BaseUrl+ "/api/chat/list",Settings.Token);
    }
}
