// Stand-in for Mono.Android's Android.App: the manifest attributes, Application, Activity, Service and notifications,
// which land in the phone's tray (Handset.Notifications).
using Android.Content;
using Android.OS;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string? Theme { get; set; }
		public bool MainLauncher { get; set; }
		public Content.PM.LaunchMode LaunchMode { get; set; }
		public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public bool Exported { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) => Actions = actions;
		public string[] Actions { get; }
	}

	public class Application : ContextWrapper
	{
		/// <summary>The process's application object.</summary>
		public static Context Context { get; private set; } = null!;

		public Application(IntPtr handle, Runtime.JniHandleOwnership transfer) : base(handle, transfer) => Context = this;

		public virtual void OnCreate() { }
	}

	public class Activity : ContextWrapper
	{
		public Intent? Intent { get; set; }

		public bool IsFinishing { get; private set; }

		protected virtual void OnCreate(Bundle? savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnPostCreate(Bundle? savedInstanceState) { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnRestart() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnNewIntent(Intent intent) { }
		public virtual void OnBackPressed() { }

		/// <summary>
		/// Unlike Android, which shows a prompt and returns the answer with requestCode to
		/// OnRequestPermissionsResult, this stub ignores requestCode and hands the permissions to
		/// the handset.
		/// </summary>
		public void RequestPermissions(string[] permissions, int requestCode) => Handset.Current.RequestPermissions(permissions);

		/// <summary>
		/// Android would also take the activity through OnPause, OnStop and OnDestroy; this stub
		/// only sets IsFinishing.
		/// </summary>
		public void Finish() => IsFinishing = true;

		internal void PerformCreate(Intent intent)
		{
			Intent = intent;
			OnCreate(null);
			OnStart();
			OnPostCreate(null);
			OnResume();
		}

		internal void PerformNewIntent(Intent intent)
		{
			OnPause();
			OnNewIntent(intent);
			OnResume();
		}

		internal void PerformBackground() { OnPause(); OnStop(); }

		internal void PerformForeground() { OnRestart(); OnStart(); OnResume(); }
	}

	public class Service : ContextWrapper { }

	public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4 }

	public class NotificationChannel
	{
		public NotificationChannel(string id, string? name, NotificationImportance importance)
		{
			Id = id;
			Name = name;
			Importance = importance;
		}
		public string Id { get; }
		public string? Name { get; }
		public NotificationImportance Importance { get; }
		public string? Description { get; set; }
		public bool CanShowBadge { get; private set; } = true;
		public void SetShowBadge(bool showBadge) => CanShowBadge = showBadge;
	}

	public class Notification
	{
		public string? ChannelId { get; init; }
		public string? Title { get; init; }
		public string? Text { get; init; }
		public int Number { get; init; }
		public bool AutoCancel { get; init; }
		public PendingIntent? ContentIntent { get; init; }
	}

	public class NotificationManager
	{
		readonly Dictionary<string, NotificationChannel> channels = new();

		/// <summary>Creating a channel that exists keeps the first one's importance, as on a phone.</summary>
		public void CreateNotificationChannel(NotificationChannel channel) => channels.TryAdd(channel.Id, channel);

		public NotificationChannel? GetNotificationChannel(string id) => channels.GetValueOrDefault(id);

		public void Notify(int id, Notification notification) => Handset.Current.Post(id, notification);

		public bool AreNotificationsEnabled() => Handset.Current.IsGranted(Manifest.Permission.PostNotifications);
	}

	[Flags]
	public enum PendingIntentFlags { UpdateCurrent = 0x08000000, Immutable = 0x04000000 }

	public class PendingIntent
	{
		PendingIntent(Intent intent) => Intent = intent;
		public Intent Intent { get; }
		/// <summary>
		/// This stub ignores the context, requestCode and flags. On Android, requestCode and flags
		/// decide whether an existing PendingIntent is reused or updated.
		/// </summary>
		public static PendingIntent GetActivity(Context? context, int requestCode, Intent intent, PendingIntentFlags flags) => new(intent);
		public void Send() => Handset.Current.StartActivity(Intent);
	}
}
