// Stand-in for Mono.Android's Android.Content: contexts and intents, started through the phone (Handset).
namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string NotificationService = "notification";

		protected Context() { }
		protected Context(IntPtr handle, Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

		public virtual string PackageName => Handset.Current.PackageName;

		public virtual Context ApplicationContext => App.Application.Context;

		/// <summary>
		/// Only the notification service is served; other names give null, where Android returns
		/// the named system service.
		/// </summary>
		public virtual object? GetSystemService(string name) =>
			name == NotificationService ? Handset.Current.NotificationManager : null;

		public virtual void StartActivity(Intent intent) => Handset.Current.StartActivity(intent);
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper() { }
		public ContextWrapper(IntPtr handle, Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
	}

	[Flags]
	public enum ActivityFlags { NewTask = 0x10000000, SingleTop = 0x20000000, ClearTop = 0x04000000 }

	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string CategoryLauncher = "android.intent.category.LAUNCHER";

		public Intent() { }
		public Intent(string? action) => Action = action;
		/// <summary>
		/// The context is ignored, where Android takes the package for the component from it.
		/// </summary>
		public Intent(Context? context, Type type) => Component = type;

		public string? Action { get; set; }
		public Type? Component { get; set; }
		public ActivityFlags Flags { get; private set; }
		public List<string> Categories { get; } = new();
		public Android.OS.Bundle? Extras { get; private set; }
		public Android.Net.Uri? Data { get; set; }

		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public Intent AddCategory(string category) { Categories.Add(category); return this; }
		public Intent PutExtra(string name, string? value)
		{
			(Extras ??= new Android.OS.Bundle()).PutString(name, value);
			return this;
		}
		public string? GetStringExtra(string name) => Extras?.GetString(name);
		public Intent SetData(Android.Net.Uri? data) { Data = data; return this; }

		public override string ToString()
		{
			var extras = Extras == null ? "" : " " + string.Join(" ", Extras.KeySet().Select(k => $"{k}={Extras.GetString(k)}"));
			return $"{Action ?? Component?.Name}{(Data == null ? "" : " " + Data)}{extras}";
		}
	}
}

namespace Android.Content.PM
{
	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

	[Flags]
	public enum ConfigChanges
	{
		Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800, Density = 0x1000
	}
}

namespace Android.Net
{
	public class Uri
	{
		readonly string value;
		Uri(string value) => this.value = value;
		public static Uri Parse(string value) => new(value);
		/// <summary>
		/// The fragment is dropped, where Android's FromParts keeps it after a '#'.
		/// </summary>
		public static Uri FromParts(string scheme, string ssp, string? fragment) => new($"{scheme}:{ssp}");
		public override string ToString() => value;
	}
}
