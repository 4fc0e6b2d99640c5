// Stand-in for MAUI Essentials' Permissions as it works on Android (on net10.0 its classes throw and it has no bridge):
// each permission class names the Android runtime permissions it stands for, none on this Android version being always
// granted; a check asks the phone whether they are granted, and a request asks the phone for them through the current
// activity, as ActivityCompat.RequestPermissions does. The app's csproj points the name Permissions here outside Android.
using Microsoft.Maui.ApplicationModel;

namespace Android
{
	public static class Permissions
	{
		public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePlatformPermission, new() =>
			new TPermission().CheckStatusAsync();

		public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePlatformPermission, new() =>
			new TPermission().RequestAsync();

		public abstract class BasePlatformPermission
		{
			public virtual string[] RequiredPermissions => Array.Empty<string>();

			public Task<PermissionStatus> CheckStatusAsync() =>
				Task.FromResult(RequiredPermissions.All(Handset.Current.IsGranted) ? PermissionStatus.Granted : PermissionStatus.Denied);

			public async Task<PermissionStatus> RequestAsync()
			{
				if (await CheckStatusAsync() == PermissionStatus.Granted)
					return PermissionStatus.Granted;
				Handset.Current.Activity!.RequestPermissions(RequiredPermissions, 0);
				return await CheckStatusAsync();
			}
		}

		public class CalendarRead : BasePlatformPermission
		{
			public override string[] RequiredPermissions => new[] { Manifest.Permission.ReadCalendar };
		}

		public class CalendarWrite : BasePlatformPermission
		{
			public override string[] RequiredPermissions => new[] { Manifest.Permission.WriteCalendar };
		}

		/// <summary>Android has no permission of its own for reminders.</summary>
		public class Reminders : BasePlatformPermission { }

		/// <summary>From Android 13 (API 33), which the phone runs, storage needs no permission.</summary>
		public class StorageRead : BasePlatformPermission { }

		public class StorageWrite : BasePlatformPermission { }
	}
}
