// Stand-in for MAUI's Android layer (Microsoft.Maui.MauiApplication and MauiAppCompatActivity): the same start as on a
// phone, with no native views: dispatcher before the app's Build, the phone's Essentials through the bridge, the app and
// its window with handlers that carry their MauiContext, alerts answered by the phone, pages platform-enabled, Shell
// content realized, and the window lifecycle.
using Android;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui
{
	public abstract class MauiApplication : Android.App.Application, IPlatformApplication
	{
		protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership) => Current = this;

		public static MauiApplication Current { get; private set; } = null!;

		public IServiceProvider Services { get; protected set; } = null!;

		public IApplication Application { get; protected set; } = null!;

		protected abstract MauiApp CreateMauiApp();

		public override void OnCreate()
		{
			// Build() reads the dispatcher (MainThread's bridge) and the Essentials (VersionTracking), so both come first.
			DispatcherProvider.SetCurrent(Handset.Current.Ui);
			Handset.Current.InstallEssentials();
			IPlatformApplication.Current = this;
			var mauiApp = CreateMauiApp();
			Services = mauiApp.Services;
			Application = Services.GetRequiredService<IApplication>();
			((Element)Application).Handler = new PhoneElementHandler(new MauiContext(Services));
			base.OnCreate();
		}
	}

	public class MauiAppCompatActivity : Android.App.Activity
	{
		IServiceScope? scope;

		public Window? Window { get; private set; }

		protected override void OnCreate(Bundle? savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			var application = MauiApplication.Current.Application;
			scope = MauiApplication.Current.Services.CreateScope();
			var context = new MauiContext(new WindowServices(scope.ServiceProvider));
			var window = (Window)application.CreateWindow(new ActivationState(context));
			Window = window;
			window.Handler = new PhoneElementHandler(context);

			window.DescendantAdded += (_, e) => { if (e.Element is Page page) page.IsPlatformEnabled = true; };
			window.ModalPushed += (_, e) => Enable(e.Modal, context);
			window.PropertyChanged += (_, e) =>
			{
				if (e.PropertyName == nameof(Window.Page))
					ShowPage(window, context);
			};
			ShowPage(window, context);
		}

		protected override void OnPostCreate(Bundle? savedInstanceState) => (Window as IWindow)?.Created();

		protected override void OnResume() => (Window as IWindow)?.Activated();

		protected override void OnPause() => (Window as IWindow)?.Deactivated();

		protected override void OnStop() => (Window as IWindow)?.Stopped();

		protected override void OnRestart() => (Window as IWindow)?.Resumed();

		protected override void OnDestroy()
		{
			(Window as IWindow)?.Destroying();
			scope?.Dispose();
		}

		/// <summary>
		/// Intents reaching the running activity are dropped here; MAUI's activity hands them to
		/// the OnNewIntent lifecycle events set up with ConfigureLifecycleEvents.
		/// </summary>
		protected override void OnNewIntent(Android.Content.Intent intent) { }

		static void ShowPage(Window window, IMauiContext context)
		{
			if (window.Page is not Page page)
				return;
			Enable(page, context);
			if (page is Shell shell && !shell.IsSet(ShellRealizedProperty))
			{
				shell.SetValue(ShellRealizedProperty, true);
				shell.Navigated += (_, _) => Realize(shell);
				shell.PropertyChanged += (_, e) =>
				{
					if (e.PropertyName is nameof(Shell.CurrentItem) or nameof(Shell.CurrentState))
						Realize(shell);
				};
				Realize(shell);
			}
		}

		static readonly BindableProperty ShellRealizedProperty =
			BindableProperty.CreateAttached("ShellRealized", typeof(bool), typeof(MauiAppCompatActivity), false);

		static void Enable(Page page, IMauiContext context)
		{
			page.Handler ??= new PhoneViewHandler(context);
			page.IsPlatformEnabled = true;
			foreach (var child in page.GetVisualTreeDescendants().OfType<Page>())
				child.IsPlatformEnabled = true;
		}

		/// <summary>What the Shell's renderers do on a phone: the shown ShellContent gets its page.</summary>
		static void Realize(Shell shell)
		{
			if (shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
				content.GetOrCreateContent().IsPlatformEnabled = true;
		}
	}

	/// <summary>The window's services: the app's scope, plus the phone's answers to alerts, action sheets and prompts.</summary>
	sealed class WindowServices(IServiceProvider inner) : IKeyedServiceProvider, IServiceScopeFactory
	{
		const string AlertKey = "Microsoft.Maui.Controls.DisplayAlert";
		const string ActionSheetKey = "Microsoft.Maui.Controls.DisplayActionSheet";
		const string PromptKey = "Microsoft.Maui.Controls.DisplayPrompt";

		public object? GetService(Type serviceType) => serviceType == typeof(IServiceScopeFactory) ? this : inner.GetService(serviceType);

		public object? GetKeyedService(Type serviceType, object? serviceKey) => serviceKey switch
		{
			AlertKey when serviceType == typeof(Func<Page, AlertArguments, Task<bool>>) =>
				new Func<Page, AlertArguments, Task<bool>>(async (_, a) =>
					(bool)(await Show(new Dialog("alert", a.Title, a.Message, [a.Accept, a.Cancel], a.Cancel)))!),
			ActionSheetKey when serviceType == typeof(Func<Page, ActionSheetArguments, Task<string>>) =>
				new Func<Page, ActionSheetArguments, Task<string>>(async (_, a) =>
					(string)(await Show(new Dialog("sheet", a.Title, null, [a.Destruction, .. a.Buttons, a.Cancel], a.Cancel)))!),
			PromptKey when serviceType == typeof(Func<Page, PromptArguments, Task<string>>) =>
				new Func<Page, PromptArguments, Task<string>>(async (_, a) =>
					(string)(await Show(new Dialog("prompt", a.Title, a.Message, [a.Accept, a.Cancel], a.Cancel, a.InitialValue)))!),
			_ => (inner as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey),
		};

		public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
			GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service for {serviceType}.");

		public IServiceScope CreateScope() => inner.CreateScope();

		static Task<object?> Show(Dialog dialog) => Handset.Current.ShowDialog(dialog);
	}

	/// <summary>A handler with no native view, carrying the MauiContext through which MAUI finds its services.</summary>
	public class PhoneElementHandler(IMauiContext context) : IElementHandler
	{
		public object? PlatformView { get; } = new object();
		public IElement? VirtualView { get; private set; }
		public IMauiContext? MauiContext { get; private set; } = context;
		public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
		public void SetVirtualView(IElement view) => VirtualView = view;
		/// <summary>
		/// Property changes are not mapped to anything here, where MAUI's handlers run their
		/// property mappers to update the native view.
		/// </summary>
		public void UpdateValue(string property) { }
		public virtual void Invoke(string command, object? args = null) { }
		public void DisconnectHandler() => VirtualView = null;
	}

	public class PhoneViewHandler(IMauiContext context) : PhoneElementHandler(context), IViewHandler
	{
		public bool HasContainer { get; set; }
		public object? ContainerView => null;
		IView? IViewHandler.VirtualView => VirtualView as IView;
		/// <summary>
		/// Every view measures as zero here, where MAUI's handlers measure the native view.
		/// </summary>
		public Graphics.Size GetDesiredSize(double widthConstraint, double heightConstraint) => Graphics.Size.Zero;
		/// <summary>
		/// Arranging does nothing, as there is no native view to place.
		/// </summary>
		public void PlatformArrange(Graphics.Rect frame) { }

		/// <summary>A NavigationPage waits for its platform view to finish each navigation.</summary>
		public override void Invoke(string command, object? args = null)
		{
			// The navigation finishes at once with no transition, where MAUI's platform navigation
			// reports the stack once its animation ends.
			if (command == nameof(IStackNavigation.RequestNavigation) && args is NavigationRequest request && VirtualView is IStackNavigation navigation)
				navigation.NavigationFinished(request.NavigationStack);
		}
	}
}
