// Stand-in for AndroidX.Core (NotificationCompat, NotificationManagerCompat) and Xamarin.Firebase.Messaging
// (FirebaseMessagingService, RemoteMessage): a push is delivered by the phone (Handset.DeliverPushAsync).
using Android.App;
using Android.Content;

namespace AndroidX.Core.App
{
	public static class NotificationCompat
	{
		public const int PriorityHigh = 1;

		public class Builder
		{
			readonly string channelId;
			string? title, text;
			int number;
			bool autoCancel;
			PendingIntent? contentIntent;

			public Builder(Context? context, string channelId) => this.channelId = channelId;

			public Builder SetContentTitle(string? value) { title = value; return this; }
			public Builder SetContentText(string? value) { text = value; return this; }
			/// <summary>
			/// The icon is ignored here; Android refuses to post a notification without a valid
			/// small icon.
			/// </summary>
			public Builder SetSmallIcon(int icon) => this;
			public Builder SetAutoCancel(bool value) { autoCancel = value; return this; }
			public Builder SetContentIntent(PendingIntent? value) { contentIntent = value; return this; }
			public Builder SetNumber(int value) { number = value; return this; }
			public Builder SetPriority(int priority) => this;

			public Notification Build() => new()
			{
				ChannelId = channelId, Title = title, Text = text, Number = number, AutoCancel = autoCancel, ContentIntent = contentIntent
			};
		}
	}

	public class NotificationManagerCompat
	{
		NotificationManagerCompat() { }
		public static NotificationManagerCompat From(Context? context) => new();
		public void Notify(int id, Notification notification) => global::Android.Handset.Current.NotificationManager.Notify(id, notification);
		public bool AreNotificationsEnabled() => global::Android.Handset.Current.NotificationManager.AreNotificationsEnabled();
	}
}

namespace Firebase.Messaging
{
	public class RemoteMessage
	{
		public RemoteMessage(IDictionary<string, string> data) => Data = data;
		public IDictionary<string, string> Data { get; }
	}

	public class FirebaseMessagingService : Service
	{
		public const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";
		public virtual void OnMessageReceived(RemoteMessage message) { }
		public virtual void OnNewToken(string token) { }
	}
}
