
/*
 * Handles push notification events: it registers a new device token with the backend and
 * dispatches received payloads by notification type. Registration and the family list refresh run
 * on the thread pool and swallow every exception, so callers get neither a result nor an error.
 * Received reads the notification_type entry. By type, it bumps the app badge count when not in
 * the foreground, forwards the payload to the badge or chat view model, or reloads the family
 * list.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Devices;
using SyveRio.Services.DeviceService;
using System.Collections.Generic;

using System.Linq;

using SyveRio.Shared.Enums;

using SyveRio.Services.LoginService;
using SyveRio.ViewModels;

namespace SyveRio.Helpers
{
    public static class PushNotification
    {
        public static void NewToken(string token)
        {
            DeviceAPIService deviceService = new DeviceAPIService();

            // Runs detached from the caller, and sends the platform name in lower case, such as
            // android.
            Task.Run(async () =>
            {
                try
                {
                    var result = await deviceService.AddDevice(token, "", DeviceInfo.Platform.ToString().ToLower());
                    // When registration fails, the previous token is kept in OldDeviceToken; on
                    // success, OldDeviceToken is cleared.
                    if (result)
                    {
                        Settings.OldDeviceToken = "";
                    }
                    else
                    {
                        Settings.OldDeviceToken = Settings.DeviceToken;
                    }

                    // Stored after either result, but skipped if AddDevice throws, because the
                    // catch below swallows the exception.
                    Settings.DeviceToken = token;

                }
                catch { }

            });
        }

        public static void Received(ref Dictionary<string, string> data, bool isForGround)
        {
            // Stays NA when the payload has no notification_type key; NA matches no case, so
            // nothing happens.
            NotificationType type = NotificationType.NA;

            if (data.Count <= 0)
                return;

            if (data.Keys.Contains("notification_type"))
            {
                // Enum.Parse accepts a member name or a numeric string; any other value throws out
                // of Received, since nothing here catches it.
                type = (NotificationType)Enum.Parse(
                  typeof(NotificationType), data["notification_type"].ToString());
            }

            switch (type)
            {
                case NotificationType.GeneralNotifications:
                    HandleNotification(ref data);
                    return;

                case NotificationType.MemberAdded:
                case NotificationType.MemberAddedAlert:                   

                    UpdateFamilyList();

                    return;

                case NotificationType.UpdatePolicy:
                    // Badges counts notifications that arrive while the app is in the background;
                    // foreground arrivals leave it unchanged.
                    if(!isForGround)
                        Settings.Badges++;

                    return;

                case NotificationType.ChattingNotification:
                    // Chat payloads go to the chat view model and leave Badges unchanged.
                    HandleChatNotification(ref data);
                    
                    return;



                case NotificationType.LabResultAdded:

                    if (!isForGround)
                        Settings.Badges++;

                    HandleMedicalBadges(1);
                    return;

                case NotificationType.RequestPAS:
                    if (!isForGround)
                        Settings.Badges++;

              HandleMedicalBadges(8);
                    HandleNotification(ref data);
                    return;

                case NotificationType.Visits:
                    if (!isForGround)
                        Settings.Badges++;

                    HandleMedicalBadges(3);
                    HandleNotification(ref data);
                    return;


                case NotificationType.RequestAdmissio:
                    if (!isForGround)
                        Settings.Badges++;

                    HandleMedicalBadges(6);
                    HandleNotification(ref data);
                    return;

                case NotificationType.RequestAcceptCashingGaranti:
                    if (!isForGround)
                        Settings.Badges++;

                    HandleMedicalBadges(7);
                    HandleNotification(ref data);


                    
                    return;




                case NotificationType.ApprovalAdded:
                    if (!isForGround)
                        Settings.Badges++;

                    HandleMedicalBadges(1);
                    HandleNotification(ref data);
                    
                    return;
            }

        }

        private static void HandleMedicalBadges(int badgeId)
        {
        }

        private static void HandleChatNotification(ref Dictionary<string, string> data)
        {
            try
            {
                // Any exception from the chat handler is swallowed.
                ChatOnlineViewModel.Instance.HandleChatMessage(ref data);
            }
            catch { }
        }

        private static void HandleNotification(ref Dictionary<string, string> data)
        {
            try
            {
                BadgeSettings.Instance.HandleNotification(ref data);
            }
            catch { }
        }

        private static void UpdateFamilyList()
        {
            // Settings.FamilyList is replaced only if GetFamily returns; on error the previous
            // list stays.
            Task.Run(async () =>
            {
                try
                {
                    LoginAPIService service = new LoginAPIService();
                    Settings.FamilyList = await service.GetFamily();

                }
                catch { }

            });

        }
    }
}
