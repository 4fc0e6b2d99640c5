// Stand-in for the phone's side of MAUI Essentials: Preferences and SecureStorage kept in files under the app's data folder,
// AppInfo, DeviceInfo (Android phone), DeviceDisplay, Connectivity, FileSystem, and the apps the phone opens
// (Launcher, Browser, Share, Map, PhoneDialer, Email), which print what they were asked to open; VersionTracking over those
// Preferences and AppInfo, made anew at each start (MAUI's own keeps the first start's answers for the whole process).
using System.Globalization;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Android
{
	/// <summary>A JSON file of string values, written through on every change.</summary>
	sealed class StoreFile
	{
		readonly string path;
		readonly Dictionary<string, string> values;

		public StoreFile(string path)
		{
			this.path = path;
			values = File.Exists(path)
				? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new()
				: new();
		}

		public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
		public string? Get(string key) { lock (values) return values.GetValueOrDefault(key); }
		public void Set(string key, string value) { lock (values) { values[key] = value; Save(); } }
		public void Remove(string key) { lock (values) if (values.Remove(key)) Save(); }
		public void Clear() { lock (values) { values.Clear(); Save(); } }

		void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path)!);
			// Written aside, then moved over the file, as Android keeps its shared preferences: an app stopped mid-write loses no settings.
			File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(values));
			File.Move(path + ".tmp", path, true);
		}
	}

	public sealed class PhonePreferences(string folder, string defaultName) : IPreferences
	{
		readonly Dictionary<string, StoreFile> files = new();

		StoreFile File(string? sharedName)
		{
			var name = string.IsNullOrEmpty(sharedName) ? defaultName : sharedName;
			lock (files)
			{
				if (!files.TryGetValue(name, out var file))
					files[name] = file = new StoreFile(Path.Combine(folder, name + ".json"));
				return file;
			}
		}

		public bool ContainsKey(string key, string? sharedName = null) => File(sharedName).Contains(key);

		public void Remove(string key, string? sharedName = null) => File(sharedName).Remove(key);

		public void Clear(string? sharedName = null) => File(sharedName).Clear();

		public void Set<T>(string key, T value, string? sharedName = null)
		{
			if (value == null)
				Remove(key, sharedName);
			else
				File(sharedName).Set(key, value is DateTime d ? d.ToBinary().ToString(CultureInfo.InvariantCulture)
					: Convert.ToString(value, CultureInfo.InvariantCulture)!);
		}

		public T Get<T>(string key, T defaultValue, string? sharedName = null)
		{
			var text = File(sharedName).Get(key);
			if (text == null)
				return defaultValue;
			var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			object value = type == typeof(DateTime) ? DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture))
				: type == typeof(DateTimeOffset) ? DateTimeOffset.Parse(text, CultureInfo.InvariantCulture)
				: Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			return (T)value;
		}
	}

	public sealed class PhoneSecureStorage(string path) : ISecureStorage
	{
		/// <summary>
		/// Values are kept as plain JSON here; MAUI's Android SecureStorage encrypts them before
		/// storing.
		/// </summary>
		readonly StoreFile file = new(path);
		public Task<string?> GetAsync(string key) => Task.FromResult(file.Get(key));
		public Task SetAsync(string key, string value) { file.Set(key, value); return Task.CompletedTask; }
		public bool Remove(string key) { var had = file.Contains(key); file.Remove(key); return had; }
		public void RemoveAll() => file.Clear();
	}

	public sealed class PhoneAppInfo(string packageName, string name, Version version) : IAppInfo
	{
		public string PackageName => packageName;
		public string Name => name;
		public string VersionString => version.ToString(3);
		public Version Version => version;
		public string BuildString => Math.Max(version.Revision, 1).ToString(CultureInfo.InvariantCulture);
		/// <summary>
		/// Always Light here, where the real value follows the phone's dark theme setting.
		/// </summary>
		public AppTheme RequestedTheme => AppTheme.Light;
		public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
		public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
		public void ShowSettingsUI() => Handset.Current.Opened("app settings", packageName);
	}

	public sealed class PhoneVersionTracking : IVersionTracking
	{
		const string SharedName = "Microsoft.Maui.Essentials.VersionTracking";
		const string VersionsKey = "VersionTracking.Versions";
		const string BuildsKey = "VersionTracking.Builds";
		readonly List<string> versions, builds;

		public PhoneVersionTracking(IPreferences preferences, IAppInfo appInfo)
		{
			IsFirstLaunchEver = !preferences.ContainsKey(VersionsKey, SharedName) || !preferences.ContainsKey(BuildsKey, SharedName);
			CurrentVersion = appInfo.VersionString;
			CurrentBuild = appInfo.BuildString;
			versions = Record(preferences, VersionsKey, CurrentVersion, out var newVersion);
			builds = Record(preferences, BuildsKey, CurrentBuild, out var newBuild);
			IsFirstLaunchForCurrentVersion = newVersion;
			IsFirstLaunchForCurrentBuild = newBuild;
		}

		/// <summary>Reads a history, and makes <paramref name="current"/> its last entry; new when it was not the last.</summary>
		static List<string> Record(IPreferences preferences, string key, string current, out bool isNew)
		{
			var history = preferences.Get<string?>(key, null, SharedName)?.Split('|', StringSplitOptions.RemoveEmptyEntries).ToList() ?? new();
			isNew = history.LastOrDefault() != current;
			if (isNew)
			{
				history.Remove(current);
				history.Add(current);
				preferences.Set(key, string.Join("|", history), SharedName);
			}
			return history;
		}

		public void Track() { }
		public bool IsFirstLaunchEver { get; }
		public bool IsFirstLaunchForCurrentVersion { get; }
		public bool IsFirstLaunchForCurrentBuild { get; }
		public string CurrentVersion { get; }
		public string CurrentBuild { get; }
		public string? PreviousVersion => versions.Count > 1 ? versions[^2] : null;
		public string? PreviousBuild => builds.Count > 1 ? builds[^2] : null;
		public string? FirstInstalledVersion => versions.FirstOrDefault();
		public string? FirstInstalledBuild => builds.FirstOrDefault();
		public IReadOnlyList<string> VersionHistory => versions;
		public IReadOnlyList<string> BuildHistory => builds;
		public bool IsFirstLaunchForVersion(string version) => CurrentVersion == version && IsFirstLaunchForCurrentVersion;
		public bool IsFirstLaunchForBuild(string build) => CurrentBuild == build && IsFirstLaunchForCurrentBuild;
	}

	public sealed class PhoneDeviceInfo : IDeviceInfo
	{
		public string Model => OS.Build.Model;
		public string Manufacturer => OS.Build.Manufacturer;
		public string Name => OS.Build.Model;
		public string VersionString => OS.Build.VERSION.Release;
		public Version Version => new(int.Parse(OS.Build.VERSION.Release), 0);
		public DevicePlatform Platform => DevicePlatform.Android;
		public DeviceIdiom Idiom => DeviceIdiom.Phone;
		public DeviceType DeviceType => DeviceType.Physical;
	}

	public sealed class PhoneDeviceDisplay : IDeviceDisplay
	{
		public bool KeepScreenOn { get; set; }
		/// <summary>
		/// A fixed portrait display, and the change event below drops its handlers, so it never
		/// fires, unlike on a device that rotates.
		/// </summary>
		public DisplayInfo MainDisplayInfo { get; } = new(1080, 2400, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);
		public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged { add { } remove { } }
	}

	public sealed class PhoneConnectivity : IConnectivity
	{
		NetworkAccess access = NetworkAccess.Internet;

		/// <summary>
		/// Only a single WiFi profile is reported while online, where Android lists the device's
		/// active networks.
		/// </summary>
		public IEnumerable<ConnectionProfile> ConnectionProfiles =>
			access == NetworkAccess.None ? Array.Empty<ConnectionProfile>() : new[] { ConnectionProfile.WiFi };

		public NetworkAccess NetworkAccess
		{
			get => access;
			set
			{
				if (access == value) return;
				access = value;
				ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(access, ConnectionProfiles));
			}
		}

		public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;
	}

	public sealed class PhoneFileSystem(string dataDirectory) : IFileSystem
	{
		public string CacheDirectory => Directory.CreateDirectory(Path.Combine(dataDirectory, "cache")).FullName;
		public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(dataDirectory, "files")).FullName;
		/// <summary>
		/// Package files are read from the program's base folder here, where Android opens them
		/// from the APK's assets.
		/// </summary>
		public Task<Stream> OpenAppPackageFileAsync(string filename) =>
			Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
		public Task<bool> AppPackageFileExistsAsync(string filename) =>
			Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
	}

	/// <summary>The other apps of the phone: each prints what it was asked to open.</summary>
	public sealed class PhoneApps : ILauncher, IBrowser, IShare, IMap, IPhoneDialer, IEmail
	{
		static void Open(string what, object? target) => Handset.Current.Opened(what, target?.ToString());

		// A scheme is served when some app on the phone handles it: the web, the dialer, mail and maps.
		public Task<bool> CanOpenAsync(Uri uri) =>
			Task.FromResult(uri.Scheme is "http" or "https" or "tel" or "mailto" or "geo" or "sms");
		/// <summary>
		/// Nothing is started: the request is only recorded in the phone's events and reported as
		/// opened, where Android starts the app that handles it.
		/// </summary>
		public Task<bool> OpenAsync(Uri uri) { Open("launcher", uri); return Task.FromResult(true); }
		public Task<bool> OpenAsync(OpenFileRequest request) { Open("file", request.File?.FullPath); return Task.FromResult(true); }
		public async Task<bool> TryOpenAsync(Uri uri) => await CanOpenAsync(uri) && await OpenAsync(uri);

		public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) { Open("browser", uri); return Task.FromResult(true); }

		public Task RequestAsync(ShareTextRequest request) { Open("share", request.Text ?? request.Uri); return Task.CompletedTask; }
		public Task RequestAsync(ShareFileRequest request) { Open("share", request.File?.FullPath); return Task.CompletedTask; }
		public Task RequestAsync(ShareMultipleFilesRequest request)
		{
			Open("share", string.Join(", ", request.Files?.Select(f => f.FullPath) ?? []));
			return Task.CompletedTask;
		}

		public Task OpenAsync(double latitude, double longitude, MapLaunchOptions options)
		{
			Open("map", FormattableString.Invariant($"{latitude},{longitude} {options?.Name}").TrimEnd());
			return Task.CompletedTask;
		}
		public Task OpenAsync(Placemark placemark, MapLaunchOptions options)
		{
			Open("map", $"{placemark.Thoroughfare} {placemark.Locality} {placemark.CountryName}".Trim());
			return Task.CompletedTask;
		}
		public async Task<bool> TryOpenAsync(double latitude, double longitude, MapLaunchOptions options)
		{ await OpenAsync(latitude, longitude, options); return true; }
		public async Task<bool> TryOpenAsync(Placemark placemark, MapLaunchOptions options)
		{ await OpenAsync(placemark, options); return true; }

		public bool IsSupported => true;
		public void Open(string number) => Open("dialer", number);

		public bool IsComposeSupported => true;
		public Task ComposeAsync(EmailMessage? message)
		{
			Open("email", $"to {string.Join(", ", message?.To ?? [])}: {message?.Subject}");
			return Task.CompletedTask;
		}
	}
}
