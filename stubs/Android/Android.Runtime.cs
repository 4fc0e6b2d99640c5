// Stand-in for Mono.Android's Android.Runtime, Java.Lang and Android.OS: the handle constructor, the unhandled-exception hook, bundles and the OS version.
namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

	public class RaiseThrowableEventArgs : EventArgs
	{
		public RaiseThrowableEventArgs(Exception exception) => Exception = exception;
		public Exception Exception { get; }
		public bool Handled { get; set; }
	}

	public static class AndroidEnvironment
	{
		/// <summary>Raised for an exception that nothing in the app caught; unhandled, it ends the process.</summary>
		public static event EventHandler<RaiseThrowableEventArgs>? UnhandledExceptionRaiser;

		/// <summary>Returns true when a subscriber marked the exception handled.</summary>
		public static bool RaiseThrowable(Exception exception)
		{
			var args = new RaiseThrowableEventArgs(exception);
			UnhandledExceptionRaiser?.Invoke(null, args);
			return args.Handled;
		}

		internal static void Reset() => UnhandledExceptionRaiser = null;
	}
}

namespace Java.Lang
{
	public class Object
	{
		public Object() { }
		/// <summary>
		/// The ownership argument is ignored; Java.Interop uses it to decide how to take over the
		/// JNI reference.
		/// </summary>
		public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) => Handle = handle;
		public IntPtr Handle { get; }
	}
}

namespace Android.OS
{
	public enum BuildVersionCodes { O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33, UpsideDownCake = 34 }

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>
			/// Fixed values in this stub; on a device Build reports its own SDK level, release,
			/// maker and model.
			/// </summary>
			public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
			public static string Release => "14";
		}
		public static string Manufacturer => "Google";
		public static string Model => "Pixel 7";
	}

	public class Bundle
	{
		readonly Dictionary<string, object?> values = new();
		public bool ContainsKey(string key) => values.ContainsKey(key);
		public string? GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;
		public void PutString(string key, string? value) => values[key] = value;
		public ICollection<string> KeySet() => values.Keys;
	}
}

namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
			public const string ReadCalendar = "android.permission.READ_CALENDAR";
			public const string WriteCalendar = "android.permission.WRITE_CALENDAR";
		}
	}
}

namespace Android.Provider
{
	public static class Settings
	{
		public const string ActionAppNotificationSettings = "android.settings.APP_NOTIFICATION_SETTINGS";
		public const string ExtraAppPackage = "android.provider.extra.APP_PACKAGE";
	}
}
