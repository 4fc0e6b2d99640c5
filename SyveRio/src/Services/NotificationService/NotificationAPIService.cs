using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Services.RequestService;
using SyveRio.Shared;

namespace SyveRio.Services.NotificationService
{
    public class NotificationAPIService
    {
        IRequestService requestService = DependencyService.Get<IRequestService>();

        /// <summary>
        /// The signed-in user's notifications, newest first as the server sends them.
        /// </summary>
        public async Task<IEnumerable<NotificationsModel>> ReadNotifications()
        {
            return await requestService.GetAsync<List<NotificationsModel>>($"{Settings.BaseUrl}/api/notification/read?language={Settings.Language}", Settings.Token);
        }
    }
}
