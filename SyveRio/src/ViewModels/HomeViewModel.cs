/*
 * Drives the home screen of the app. The constructor loads the user's family list and badge count,
 * listens for badge changes in the static Settings, and starts the news, appointment, radiology
 * type, doctor and vital sign loads without awaiting them. Results are cached in Settings or
 * placed in bindable collections. DispalyAppointmentAndNews runs again on each OnAppearingCommand:
 * it fetches news and appointments in parallel on background threads and decides whether the
 * appointment section or the news section is shown. Most commands navigate through a Shell route
 * or the inherited navigationService, then send a WeakReferenceMessenger message with the argument
 * the target page needs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using AiForms.Dialogs;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services.AppointmentDetaliService;
using SyveRio.Services.DoctorService;
using SyveRio.Services.FamilyService;
using SyveRio.Services.LoginService;
using SyveRio.Services.NewsService;
using SyveRio.Services.VitalSignService;
using SyveRio.Shared;
using DoctorModel = SyveRio.Models.DoctorModel;
using NewsModel = SyveRio.Models.NewsModel;
using SyveRio.Views;
using SyveRio.Views.Dialogs;
using SyveRio.Views.Contents;

namespace SyveRio.ViewModels
{
    /// <summary>
    /// SetProperty, OnPropertyChanged and navigationService are not declared here and come from
    /// AppointmentBaseViewModel.
    /// </summary>
    public class HomeViewModel : AppointmentBaseViewModel
    {
        /// <summary>
        /// These field initializers run before the constructor body, so the services are already
        /// resolved when the constructor starts the loads.
        /// </summary>
        readonly IVitalSignService vitalSignService = DependencyService.Get<IVitalSignService>();
        IFamilyService familyService = DependencyService.Get<IFamilyService>();
        ILoginService loginService = DependencyService.Get<ILoginService>();
        IDoctorService doctorService = DependencyService.Get<IDoctorService>();
        IAppointmentDetaliService appointmentDetaliService = DependencyService.Get<IAppointmentDetaliService>();
        INewsService newsService = DependencyService.Get<INewsService>();
        private string name;
        private ObservableCollection<PatientDetailsModel> patientDetails;
        private ObservableCollection<SyveRio.Models.QuickHelp> items;
        private ObservableCollection<SyveRio.Models.ItemsDisplay> quickHelp;
        private ObservableCollection<NewsModel> news;
        string valueNetworkAccess;
        bool showNews;
        bool showAppointments = true;
        int badge;
        bool showBadge;
        bool showAppointment = true;
        private ObservableCollection<SyveRio.Models.DoctorModel> filteredList;
        readonly List<SyveRio.Models.DoctorModel> DoctorLists = new List<DoctorModel>();
        /// <summary>
        /// SelectCommand writes this field directly, without raising change notification, and later
        /// clears it through SelectedDoctor.
        /// </summary>
        private DoctorModel selectedDoctor;
        private ObservableCollection<AppointmentModel> appointments;

        public ObservableCollection<PatientDetailsModel> PatientDetails
        {
            get { return patientDetails; }
            set { SetProperty(ref patientDetails, value); }
        }

        /// <summary>
        /// Items and Quick raise change notification on every assignment, even when the same
        /// collection is assigned again. SetProperty skips the notification when the value is
        /// unchanged.
        /// </summary>
        public ObservableCollection<SyveRio.Models.QuickHelp> Items
        {
            get { return items; }
            set
            {
                items = value;
                OnPropertyChanged(nameof(Items));
            }
        }
        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        public string ValueNetworkAccess
        {
            get { return valueNetworkAccess; }
            set { SetProperty(ref valueNetworkAccess, value); }
        }

        public bool ShowNews
        {
            get { return showNews; }
            set { SetProperty(ref showNews, value); }
        }

        /// <summary>
        /// Badge mirrors Settings.ShowBadges. ShowBadge is true for any count other than 0.
        /// </summary>
        public int Badge { get { return badge; } set { badge = value; OnPropertyChanged(nameof(Badge)); } }
        public bool ShowBadge { get { return showBadge; } set { showBadge = value; OnPropertyChanged(nameof(ShowBadge)); } }

        public bool ShowAppointment
        {
            get { return showAppointment; }
            set { SetProperty(ref showAppointment, value); }

        }

        public Command<string> TextChangedCommand { get; }

        public ICommand AICommand
        {
            get
            {
                return new Command(async () =>
                {

                });
            }
        }
        public HomeViewModel()
        {
            // The family list and badge are loaded only for a logged-in user; otherwise the badge
            // is just hidden. ReadFamily is not awaited, so the constructor continues while the
            // family request is in flight.
            if (Settings.IsLoggedIn)
            {
                ReadFamily();
                Badge = Settings.ShowBadges;
                // For example, ShowBadges 3 gives Badge 3 and ShowBadge true, while 0 gives false.
                // The next line raises ShowBadge again after its setter has already raised it.
                ShowBadge = Badge.Equals(0) ? false : true;
                OnPropertyChanged(nameof(ShowBadge));
            }
            else
            {
                ShowBadge = false;
            }

            // The handler is attached to a static event and never removed, and each new
            // HomeViewModel adds one more handler; it holds this view model weakly, so Settings
            // does not keep it reachable for the life of the app.
            var self = new WeakReference<HomeViewModel>(this);
            Settings.StaticPropertyChanged += (sender, args) =>
            {
                // Only changes to ShowBadges are handled, and only while this view model is still
                // reachable. Once it has been collected, TryGetTarget fails and the handler does
                // nothing.
                if (args.PropertyName == nameof(Settings.ShowBadges) && self.TryGetTarget(out var home))
                {
                    home.Badge = Settings.ShowBadges;
                    home.ShowBadge = home.Badge.Equals(0) ? false : true;
                    home.OnPropertyChanged(nameof(Badge));
                    home.OnPropertyChanged(nameof(ShowBadge));
                    // Every badge-count change also closes the Shell flyout.
                    Shell.Current.FlyoutIsPresented = false;
                }
            };


            // None of these calls is awaited, so the constructor returns before any data arrives.
            // The three Read methods catch their own exceptions, so a failed load leaves the
            // matching Settings value as it was.
            DispalyAppointmentAndNews();
            ReadRadTypes();
            ReadDoctors();
            ReadVitalSigns();
        }

        /// <summary>
        /// The result of RadiologyTypes is not kept here, and every exception is caught and
        /// ignored.
        /// </summary>
        private async Task ReadRadTypes()
        {
            try
            {
                await doctorService.RadiologyTypes();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Replaces Settings.FamilyList with the service result. On any exception the previous list
        /// stays in place.
        /// </summary>
        private async Task ReadFamily()
        {
            try
            {
                Settings.FamilyList = await loginService.GetFamily();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Makes no request when Settings.DoctorList is already non-null. An
        /// UnauthorizedAccessException clears the stored token; any other failure is ignored.
        /// </summary>
        public async Task ReadDoctors()
        {
            if (Settings.DoctorList == null)
            {
                try
                {
                    await doctorService.ReadDoctors();
                }
                catch (UnauthorizedAccessException ee)
                {
                    Settings.TokenModel = null;
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Same guard as ReadDoctors, keyed on Settings.VitalSigns. An UnauthorizedAccessException
        /// clears the stored token; other exceptions are ignored.
        /// </summary>
        public async Task ReadVitalSigns()
        {
            if (Settings.VitalSigns == null)
            {
                try
                {
                    await vitalSignService.ReadVitalSignsBasic();
                }
                catch (UnauthorizedAccessException ee)
                {
                    Settings.TokenModel = null;
                }
                catch (Exception ex)
                {
                }
            }
        }

        public ObservableCollection<NewsModel> News
        {
            get { return news; }
            set { SetProperty(ref news, value); }
        }
        public ObservableCollection<SyveRio.Models.ItemsDisplay> Quick
        {
            get { return quickHelp; }
            set
            {
                quickHelp = value;
                OnPropertyChanged(nameof(Quick));
            }
        }

        /// <summary>
        /// Builds the two quick-help tiles. Image is a URL under Settings.URL and Source is an
        /// embedded resource path, and both depend on Settings.ThemeName. For example, the theme
        /// "Blue" gives the appointment tile the Source
        /// "SyveRio.Resources.Images.Blue.appointment.png".
        /// </summary>
        private void FillData()
        {
            Items = new ObservableCollection<SyveRio.Models.QuickHelp>
            {
                new SyveRio.Models.QuickHelp{IdItem=1,
                    Name= Display.Appointment,
                    Image=Settings.URL+ "/Image/IconApp/" +Settings.ThemeName + "/Appointment.png",
                    Source="SyveRio.Resources.Images." + Settings.ThemeName + ".appointment.png",
                    NavigatePage = PageNames.homeappointment,
                    NavigationArgs = 0 },
                new SyveRio.Models.QuickHelp{ IdItem=2,
                    Name=Display.MedicalFile,
                    Image=Settings.URL+ "/Image/IconApp/" +Settings.ThemeName + ".IMedicalFileR.png",
                    Source="SyveRio.Resources.Images." + Settings.ThemeName + ".medicalfile.png",
                    NavigatePage = PageNames.medicalfile,
                    NavigationArgs = 100 }
            };
        }
        /// <summary>
        /// Builds six service tiles with IdItem 3 to 8, and the last four are created with Show set
        /// to false. The notification tile copies Settings.ShowBadges when this runs; the
        /// StaticPropertyChanged handler does not update it later.
        /// </summary>
        private void FillService()
        {
            Quick = new ObservableCollection<SyveRio.Models.ItemsDisplay>
            {
                 new SyveRio.Models.ItemsDisplay{ IdItem =3, Name= Display.Notifications, Image= "SyveRio.Resources.Images."+Settings.ThemeName+".notificationhomepage.png", NavigatePage = PageNames.notification , Badge=Settings.ShowBadges },
                 new SyveRio.Models.ItemsDisplay{ IdItem =4 , Name = Display.SELLEZOServices, Image= "SyveRio.Resources.Images."+Settings.ThemeName+".services.png", NavigatePage = PageNames.services},
                 new SyveRio.Models.ItemsDisplay{ IdItem =5, Show=false , Name= Display.ContactUs, Image= "SyveRio.Resources.Images."+Settings.ThemeName+".support.png",NavigatePage = PageNames.welcomechat},
                 new SyveRio.Models.ItemsDisplay{ IdItem =6 ,Show=false ,Name= Display.HomeHealthCare, Image= "SyveRio.Resources.Images."+Settings.ThemeName+".homehealthcare.png",NavigatePage = PageNames.homehomeHealthCare },
                 new SyveRio.Models.ItemsDisplay{ IdItem =7 ,Show=false ,Name= Display.VirtualConsulltation, Image= "SyveRio.Resources.Images."+Settings.ThemeName+".virtualconsulltation.png",NavigatePage = PageNames.homevirtualConsulltation  ,NavigationArgs=(int)Branches.national},
                 new SyveRio.Models.ItemsDisplay{ IdItem =8 ,Show=false ,Name= Display.NearsetAppointment, Image= "SyveRio.Resources.Images."+Settings.ThemeName+".nearstappotiment.png",NavigatePage = PageNames.nearsetappointment }
            };
        }

        /// <summary>
        /// A logged-in user goes straight to the medical file. Anyone else is sent to the login
        /// route, and a ShellNavigateBack naming the medical file page is sent only after GoToAsync
        /// completes, so the page that navigation produced already exists.
        /// </summary>
        public ICommand MedacilFileCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (Settings.IsLoggedIn)
                    {
                        await Shell.Current.GoToAsync("medicalfile");
                    }
                    else
                    {
                        await Shell.Current.GoToAsync("login");
                        WeakReferenceMessenger.Default.Send(new ShellNavigateBack(PageNames.medicalfile));
                    }
                });
            }
        }
        /// <summary>
        /// Each read of a command property creates a new Command instance. This one just opens the
        /// newshell route.
        /// </summary>
        public ICommand MoreCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Shell.Current.GoToAsync("newshell");
                });
            }
        }
        /// <summary>
        /// The NavigationArgs value 0 is sent after the appointment route is shown; it matches the
        /// NavigationArgs of the appointment tile in FillData.
        /// </summary>
        public ICommand BookAppointmentCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Shell.Current.GoToAsync("homeappointment");
                    WeakReferenceMessenger.Default.Send(new NavigationArgs(0));
                });
            }
        }
        /// <summary>
        /// Same login check as MedacilFileCommand. An anonymous user is sent to login, followed by
        /// a ShellNavigateBack naming the notification page.
        /// </summary>
        public ICommand NotificationCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (Settings.IsLoggedIn)
                    {
                        await Shell.Current.GoToAsync("notification");
                    }
                    else
                    {
                        await Shell.Current.GoToAsync("login");
                        WeakReferenceMessenger.Default.Send(new ShellNavigateBack(PageNames.notification));
                    }
                });
            }
        }
        /// <summary>
        /// ServicesCommand, ContactUsCommand, HomeHealthCareCommand and NearsetAppointmentCommand
        /// each open one Shell route and send no message.
        /// </summary>
        public ICommand ServicesCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Shell.Current.GoToAsync("services");
                });
            }
        }
        public ICommand ContactUsCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Shell.Current.GoToAsync("welcomechat");
                });
            }
        }
        public ICommand HomeHealthCareCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Shell.Current.GoToAsync("homehomeHealthCare");
                });
            }
        }
        public ICommand VirtualConsulltationCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Shell.Current.GoToAsync("homevirtualConsulltation");
                    // The national branch matches the NavigationArgs of the virtual consultation item in
                    // FillService.
                    WeakReferenceMessenger.Default.Send(new NavigationArgs((int)Branches.national));
                });
            }
        }
        public ICommand NearsetAppointmentCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Shell.Current.GoToAsync("nearsetappointment");
                });
            }
        }

        /// <summary>
        /// Unlike the Shell-route commands, this uses the inherited navigationService and asks it
        /// to clear the history.
        /// </summary>
        public ICommand FilterCommand
        {
            get
            {
                return new Command(() =>
                {
                    navigationService.NavigateTo(typeof(SearchSpecialtyPage), HistoryBehavior.ClearHistory);
                });
            }
        }
        /// <summary>
        /// Unregisters this view model from NavigationArgs messages before opening the branch
        /// search. The BranchesView is created on the calling thread, but the modal push is posted
        /// to the main thread.
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return new Command(() =>
                {
                    BranchesView searchPage = new();
                    WeakReferenceMessenger.Default.Unregister<NavigationArgs>(this);
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Shell.Current.Navigation.PushModalAsync(searchPage);
                    });


                });
            }
        }
        /// <summary>
        /// A DoctorModel argument replaces selectedDoctor; any other argument keeps the current
        /// value, which may be null. SelectDoctor is sent after NavigateTo, then SelectedDoctor is
        /// set to null through the property, which notifies bindings and clears the bound
        /// selection.
        /// </summary>
        public ICommand SelectCommand
        {
            get
            {
                return new Command(async (object args) =>
                {
                    try
                    {
                        if (args is DoctorModel doctorModel)
                        {
                            selectedDoctor = doctorModel;
                        }
                        navigationService.NavigateTo(typeof(DoctorDetailPage), HistoryBehavior.ClearHistory);
                        WeakReferenceMessenger.Default.Send(new SelectDoctor(selectedDoctor));
                        SelectedDoctor = null;
                    }
                    catch (Exception ex)
                    {
                    }
                });
            }
        }

        public ObservableCollection<SyveRio.Models.DoctorModel> FilteredList
        {
            get { return filteredList; }
            set { SetProperty(ref filteredList, value); }
        }
        public DoctorModel SelectedDoctor
        {
            get { return selectedDoctor; }
            set { SetProperty(ref selectedDoctor, value); }

        }

        /// <summary>
        /// Opens the item's ImageUrl in the browser. A non-NewsModel argument does nothing, and any
        /// exception from Browser.OpenAsync is caught and ignored.
        /// </summary>
        public ICommand SelectNewsCommand
        {
            get
            {
                return new Command(async (object args) =>
                {
                    try
                    {
                        if (args is NewsModel news)
                        {
                            await Browser.OpenAsync(news.ImageUrl);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                });
            }
        }

        public ObservableCollection<AppointmentModel> Appointments
        {
            get { return appointments; }
            set { SetProperty(ref appointments, value); }
        }

        /// <summary>
        /// Holds the NetworkAccess value read on the most recent call to DispalyAppointmentAndNews.
        /// </summary>
        NetworkAccess accessType;


        /// <summary>
        /// Without internet access, only a toast lasting 20500 milliseconds is shown, and News and
        /// Appointments keep their previous contents. With access, it sets the user's name, resets
        /// Settings.Badges and queues the news and appointment loads. The method returns right
        /// away, before either load finishes.
        /// </summary>
        private void DispalyAppointmentAndNews()
        {
            accessType = Connectivity.Current.NetworkAccess;

            if (accessType != NetworkAccess.Internet)
            {
                Toast.Instance.Show<ToastPage>(new { Message = "Whoops! application lost the connectivity", Duration = 20500 });
                return;
            }
            // Given the early return above, this condition is always true here.
            if (accessType == NetworkAccess.Internet)
            {
                // The name shown depends on the language: Settings.ArabicName when
                // Settings.IsArabic, otherwise Settings.Name.
                Name = Settings.IsArabic ? Settings.ArabicName : Settings.Name;
                // This resets Settings.Badges, which is a separate setting from
                // Settings.ShowBadges that drives the badge shown here.
                Settings.Badges = 0;
                // Everything inside runs on thread-pool threads, so the property setters below
                // raise change notification off the main thread.
                Task.Run(() =>
                {
                    Task taskNews = Task.Run(async () =>
                    {
                        // ReadNews is awaited outside the try, so an exception from it ends
                        // taskNews as faulted rather than reaching the catch below.
                        var newsList = await newsService.ReadNews();
                        try
                        {
                            if (newsList is IEnumerable<NewsModel> news)
                            {
                                // News items with ContentTypeId 7 or 2 are dropped. For example,
                                // items with ids 1, 2, 7 and 3 leave only 1 and 3.
                                News = new ObservableCollection<NewsModel>(news.Where(x => x.ContentTypeId != 7 && x.ContentTypeId != 2).ToList());
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
                    Task taskAppointment = Task.Run(async () =>
                    {
                        try
                        {
                            if (Settings.IsLoggedIn)
                            {
                                // When the result is not an IEnumerable of AppointmentModel,
                                // Appointments keeps its previous value. On the first call that
                                // value is null, so the Count check throws and the general catch
                                // leaves both flags unchanged.
                                IEnumerable<BaseModel> myList = await appointmentDetaliService.ReadAppointments();
                                {
                                    if (myList is IEnumerable<AppointmentModel> list)
                                    {
                                        Appointments = new ObservableCollection<AppointmentModel>(list);
                                    }
                                }

                                // One or more appointments shows the appointment section; an empty
                                // list hides it.
                                if (Appointments.Count > 0)
                                {
                                    ShowAppointment = true;
                                }
                                else
                                {
                                    ShowAppointment = false;
                                }

                            }
                            else
                            {
                                // For a logged-out user the list is cleared and the appointment
                                // section hidden, so the news section is shown instead.
                                Appointments = null;
                                ShowAppointment = false;
                            }
                            // Exactly one of the two sections is visible. For example, a logged-in
                            // user with 2 appointments gets ShowAppointment true and ShowNews
                            // false, while 0 appointments gives the reverse.
                            ShowNews = !ShowAppointment;
                        }

                        catch (UnauthorizedAccessException ee)
                        {
                            // Clearing the token and replacing MainPage with a new AppShell
                            // touches UI, so it is marshalled to the main thread. Appointments are
                            // read only while logged in; the doctors' or vital signs' 401 may have
                            // cleared the token already, and the shell is rebuilt all the same.
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    Settings.TokenModel = null;
                                    Application.Current.MainPage = new AppShell();
                                });
                            }

                        }
                        catch (Exception ex)
                        {
                        }
                    });

                    // Blocks only the outer thread-pool thread until both inner tasks end; the
                    // thread that called DispalyAppointmentAndNews is not blocked.
                    Task.WaitAll(taskNews, taskAppointment);
                });
            }
        }

        /// <summary>
        /// Navigates to AppointmentDetailPage, then sends three messages in order: the whole
        /// Appointments list, a segment index, and the Id to scroll to. The segment index is 0 when
        /// the tapped item's Group is "Appointment" and 1 for any other group.
        /// </summary>
        public ICommand SelectedAppointementCommand
        {
            get
            {
                return new Command(async (object e) =>
                {
                    try
                    {
                        if (e is AppointmentModel appointment)
                        {
                            navigationService.GoTo(new AppointmentDetailPage());
                            WeakReferenceMessenger.Default.Send(new Appointments(Appointments.ToList()));
                            if (appointment.Group == "Appointment")
                            {
                                WeakReferenceMessenger.Default.Send(new SelectedSegmentIndex(0));
                            }
                            else
                            {
                                WeakReferenceMessenger.Default.Send(new SelectedSegmentIndex(1));
                            }
                            WeakReferenceMessenger.Default.Send(new ScrollToAppointment(appointment.Id));
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Reloads news and appointments each time the page appears, subject to the same network
        /// check.
        /// </summary>
        public ICommand OnAppearingCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        DispalyAppointmentAndNews();
                    }
                    catch (Exception ex)
                    {
                    }
                });
            }
        }
    }
}
