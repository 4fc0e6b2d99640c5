// Stand-in for the phone itself: the installed app's data folder, its main thread, the system's Essentials,
// the notification tray, the dialogs on screen, the other apps it opens, and how Android starts the app's
// Application and activities (as its manifest attributes say) and delivers a push message.
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Runtime;
using Microsoft.Maui;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Microsoft.Extensions.DependencyInjection;

namespace Android
{
	public sealed class Handset : IDisposable
	{
		static Handset? current;
		readonly Assembly app;
		readonly List<string> granted = new();
		readonly List<(int Id, Notification Notification)> tray = new();

		/// <summary>The phone the code runs on.</summary>
		public static Handset Current => current ?? throw new InvalidOperationException("No phone is running.");

		/// <summary>Installs the app (its assembly holds the manifest attributes) with its data in <paramref name="dataFolder"/>.</summary>
		public Handset(Assembly app, string dataFolder)
		{
			current?.Dispose();
			current = this;
			AndroidEnvironment.Reset();
			this.app = app;
			var name = app.GetName();
			PackageName = "com.companyname." + name.Name!.ToLowerInvariant();
			DataFolder = Directory.CreateDirectory(dataFolder).FullName;
			Preferences = new PhonePreferences(Path.Combine(DataFolder, "shared_prefs"), PackageName + ".microsoft.maui.essentials.preferences");
			SecureStorage = new PhoneSecureStorage(Path.Combine(DataFolder, "shared_prefs", PackageName + ".microsoft.maui.essentials.securestorage.json"));
			AppInfo = new PhoneAppInfo(PackageName, name.Name, name.Version ?? new Version(1, 0, 0, 1));
			Ui.UnhandledException += OnUnhandledException;
		}

		public string PackageName { get; }
		public string DataFolder { get; }
		public UiThreadDispatcher Ui { get; } = new();
		public PhonePreferences Preferences { get; }
		public PhoneSecureStorage SecureStorage { get; }
		public PhoneAppInfo AppInfo { get; }
		public PhoneConnectivity Connectivity { get; } = new();
		public PhoneApps Apps { get; } = new();
		public NotificationManager NotificationManager { get; } = new();

		public MauiApplication? Application { get; private set; }
		public Activity? Activity { get; private set; }

		/// <summary>The dialogs on screen, oldest first; the last one is on top.</summary>
		public List<Dialog> Dialogs { get; } = new();

		/// <summary>The notification tray, newest last.</summary>
		public IReadOnlyList<Notification> Notifications { get { lock (tray) return tray.Select(t => t.Notification).ToList(); } }

		/// <summary>What the phone did outside the app (apps opened, permissions, crashes), in order.</summary>
		public List<string> Events { get; } = new();

		/// <summary>Raised for each line added to <see cref="Events"/>.</summary>
		public event Action<string>? Event;

		/// <summary>Starts the app as Android does: the Application, then the launcher activity with its launch intent.</summary>
		public Task StartAsync() => Ui.InvokeAsync(() =>
		{
			var applicationType = app.GetTypes().Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
			Application = (MauiApplication)Activator.CreateInstance(applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer)!;
			Application.OnCreate();
			var launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			StartActivity(new Intent(Intent.ActionMain) { Component = launcher }.AddCategory(Intent.CategoryLauncher));
		});

		/// <summary>Android's side of the Essentials: registered through a throwaway builder's bridge into the static facades.</summary>
		internal void InstallEssentials()
		{
			var builder = MauiApp.CreateBuilder(useDefaults: false);
			builder.ConfigureEssentials();
			builder.Services.AddSingleton<IPreferences>(Preferences);
			builder.Services.AddSingleton<ISecureStorage>(SecureStorage);
			builder.Services.AddSingleton<IAppInfo>(AppInfo);
			builder.Services.AddSingleton<IVersionTracking>(new PhoneVersionTracking(Preferences, AppInfo));
			builder.Services.AddSingleton<IDeviceInfo>(new PhoneDeviceInfo());
			builder.Services.AddSingleton<IDeviceDisplay>(new PhoneDeviceDisplay());
			builder.Services.AddSingleton<IConnectivity>(Connectivity);
			builder.Services.AddSingleton<IFileSystem>(new PhoneFileSystem(DataFolder));
			builder.Services.AddSingleton<ILauncher>(Apps);
			builder.Services.AddSingleton<IBrowser>(Apps);
			builder.Services.AddSingleton<IShare>(Apps);
			builder.Services.AddSingleton<IMap>(Apps);
			builder.Services.AddSingleton<IPhoneDialer>(Apps);
			builder.Services.AddSingleton<IEmail>(Apps);
			builder.Build();
		}

		/// <summary>An activity already running (the app's are SingleTask or SingleTop) gets the intent through OnNewIntent.</summary>
		internal void StartActivity(Intent intent)
		{
			if (intent.Component == null || !typeof(Activity).IsAssignableFrom(intent.Component))
			{
				Opened("activity", intent.ToString());
				return;
			}
			Ui.Dispatch(() =>
			{
				if (Activity != null && Activity.GetType() == intent.Component)
				{
					Activity.PerformNewIntent(intent);
					return;
				}
				Activity = (Activity)Activator.CreateInstance(intent.Component)!;
				Activity.PerformCreate(intent);
			});
		}

		/// <summary>The person allows what the app asks for.</summary>
		internal void RequestPermissions(string[] permissions)
		{
			foreach (var permission in permissions)
			{
				lock (granted) granted.Add(permission);
				Say($"permission {permission}: allowed");
			}
		}

		internal bool IsGranted(string permission) { lock (granted) return granted.Contains(permission); }

		internal void Post(int id, Notification notification)
		{
			lock (tray)
			{
				tray.RemoveAll(t => t.Id == id);
				tray.Add((id, notification));
			}
			Say($"notification: {notification.Title}: {notification.Text}");
		}

		/// <summary>Delivers a data message as the push service does: to the app's messaging service, off the main thread.</summary>
		public Task DeliverPushAsync(IDictionary<string, string> data) => Task.Run(() =>
		{
			var serviceType = app.GetTypes().SingleOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>()
				.Any(f => f.Actions.Contains(Firebase.Messaging.FirebaseMessagingService.MessagingEvent)));
			if (serviceType == null)
			{
				Say("push: the app has no messaging service");
				return;
			}
			var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(serviceType)!;
			service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(data));
		});

		/// <summary>The person taps a notification in the tray (index from 0, oldest first).</summary>
		public void OpenNotification(int index)
		{
			Notification notification;
			lock (tray)
			{
				notification = tray[index].Notification;
				if (notification.AutoCancel)
					tray.RemoveAt(index);
			}
			notification.ContentIntent?.Send();
		}

		/// <summary>The back key: the window handles it, or the app goes to the background.</summary>
		public Task<bool> BackAsync() => Ui.InvokeAsync(() =>
		{
			var handled = (Activity as MauiAppCompatActivity)?.Window is IWindow window && window.BackButtonClicked();
			if (!handled)
				Say("back: the app goes to the background");
			return handled;
		});

		internal void Opened(string what, string? target) => Say($"{what}: {target}");

		/// <summary>Puts a dialog on screen (other stand-ins' prompts too, such as a fingerprint reader's) until it is answered.</summary>
		public Task<object?> ShowDialog(Dialog dialog)
		{
			lock (Dialogs) Dialogs.Add(dialog);
			dialog.Closed += () => { lock (Dialogs) Dialogs.Remove(dialog); };
			return dialog.Answer;
		}

		void Say(string line)
		{
			lock (Events) Events.Add(line);
			Event?.Invoke(line);
		}

		void OnUnhandledException(Exception e)
		{
			if (AndroidEnvironment.RaiseThrowable(e))
				Say($"unhandled exception, logged by the app: {e.GetType().Name}: {e.Message}");
			else
				Say($"the app crashed: {e}");
		}

		public void Dispose()
		{
			Ui.Dispose();
			if (current == this)
				current = null;
		}
	}

	/// <summary>An alert, action sheet or prompt on screen, waiting for the person's answer.</summary>
	public sealed class Dialog
	{
		readonly TaskCompletionSource<object?> answer = new(TaskCreationOptions.RunContinuationsAsynchronously);

		/// <summary>Kind "alert" answers true unless <paramref name="cancel"/> is pressed, "prompt" the typed text, any other the button's text.</summary>
		public Dialog(string kind, string? title, string? message, IEnumerable<string?> buttons, string? cancel, string? initialValue = null)
		{
			Kind = kind;
			Title = title;
			Message = message;
			Buttons = buttons.Where(b => !string.IsNullOrEmpty(b)).Select(b => b!).ToList();
			Cancel = cancel;
			Text = initialValue;
		}

		public string Kind { get; }
		public string? Title { get; }
		public string? Message { get; }
		public IReadOnlyList<string> Buttons { get; }
		public string? Cancel { get; }
		/// <summary>A prompt's text field.</summary>
		public string? Text { get; set; }
		internal Task<object?> Answer => answer.Task;
		internal event Action? Closed;

		/// <summary>Presses a button by its text (an alert answers true for its accept button, a prompt returns its text).</summary>
		public void Press(string button)
		{
			var pressed = Buttons.FirstOrDefault(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase))
				?? throw new ArgumentException($"No button \"{button}\" on this {Kind}.");
			var isCancel = pressed == Cancel;
			answer.TrySetResult(Kind switch
			{
				"alert" => !isCancel,
				"prompt" => isCancel ? null : Text ?? "",
				_ => pressed,
			});
			Closed?.Invoke();
		}
	}
}
