// Stand-in for Plugin.Firebase's cloud messaging: the device's push registration, whose token the phone sets.
namespace Plugin.Firebase.CloudMessaging;

public static class CrossFirebaseCloudMessaging
{
	// The device's push token; null until the phone gives one.
	public static string Token { get; set; }

	public static FirebaseCloudMessagingImplementation Current { get; } = new();
}

public class FirebaseCloudMessagingImplementation
{
	public static string ChannelId { get; set; }

	// A tapped notification is read by the app itself from the intent's extras; nothing here listens for it.
	public static void OnNewIntent(object intent)
	{
	}

	public Task CheckIfValidAsync() => Task.CompletedTask;

	public Task<string> GetTokenAsync() => Task.FromResult(CrossFirebaseCloudMessaging.Token);
}
