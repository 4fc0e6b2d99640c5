/*
 * Receives Firebase data messages on Android and, when the payload carries a title, body,
 * notification_type and internal_key, raises a stored badge count and posts a local notification.
 * Tapping the notification opens MainActivity with the type and key passed as extras.
 * Settings.ShowBadges is the shared state: OnMessageReceived increments it before SendNotification
 * reads it into the notification's number.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using Firebase.Messaging;
using SyveRio.Helpers;

namespace SyveRio.Platforms.Android
{
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            base.OnMessageReceived(message);

            // All four keys must be present; if any one is missing, the message is ignored and the
            // badge counter stays as it was.
            if (message.Data.TryGetValue("title", out string? title) &&
                message.Data.TryGetValue("body", out string? body) &&
                message.Data.TryGetValue("notification_type", out string? type) &&
                message.Data.TryGetValue("internal_key", out string? internalkey))
            {
                // The increment comes before SendNotification so the shown number includes this
                // message, e.g. a count of 2 becomes 3 and the notification displays 3.
                Settings.ShowBadges++;
                SendNotification(title, body, type, internalkey);
            }
        }

        private void SendNotification(string? title, string? messageBody, string? notificationType, string? messageId)
        {
            // Ids fall in 0 to 999, so separate messages usually keep their own notifications;
            // when two messages draw the same id, the later one replaces the earlier.
            var notificationId = (new Random()).Next(1000);

            var context = global::Android.App.Application.Context;
            // The builder below must use this same id so the notification is posted through the
            // channel created here.
            string channelId = "default_notification_channel";

            // ✅ Buat channel untuk Android 8.0+ (API 26+)
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                // Creating the channel again with its own importance leaves it unchanged, so this
                // is repeated on every message.
                var channel = new NotificationChannel(channelId, "General Notifications", NotificationImportance.High)
                {
                    Description = "Default Channel"
                };
                channel.SetShowBadge(true);

                var notificationManager = (NotificationManager?)context?.GetSystemService(Context.NotificationService);
                notificationManager?.CreateNotificationChannel(channel);
            }

            var intent = new Intent(context, typeof(MainActivity));
            // ClearTop with SingleTop reuses a running MainActivity instead of stacking a new one,
            // so the extras reach the existing instance.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra("notification_type", notificationType);
            intent.PutExtra("message_id", messageId);

            // Android 12 and later require a mutability flag on PendingIntents, and Immutable
            // satisfies that.
            var pendingIntent = PendingIntent.GetActivity(context, 0, intent,
                PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);

            // Reads the counter already incremented in OnMessageReceived.
            int unreadCount = Settings.ShowBadges;

            var notificationBuilder = new NotificationCompat.Builder(context, channelId)
                .SetContentTitle(title)
                .SetContentText(messageBody)
                .SetSmallIcon(Resource.Drawable.notification_icon_background)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent)
                .SetNumber(unreadCount) // ✅ Tambah angka badge
                .SetPriority(NotificationCompat.PriorityHigh);

            var notificationManagerCompat = NotificationManagerCompat.From(context);
            notificationManagerCompat.Notify(notificationId, notificationBuilder.Build());
        }

    }
}
