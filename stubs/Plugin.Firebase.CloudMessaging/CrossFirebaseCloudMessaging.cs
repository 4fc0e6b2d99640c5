// Stand-in for Plugin.Firebase's cloud messaging: the device's push registration, whose token the phone gives, and
// the push messages the phone delivers, told to the app's listeners.
using Plugin.Firebase.CloudMessaging.EventArgs;

namespace Plugin.Firebase.CloudMessaging
{
	public static class CrossFirebaseCloudMessaging
	{
		// The device's push token; null until the phone gives one.
		public static string Token { get; private set; }

		public static FirebaseCloudMessagingImplementation Current { get; private set; } = new();

		/// <summary>The app starts in a new process: no listener of an earlier start, the token this install was given.</summary>
		public static void Start(string token)
		{
			Token = token;
			Current = new();
		}

		/// <summary>The push service gives the device a new token; the app hears it through TokenChanged.</summary>
		public static void GiveToken(string token)
		{
			Token = token;
			Current.TellToken(token);
		}
	}

	public class FirebaseCloudMessagingImplementation
	{
		public static string ChannelId { get; set; }

		public event EventHandler<FCMTokenChangedEventArgs> TokenChanged;

		public event EventHandler<FCMNotificationReceivedEventArgs> NotificationReceived;

		// A tapped notification is read by the app itself from the intent's extras; nothing here listens for it.
		public static void OnNewIntent(object intent)
		{
		}

		public Task CheckIfValidAsync() => Task.CompletedTask;

		public Task<string> GetTokenAsync() => Task.FromResult(CrossFirebaseCloudMessaging.Token);

		internal void TellToken(string token) => TokenChanged?.Invoke(this, new FCMTokenChangedEventArgs(token));

		/// <summary>A push message reaches the device (the phone delivers it): the app's listeners are told.</summary>
		public void Receive(IDictionary<string, string> data) =>
			NotificationReceived?.Invoke(this, new FCMNotificationReceivedEventArgs(new FCMNotification(data)));
	}

	public class FCMNotification
	{
		public FCMNotification(IDictionary<string, string> data) => Data = data;

		public IDictionary<string, string> Data { get; }
	}
}

namespace Plugin.Firebase.CloudMessaging.EventArgs
{
	public class FCMTokenChangedEventArgs : System.EventArgs
	{
		public FCMTokenChangedEventArgs(string token) => Token = token;

		public string Token { get; }
	}

	public class FCMNotificationReceivedEventArgs : System.EventArgs
	{
		public FCMNotificationReceivedEventArgs(FCMNotification notification) => Notification = notification;

		public FCMNotification Notification { get; }
	}
}
