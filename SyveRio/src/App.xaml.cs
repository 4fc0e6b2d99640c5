/*
 * Sets up and starts the app. The constructor registers the API services with DependencyService
 * and the Shell routes with Routing, then fetches the settings service, subscribes to tapped push
 * messages, fills the shared resource dictionary, applies the saved language and font, and picks
 * the first page. OnStart runs each time the app starts: it applies the theme and language again,
 * and in the background it loads the general settings and registers the device token. It then
 * records whether notifications are enabled and queues the calendar and reminder permission flow
 * on the main thread, which saves its results in Settings.
 */
using Microsoft.Maui.Handlers;
using SyveRio.Controls;
using maui = Microsoft.Maui;
using Microsoft.Maui.LifecycleEvents;
using SyveRio.Resources;
using SyveRio.Services.SettingsService;
using Microsoft.Extensions.DependencyInjection;
using SyveRio.ViewModels;
using Microsoft.Maui.Controls;
using SyveRio.Helpers;
using SyveRio.Views;
using SyveRio.Views.Contents;
using SyveRio.Shared;
using System.Globalization;
using CommunityToolkit.Mvvm.Messaging;
using SyveRio.Messages;
using SyveRio.Services.NavigationService;
using SyveRio.Services.GeneralSettingsService;
using SyveRio.Services.DeviceService;
using SyveRio.Services.RequestService;
using SyveRio.Services.AppointmentDetaliService;
using SyveRio.Services.BookingDetailService;
using SyveRio.Services.ChatOnlineService;
using SyveRio.Services.ContatcUsService;
using SyveRio.Services.CheckEligibility;
using SyveRio.Services.DoctorService;
using SyveRio.Services.FamilyService;
using SyveRio.Services.InvoicesService;
using SyveRio.Services.LoginService;
using SyveRio.Services.MedicationService;
using SyveRio.Services.NewsService;
using SyveRio.Services.PdfService;
using SyveRio.Services.ProfileDetaliSetvice;
using SyveRio.Services.ProfileService;
using SyveRio.Services.ReportService;
using SyveRio.Services.SickLeaveService;
using SyveRio.Services.SpecialtyService;
using SyveRio.Services.ValidateUserService;
using SyveRio.Services.VisitService;
using SyveRio.Services.VitalSignService;
using SyveRio.Services.LodingService;
using SyveRio.Services.MonitorVitalSignsService;
using Controls.UserDialogs.Maui;
using System;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;

namespace SyveRio
{
    public partial class App : Application
    {
        /// <summary>
        /// Used by OnStart to check whether notifications are enabled; assigned in the constructor
        /// after RegisterObjects has run.
        /// </summary>
        readonly ISettingsService _notificationService;
        protected INavigationService navigationService = DependencyService.Get<INavigationService>();
        /// <summary>
        /// Created with new, so it is a separate instance from anything DependencyService returns.
        /// </summary>
        protected GeneralSettingsAPIService settingsService = new GeneralSettingsAPIService();
        /// <summary>
        /// A separate instance from the DeviceAPIService that RegisterObjects registers for
        /// IDeviceService; OnStart calls this one for device registration.
        /// </summary>
        protected DeviceAPIService deviceService = new DeviceAPIService();
        IRequestService requestService = DependencyService.Get<IRequestService>();

        /// <summary>
        /// Static and assigned in the constructor before MainPage is set, so it exists by the time
        /// the first page is built.
        /// </summary>
        public static AppShellViewModel ShellViewModel;
        /// <summary>
        /// Static copy of the dialogs service injected into the constructor, so code that has no
        /// App instance can reach it.
        /// </summary>
        public static IUserDialogs UserDialogs;


        /// <summary>
        /// Order matters: services and routes are registered before anything looks them up or
        /// navigates, and the language and font are set before the first page is created.
        /// </summary>
        public App(IUserDialogs userDialogs)
        {

            try
            {
                InitializeComponent();

                // Passing false registers the real API implementations; the true branch registers
                // nothing.
                RegisterObjects(false);

                RegisterRoutes();

                _notificationService = DependencyService.Get<ISettingsService>();
                // A tapped push message leads to the page of its type.
                WeakReferenceMessenger.Default.Register<NotificationMessage>(this, (r, m) =>
                {
                    // Enum.TryParse accepts a member name or a numeric string; any other value is
                    // dropped without navigating. Navigation is queued on the main thread because
                    // the message may arrive on another thread.
                    if (Enum.TryParse(m.Value, out SyveRio.Shared.Enums.NotificationType type))
                        MainThread.BeginInvokeOnMainThread(async () => await NotificationViewModel.OpenAsync(type));
                });

                UserDialogs = userDialogs;


                // An empty back button title makes pushed pages show only the arrow, with no text.
                NavigationPage.SetBackButtonTitle(this, "");

                // These instances are put into the application resources below, so every XAML
                // lookup of these keys shares the same object.
                var keyBoardHandler = new KeyBoardHandler();
                var arrowVM = new ArrowViewModel();

                var displayInfo = DeviceDisplay.MainDisplayInfo;
                double width = displayInfo.Width;
                double height = displayInfo.Height;
                // Width and Height are in physical pixels; dividing by Density gives
                // device-independent units.
                double density = displayInfo.Density;

                double screenWidth = width / density;
                double screenHeight = height / density;

                // Example: a 1080 px wide display at density 2.625 gives 411.43 units, so
                // FullScreenWidth is 371.43. FullScreenHeight is the height in units minus 100.
                Resources.Add("FullScreenWidth", screenWidth - 40);
                Resources.Add("FullScreenHeight", screenHeight - 100);

                // Global static resources
                Current.Resources["BadgeSetting"] = BadgeSettings.Instance;
                // The badge settings and chat view model are singletons, while the arrow view
                // model and keyboard handler were created just above.
                Current.Resources["ArrowViewModel"] = arrowVM;

                Current.Resources["ChatOnlineViewModel"] = ChatOnlineViewModel.Instance;


                Current.Resources["KeyBoardHandler"] = keyBoardHandler;
                // Set language according to settings

                string lang;
                // Arabic maps to ar-EG; every other language setting falls back to en-US.
                if (Settings.Language == LanguageType.Arabic)
                {
                    lang = "ar-EG";
                }
                else
                {
                    lang = "en-US";

                }


                // Setting Culture on both resource classes makes their string lookups return text
                // for the chosen language from then on.
                Display.Culture = new CultureInfo(lang);
                Errors.Culture = new CultureInfo(lang);

                // The font name is saved in Settings and also published under AppFontFamily, so
                // XAML that looks up that key uses the language's font.
                Settings.FontFamily = Settings.Language == LanguageType.Arabic ? "Ducowheadlinearbic" : "Coheadlineltengkish";


                Current.Resources["AppFontFamily"] = Settings.FontFamily;


                ShellViewModel = new AppShellViewModel();


                // IsFirstLaunchForCurrentVersion is true on the first run after an install or an
                // update, so the intro screen shows once per version and the shell shows on every
                // later launch.
                if (!VersionTracking.IsFirstLaunchForCurrentVersion)
                    {
                        this.MainPage = new AppShell();
                        
                    }
                    else
                    {
                        this.MainPage = new IntroScreenView();
                    }

            }
            catch (Exception ex)
            {
                throw;
            }



        }


        /// <summary>
        /// The interface and implementation pairs are resolved later through DependencyService.Get,
        /// which returns one shared instance per interface by default.
        /// </summary>
        void RegisterObjects(bool isMock)
        {
            if (!isMock)
            {
                DependencyService.Register<IAppointmentDetaliService, AppointmentDetaliAPIService>();
                DependencyService.Register<IBookingDetailService, BookingDetailAPIService>();
                DependencyService.Register<IChatService, ChatOnlineAPIService>();
                DependencyService.Register<IContactUsService, ContatcUsAPIService>();
                DependencyService.Register<ICheckEligibilityService, CheckEligibilityAPIService>();
                DependencyService.Register<IDeviceService, DeviceAPIService>();
                DependencyService.Register<IDoctorService, DoctorAPIService>();
                DependencyService.Register<IFamilyService, FamilyAPIService>();
                DependencyService.Register<IInvoicesService, InvoicesAPIService>();
                DependencyService.Register<ILoginService, LoginAPIService>();
                DependencyService.Register<IMedicationService, MedicationAPIService>();
                DependencyService.Register<INavigationService, NavigationService>();
                DependencyService.Register<INewsService, NewsAPIService>();
                DependencyService.Register<IPdfService, PdfService>();
                DependencyService.Register<IProfileDetailSetvice, ProfileDetailAPISetvice>();
                DependencyService.Register<IProfileService, ProfileAPIService>();
                DependencyService.Register<IReportService, ReportService>();
                DependencyService.Register<IRequestService, RequestService>();
                DependencyService.Register<ISickLeaveService, SickLeaveAPIService>();
                DependencyService.Register<ISpecialtyService, SpecialtyAPIService>();
                DependencyService.Register<IValidateUserService, ValidateUserService>();
                DependencyService.Register<IVisitService, VisitAPIService>();
                DependencyService.Register<IVitalSignService, VitalSignAPIService>();
                DependencyService.Register<IVitalSignService, VitalSignAPIService>();
                DependencyService.Register<ILodingPageService, LodingPageService>();
                DependencyService.Register<IMonitorVitalSignsService, MonitorVitalSignsService>();
            }
        }
        void RegisterRoutes()
        {
            // Each route name is the enum member's name as a string, so navigation must use the
            // same PageNames.ToString() value.
            Routing.RegisterRoute(PageNames.addMoniterVitalSigns.ToString(), typeof(AddVitalSignsPage));
            Routing.RegisterRoute(PageNames.trackmoniterVitalSigns.ToString(), typeof(TrackMoniterVitalSignsPage));
            Routing.RegisterRoute(PageNames.aboutus.ToString(), typeof(AboutPage));
            Routing.RegisterRoute(PageNames.visitsappointment.ToString(), typeof(AppointmentDetailPage));
            Routing.RegisterRoute(PageNames.baseBookAppointment.ToString(), typeof(BaseBookAppointmentPage));
            Routing.RegisterRoute(PageNames.bookingdetail.ToString(), typeof(BookingDetailPage));
            // homeappointment, homevirtualConsulltation and booking are three route names that all
            // open BookingPage.
            Routing.RegisterRoute(PageNames.homeappointment.ToString(), typeof(BookingPage));
            Routing.RegisterRoute(PageNames.homevirtualConsulltation.ToString(), typeof(BookingPage));
            Routing.RegisterRoute(PageNames.booking.ToString(), typeof(BookingPage));
            Routing.RegisterRoute(PageNames.changepassword.ToString(), typeof(ChangePasswordPage));
            Routing.RegisterRoute(PageNames.changeusername.ToString(), typeof(ChangeUserNamePage));
            Routing.RegisterRoute(PageNames.chattingdetails.ToString(), typeof(ChatDetailsPage));
            Routing.RegisterRoute(PageNames.chatting.ToString(), typeof(ChatOnlinePage));
            Routing.RegisterRoute(PageNames.medicalchildVaccine.ToString(), typeof(ChildVaccinesPage));
            Routing.RegisterRoute(PageNames.checkEligibility.ToString(), typeof(CheckEligibilityPage));
            Routing.RegisterRoute(PageNames.complaints.ToString(), typeof(ContactUsPage));
            Routing.RegisterRoute(PageNames.doctordetail.ToString(), typeof(DoctorDetailPage));
            Routing.RegisterRoute(PageNames.homehomeHealthCare.ToString(), typeof(HomeHealthCare));
            Routing.RegisterRoute(PageNames.home.ToString(), typeof(HomePage));
            Routing.RegisterRoute(PageNames.invoices.ToString(), typeof(InvoicesPage));
            Routing.RegisterRoute(PageNames.login.ToString(), typeof(LoginPage));
            Routing.RegisterRoute(PageNames.loginbymobileandid.ToString(), typeof(LoginByMobileAndId));
            Routing.RegisterRoute(PageNames.balance.ToString(), typeof(MyBalancePage));
            Routing.RegisterRoute(PageNames.medicalfile.ToString(), typeof(MedicalFilePage));
            Routing.RegisterRoute(PageNames.medicalmedications.ToString(), typeof(MedicationPage));
            Routing.RegisterRoute(PageNames.monitorVitalPage.ToString(), typeof(MonitorVitalPage));
            Routing.RegisterRoute(PageNames.mydoctor.ToString(), typeof(MyDoctorPage));
            Routing.RegisterRoute(PageNames.myfamily.ToString(), typeof(MyFamilyPage));
            Routing.RegisterRoute(PageNames.myvisits.ToString(), typeof(MyVisitsPage));
            Routing.RegisterRoute(PageNames.nearsetappointment.ToString(), typeof(NearestAppointmentPage));
            Routing.RegisterRoute(PageNames.notification.ToString(), typeof(NotificationsPage));
            Routing.RegisterRoute(PageNames.newshell.ToString(), typeof(NewShellPage));
            Routing.RegisterRoute(PageNames.newsdetail.ToString(), typeof(NewsDetailPage));
            Routing.RegisterRoute(PageNames.paymentnewcard.ToString(), typeof(Views.Payment.NewPaymentCardPage));
            Routing.RegisterRoute(PageNames.paymentcards.ToString(), typeof(PaymentCardsPage));
            Routing.RegisterRoute(PageNames.profile.ToString(), typeof(ProfilePage));
            Routing.RegisterRoute(PageNames.pharmacy.ToString(), typeof(PharmacyPage));
            Routing.RegisterRoute(PageNames.paymenthistorypage.ToString(), typeof(Views.Payment.PaymentHistoryPage));
            Routing.RegisterRoute(PageNames.setting.ToString(), typeof(SettingPage));
            Routing.RegisterRoute(PageNames.services.ToString(), typeof(ServicesPage));
            Routing.RegisterRoute(PageNames.searchspecialty.ToString(), typeof(SearchSpecialtyPage));
            Routing.RegisterRoute(PageNames.validate.ToString(), typeof(ValidatePage));
            Routing.RegisterRoute(PageNames.verifycode.ToString(), typeof(VerifyCodePage));

            Routing.RegisterRoute(PageNames.visits.ToString(), typeof(VisitPage));
            Routing.RegisterRoute(PageNames.visitsdetails.ToString(), typeof(VisitDetailPage));
            Routing.RegisterRoute(PageNames.visionMeasurements.ToString(), typeof(VisionMeasurementsPage));
            Routing.RegisterRoute(PageNames.welcomechat.ToString(), typeof(WelcomeChat));

        }

        /// <summary>
        /// Runs after the constructor each time the app starts. It repeats the language and font
        /// setup so that both paths use the same mapping; a change to one should be mirrored in the
        /// other.
        /// </summary>
        protected override void OnStart()
        {
            // Only the exact string "dark" selects the dark theme; any other value, including
            // null, gives the light theme.
            Application.Current.UserAppTheme = Settings.ThemeName == "dark" ? AppTheme.Dark : AppTheme.Light;

            // Both contact-us lists are reset to null on every start.
            Helpers.Settings.ContactUsNatures = null;
            Helpers.Settings.ContactUsTypes = null;


            string lang;
            if (Settings.Language == LanguageType.Arabic)
            {
                lang = "ar-EG";
            }
            else
            {
                lang = "en-US";

            }


            Display.Culture = new CultureInfo(lang);
            Errors.Culture = new CultureInfo(lang);

            Settings.FontFamily = Settings.Language == LanguageType.Arabic ? "Ducowheadlinearbic" : "Coheadlineltengkish";


            Current.Resources["AppFontFamily"] = Settings.FontFamily;
            // Started without awaiting, so OnStart returns before the settings call finishes, and
            // nothing here observes its result or exceptions.
            Task.Run(async () =>
            {
                await settingsService.GetGenralSettings();
            });

            // Runs on a thread pool thread. If any step throws, the empty catch ends the block
            // silently, and the later steps are skipped, including the permission flow.
            Task.Run(async () =>
            {

                try
                {
                    // Sends the current and previous tokens with the platform name in lower case,
                    // for example "android" or "ios".
                    if (await deviceService.AddDevice(Settings.DeviceToken, Settings.OldDeviceToken,
                        DeviceInfo.Platform.ToString().ToLower()))
                    {
                        // After a successful registration the old token is cleared, so the next
                        // start sends an empty old token.
                        Settings.OldDeviceToken = "";
                    }



                    // The result is copied into Settings.Notifications on every start, so that
                    // flag follows the system setting.
                    bool notificationsEnabled = await _notificationService.AreNotificationsEnabledAsync();
                    if (notificationsEnabled)
                    {
                        Settings.Notifications = true;
                    }
                    else
                    {
                        Settings.Notifications = false;
                    }


                    // Permission requests and alerts need the UI thread, so the flow is queued
                    // there instead of running on this background thread.
                    MainThread.BeginInvokeOnMainThread(CheckAndRequestCalendarWritePermission);

                }
                catch { }



            });



        }

      
        /// <summary>
        /// Declared async void and queued on the main thread, so the try/catch in OnStart does not
        /// cover exceptions raised here. Settings.Reminders is written only inside the reminders
        /// branch below; PermissionsCalender is written on every run.
        /// </summary>
        private async void CheckAndRequestCalendarWritePermission()
        {
            var statusWrite = await Permissions.CheckStatusAsync<Permissions.CalendarWrite>();
            var statusRead = await Permissions.CheckStatusAsync<Permissions.CalendarRead>();
            var status = await Permissions.CheckStatusAsync<Permissions.Reminders>();


            // Requests all three permissions only when both write and read are not granted.
            // Example: write Denied with read Granted makes no request, and PermissionsCalender
            // ends up false.
            if (statusWrite != PermissionStatus.Granted && statusRead != PermissionStatus.Granted )
            {
                statusWrite = await Permissions.RequestAsync<Permissions.CalendarWrite>();
                statusRead = await Permissions.RequestAsync<Permissions.CalendarRead>();
                status = await Permissions.RequestAsync<Permissions.Reminders>();


            }

            // Handle reminder permissions
            if (status != PermissionStatus.Granted)
            {
                // Reached when the reminders status from the check or the request is not Granted;
                // it is checked again before the user is asked.
                var remindersStatus = await Permissions.CheckStatusAsync<Permissions.Reminders>();
                if (remindersStatus != PermissionStatus.Granted)
                {
                    // Permission is denied, inform the user and ask again
                    var answer = await Application.Current.MainPage.DisplayAlert(
                        Display.PermissionGranted,
                        Display.Weneedaccesstocalendartosetreminders,
                        Display.Allow,
                        Display.Deny
                    );

                    // True means the user chose Allow; the system request is then made once more.
                    if (answer)
                    {
                        remindersStatus = await Permissions.RequestAsync<Permissions.Reminders>();
                        if (remindersStatus == PermissionStatus.Granted)
                        {
                            Settings.Reminders = true;
                            await Application.Current.MainPage.DisplayAlert(
                                Display.PermissionGranted,
                                Display.Youcannowreceivereminders,
                                Display.Ok
                            );
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(
                                Display.PermissionGranted,
                                Display.Youdeniedthepermission,
                                Display.Ok
                            );
                        }
                    }
                    else
                    {
                        Settings.Reminders = false;


                        await Application.Current.MainPage.DisplayAlert(
                            Display.PermissionDenied,
                            Display.Youchosenottograntpermission,
                            Display.Ok
                        );
                    }
                }
                else
                {
                    // Reached when the first status was not Granted but the second check shows
                    // Granted, so the user is told the permission is already in place.
                    Settings.Reminders = true;
                    await Application.Current.MainPage.DisplayAlert(
                        Display.PermissionAlreadyGranted,
                        Display.Youhavealreadygrantedpermission,
                        Display.Ok
                    );
                }
            }

            // Set permissions preference based on the status of read and write permissions
            if (statusWrite == PermissionStatus.Granted && statusRead == PermissionStatus.Granted )
            {
                Settings.PermissionsCalender = true;
            }
            else
            {
                Settings.PermissionsCalender = false;
            }
        }


    }
}
