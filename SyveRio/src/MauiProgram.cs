using CommunityToolkit.Maui;
using Controls.UserDialogs.Maui;
using Microsoft.Extensions.Logging;
#if ANDROID
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
#endif
using Microsoft.Maui.Handlers;
using PanCardView;
using Plugin.Firebase.CloudMessaging;
using Plugin.Maui.SegmentedControl;
using SyveRio.Controls.CalendarControls;
using SyveRio.Helpers;
using SyveRio.Platforms;
using SyveRio.Services.LodingService;
using SyveRio.Services.SettingsService;
using SyveRio.ViewModels;
using SyveRio.Views;

namespace SyveRio;

public static class MauiProgram
{
	/// <summary>
	/// Builds the whole app. Handlers, fonts, dialog defaults and input mappers are set before the
	/// services and routes are registered.
	/// </summary>
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder()
			.UseMauiApp<App>()
			.UseCardsView()
			.UseSegmentedControl()
#if ANDROID
			.ConfigureMauiHandlers(handlers => handlers.AddHandler<SyveRio.Controls.CustomViewCell, SyveRio.Platforms.Android.Control.CustomViewCellHandler>())
#endif

			.UseMauiCommunityToolkit()
			.ConfigureFonts(fonts =>
				{
					// The second argument is the alias that XAML uses as FontFamily, so renaming
					// an alias breaks every control that refers to it.
					fonts.AddFont("MainIcons.ttf", "buttons");
					fonts.AddFont("ducowheadlinearbic.ttf", "Ducowheadlinearbic");
					fonts.AddFont("CoHeadline_Lt.ttf", "Coheadlineltengkish");
					fonts.AddFont("fonticons.ttf", "fonticons");
				}).UseUserDialogs(() =>
				{
					AlertConfig.DefaultUserInterfaceStyle = global::Controls.UserDialogs.Maui.UserInterfaceStyle.Dark;
					ToastConfig.DefaultDuration = TimeSpan.FromSeconds(8);
					ToastConfig.DefaultPosition = ToastPosition.Top;
					// Both toast colours follow Settings.ThemeName as it is when this callback
					// runs. Only the exact value "dark" gives the black background.
					ToastConfig.DefaultBackgroundColor = Settings.ThemeName == "dark" ? Colors.Black : Colors.White;
					ToastConfig.DefaultMessageColor = Settings.ThemeName == "dark" ? Colors.White : Colors.Black;
				});
#if ANDROID
		// The element mapper runs for every element, so the type check limits the custom mapping
		// to CustomEntry.
		PropertyMapperExtensions.AppendToMapping(ElementHandler.ElementMapper, "Classic", (handler, view) =>
		{
			if (view is SyveRio.Controls.EntryControl.CustomEntry)
			{
				Platforms.CustomEntryMapper.Map(handler, view);
			}
		});
		// This applies to every Entry in the app, not only CustomEntry. Clearing Background
		// removes the native underline drawable, and the transparent colour and tint clear what
		// could redraw it.
		PropertyMapperExtensions.AppendToMapping(EntryHandler.Mapper, "Borderless", (handler, view) =>
		{
			handler.PlatformView.Background = null;
			handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
			handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToAndroid());

		});
		// Pickers get the same borderless treatment app-wide.
		PropertyMapperExtensions.AppendToMapping(PickerHandler.Mapper, "Borderless", (handler, view) =>
		{
			handler.PlatformView.Background = null;
			handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);

			handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToAndroid());

		});
		// Date pickers get the same borderless treatment app-wide.
		PropertyMapperExtensions.AppendToMapping(DatePickerHandler.Mapper, "Borderless", (handler, view) =>
		{
			handler.PlatformView.Background = null;
			handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
			handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToAndroid());
		});
#endif
		builder.ConfigureMauiHandlers(handlers =>
		{
		});
		PropertyMapperExtensions.AppendToMapping(EntryHandler.Mapper, "OneTimeCode", (handler, view) =>
		{
		});
		builder.Services.AddTransient<AboutPage>();
		builder.Services.AddTransient<AppointmentDetailPage>();
		builder.Services.AddTransient<BookingDetailPage>();
		builder.Services.AddTransient<BookingPage>();
		builder.Services.AddTransient<ChangePasswordPage>();
		builder.Services.AddTransient<ChangeUserNamePage>();
		builder.Services.AddTransient<ChatDetailsPage>();
		builder.Services.AddTransient<ChatOnlinePage>();
		builder.Services.AddTransient<ChildVaccinesPage>();
		builder.Services.AddTransient<ContactUsPage>();
		builder.Services.AddTransient<DoctorDetailPage>();
		builder.Services.AddTransient<HomeHealthCare>();
		builder.Services.AddTransient<HomePage>();
		builder.Services.AddTransient<LoginPage>();
		builder.Services.AddTransient<MedicalFilePage>();
		builder.Services.AddTransient<MedicationPage>();
		builder.Services.AddTransient<MyDoctorPage>();
		builder.Services.AddTransient<MyFamilyPage>();
		builder.Services.AddTransient<NearestAppointmentPage>();
		builder.Services.AddTransient<NewsDetailPage>();
		builder.Services.AddTransient<NotificationsPage>();
		builder.Services.AddTransient<ProfilePage>();
		builder.Services.AddTransient<SettingPage>();
		builder.Services.AddTransient<ValidatePage>();
		builder.Services.AddTransient<VerifyCodePage>();
		// The route string is the enum member's name, so renaming the member changes the route
		// that navigation must use.
		Routing.RegisterRoute(Helpers.PageNames.visits.ToString(), typeof(VisitPage));
		builder.Services.AddTransient<VisitPage>();
		builder.Services.AddTransient<VisitDetailPage>();
		builder.Services.AddTransient<WelcomeChat>();


		builder.Services.AddTransient<AboutViewModel>();
		builder.Services.AddTransient<AppointmentBaseViewModel>();
		builder.Services.AddTransient<AppointmentDetaliViewModel>();
		builder.Services.AddTransient<AppShellViewModel>();
		builder.Services.AddTransient<BaseViewModel>();
		builder.Services.AddTransient<BookingDetailViewModel>();
		builder.Services.AddTransient<BookingViewModel>();
		builder.Services.AddTransient<BranchesViewModel>();
		builder.Services.AddTransient<ChangePasswordViewModel>();
		builder.Services.AddTransient<ChangeUserNameViewModel>();
		builder.Services.AddTransient<ChatOnlineViewModel>();
		builder.Services.AddTransient<ChildVaccineDetailsViewModel>();
		builder.Services.AddTransient<ChildVaccineViewModel>();
		builder.Services.AddTransient<ConfirmDialogViewModel>();
		builder.Services.AddTransient<ContactUsViewModel>();
		builder.Services.AddTransient<DoctorDetailViewModel>();
		builder.Services.AddTransient<FamilyFilterViewModel>();
		builder.Services.AddTransient<HomeViewModel>();
		builder.Services.AddTransient<LoginViewModel>();
		// Registered by enum name, like the visits route.
		Routing.RegisterRoute(Helpers.PageNames.medicalfile.ToString(), typeof(MedicalFilePage));
		builder.Services.AddTransient<MedicalFileViewModel>();
		builder.Services.AddTransient<MedicationViewModel>();
		builder.Services.AddTransient<MyDoctorViewModel>();
		builder.Services.AddTransient<MyFamilyViewModel>();
		builder.Services.AddTransient<NewsDetailViewModel>();
		builder.Services.AddTransient<NearestAppointmentViewModel>();
		builder.Services.AddTransient<NotificationViewModel>();
		builder.Services.AddTransient<PharmacyViewModel>();
		builder.Services.AddTransient<ProfileViewModel>();
		builder.Services.AddTransient<SettingViewModel>();
		builder.Services.AddTransient<SickLeaveViewModel>();
		builder.Services.AddTransient<ValidateViewModel>();
		builder.Services.AddTransient<VerifyCodeViewModel>();
		builder.Services.AddTransient<VisitDetailViewModel>();
		builder.Services.AddTransient<VisitViewModel>();
		builder.Services.AddTransient<WelcomeChatViewModel>();

		// Every consumer of ICalendarStore gets the same CalendarStore.Default instance.
		builder.Services.AddSingleton<ICalendarStore>(CalendarStore.Default);
		builder.UseMauiCommunityToolkit();
		builder.Services.AddSingleton<ILodingPageService, LodingPageService>();
		// Settings are served by the Android-specific implementation.
		builder.Services.AddSingleton<ISettingsService, Platforms.Android.Services.SettingsService>();
		DependencyService.Register<ISettingsService, Platforms.Android.Services.SettingsService>();
		// A new push token is registered with the server; a push message, heard while the app runs
		// (in the foreground), is handled by its type.
		CrossFirebaseCloudMessaging.Current.TokenChanged += (s, e) => PushNotification.NewToken(e.Token);
		CrossFirebaseCloudMessaging.Current.NotificationReceived += (s, e) =>
		{
			var data = new Dictionary<string, string>(e.Notification.Data);
			PushNotification.Received(ref data, true);
		};

		return builder.Build();
	}
}
