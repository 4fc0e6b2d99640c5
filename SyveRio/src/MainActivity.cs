/*
 * Runs the app's Android activity, prepares push notifications and turns notification taps into
 * in-app updates. OnCreate passes the launching intent on, creates the notification channel before
 * the MAUI base runs, asks for notification permission on API 33 and later, and starts fetching
 * the push token. Because the activity is single-task, a tap while it is alive arrives through
 * OnNewIntent. Both paths go through HandleIntent, which raises Settings.ShowBadges and sends a
 * NotificationMessage.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using Microsoft.Maui;
using Plugin.Firebase.CloudMessaging;
using SyveRio.Helpers;
using CommunityToolkit.Mvvm.Messaging;
using SyveRio.Messages;
using System;
using Plugin.Fingerprint;

namespace SyveRio
{
	[Activity(Theme = "@style/SELLEZO.MainTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
	public class MainActivity : MauiAppCompatActivity
	{
		protected override void OnCreate(Bundle? savedInstanceState)
		{
			HandleIntent(Intent);
			CreateNotificationChannelIfNeeded();
			base.OnCreate(savedInstanceState);
			if ((int)global::Android.OS.Build.VERSION.SdkInt >= 33)
			{
				// Posting notifications needs a runtime grant from API 33 onward. The 1000 is the
				// request code returned with the result.
				RequestPermissions(new[] { global::Android.Manifest.Permission.PostNotifications }, 1000);
			}
			// Marking the exception handled keeps it from ending the process, so it is only
			// written to the console.
			AndroidEnvironment.UnhandledExceptionRaiser += (_, e) =>
			{
				System.Console.WriteLine($"Unhandled exception: {e.Exception}");
				e.Handled = true;
			};
			// This call is not awaited, so OnCreate finishes while the token request is still
			// running.
			GetDeviceTokenAsync();
			Plugin.Fingerprint.CrossFingerprint.SetCurrentActivityResolver(() => this);

		}
		public async Task GetDeviceTokenAsync()
		{
			try
			{

				await CrossFirebaseCloudMessaging.Current.CheckIfValidAsync();
				var token = await CrossFirebaseCloudMessaging.Current.GetTokenAsync();
				// A null token leaves Settings.DeviceToken unchanged, and a failure is only
				// logged.
				if (token != null)
				{
					Settings.DeviceToken = token;
				}
			}
			catch (Exception ex)
			{
				System.Console.WriteLine("Error retrieving FCM token: " + ex.Message);
			}
		}
		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
			HandleIntent(intent);
		}
		/// <summary>
		/// The intent is forwarded to the Firebase plugin first. Only an intent carrying a
		/// non-empty notification_type also adds one to the badge count and notifies listeners.
		/// </summary>
		static void HandleIntent(Intent intent)
		{
			FirebaseCloudMessagingImplementation.OnNewIntent(intent);
			if (intent?.Extras != null)
			{
				if (intent.Extras.ContainsKey("notification_type"))
				{
					// Extract data from the intent
					string notificationType = intent.Extras.GetString("notification_type");


					// Retrieve the message ID
					string messageId = intent.Extras.ContainsKey("message_id") ? intent.Extras.GetString("message_id") : string.Empty;

					// Check if notificationType is not null or empty
					if (!string.IsNullOrEmpty(notificationType))
					{
						// Update your view models or UI based on the notification
						Settings.ShowBadges += 1;
						WeakReferenceMessenger.Default.Send(new NotificationMessage(notificationType));
					}
				}
			}
		}
		#region Notification Channels
		void CreateNotificationChannelIfNeeded()
		{
			if ((int)global::Android.OS.Build.VERSION.SdkInt >= 26)        //API Level >= 26 (Android >= 8.0)
			{
				CreateNotificationChannel();
			}
		}
		void CreateNotificationChannel()
		{
			var channelId = $"default_notification_channel";
			var notificationManager = (NotificationManager?)GetSystemService(NotificationService);
			if ((int)global::Android.OS.Build.VERSION.SdkInt >= 26)
			{
				var channel = new NotificationChannel(channelId, "General", NotificationImportance.High)
				{
					Description = "Default Channel"
				};
				notificationManager.CreateNotificationChannel(channel);
			}

			var channel1 = new NotificationChannel(channelId, "General", NotificationImportance.High);
			notificationManager.CreateNotificationChannel(channel1);
			// The plugin posts its notifications to this channel id, so it must match the channel
			// created above.
			FirebaseCloudMessagingImplementation.ChannelId = channelId;
		}
		#endregion
	}
}
