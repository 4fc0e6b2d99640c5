/*
 * Shows one doctor's details and starts booking with that doctor. On appearing, the view model
 * listens once for a SelectDoctor message, takes the doctor from it, and fills AboutDoctor. It
 * uses the list already cached on the doctor, or else loads it from IDoctorService on a background
 * task and caches it on the doctor. BookCommand counts the doctor's physical branches, leaving out
 * Branches.national. With one branch it goes straight to booking. With more than one it first
 * shows BranchesView and waits for a SelectBranchDialog message. Users who are not logged in are
 * sent to LoginPage, together with the data needed to resume booking.
 */
using CommunityToolkit.Mvvm.Messaging;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Services.DoctorService;
using SyveRio.Shared;
using DoctorModel = SyveRio.Models.DoctorModel;
using System.Collections.ObjectModel;
using System.Windows.Input;
using AiForms.Dialogs;
using SyveRio.Resources;
using SyveRio.Views;
using SyveRio.Views.Contents;
using SyveRio.Views.Dialogs;
using Settings = SyveRio.Helpers.Settings;

namespace SyveRio.ViewModels
{
    public class DoctorDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Resolved from the dependency service once, when the view model is created.
        /// </summary>
        private readonly IDoctorService doctorService = DependencyService.Get<IDoctorService>();
        public DoctorModel Doctor { get => doctor; set => SetProperty(ref doctor, value); }
        public ObservableCollection<SyveRio.Shared.AboutDoctor> AboutDoctor { get => aboutDoctor; set => SetProperty(ref aboutDoctor, value); }
        public bool HasInformation { get => hasInformation; set => SetProperty(ref hasInformation, value); }
        /// <summary>
        /// Each access builds a new Command, and each run registers a fresh one-shot SelectDoctor
        /// handler.
        /// </summary>
        public ICommand OnAppearingCommand => new Command(() =>
        {
            try
            {
                // Clears the previous doctor's list so stale entries do not show while the new
                // data arrives.
                AboutDoctor = null;
                WeakReferenceMessenger.Default.Register<SelectDoctor>(this, (r, input) =>
                {
                    DoctorModel value = input.Value;
                    // A null payload keeps whatever doctor was set before; the next line then
                    // reads that doctor.
                    if (value != null)
                    {
                        Doctor = value;
                    }
                    // A null AboutDoctor on the doctor means it was never loaded; an empty list
                    // means it was loaded and had nothing.
                    if (Doctor.AboutDoctor == null)
                    {
                        // Execute on background thread
                        Task.Run(async () =>
                        {
                            try
                            {
                                // Runs off the UI thread; the results are assigned through
                                // property setters that raise change notification.
                                IEnumerable<SyveRio.Shared.AboutDoctor> aboutDoctors = await doctorService.AboutDoctor(Doctor.Id);
                                if (aboutDoctors != null)
                                {
                                    AboutDoctor = new ObservableCollection<SyveRio.Shared.AboutDoctor>(aboutDoctors);

                                    if (aboutDoctors == null || aboutDoctors.Count() == 0)
                                    {
                                        HasInformation = false;
                                    }
                                    else
                                    {
                                        HasInformation = true;
                                        // Caching the list on the doctor lets a later appearance
                                        // for the same doctor skip the service call.
                                        Doctor.AboutDoctor = aboutDoctors.ToList();
                                    }
                                }
                            }
                            catch (HttpNotFoundException)
                            {
                                // Not-found errors get a fixed message, chosen by
                                // Settings.IsArabic, instead of the exception text.
                                Toast.Instance.Show<ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 });
                            }
                            catch (Exception ex)
                            {
                                Toast.Instance.Show<ToastPage>(new { Message = ex.Message, Duration = 20500 });
                            }
                        });
                    }
                    else
                    {
                        if (Doctor.AboutDoctor == null || Doctor.AboutDoctor.Count() == 0)
                        {
                            HasInformation = false;
                        }
                        else
                        {
                            HasInformation = true;
                            AboutDoctor = new ObservableCollection<SyveRio.Shared.AboutDoctor>(Doctor.AboutDoctor);
                        }
                    }

                    // Runs as soon as the fetch task has started, not after it ends, so only the
                    // first SelectDoctor message after appearing is handled.
                    WeakReferenceMessenger.Default.Unregister<SelectDoctor>(this); return;
                });
            }
            catch
            {

            }
        });
        public ICommand BookCommand => new Command(async () =>
        {
            try
            {
                // Counts branches other than national. Example: Branches [national, 3] gives 1, so
                // branch 3 is booked directly; [national] alone gives 0, which matches neither
                // branch and does nothing.
                if (doctor.Branches.Where(x => x != (int)Branches.national).Count() == 1)
                {
                    if (!Settings.IsLoggedIn)
                    {
                        Dictionary<string, object> messages = new Dictionary<string, object>();
                        // The single physical branch counted above, not telemedicine.
                        messages.Add("SelectBranch", doctor.Branches.First(x => x != (int)Branches.national));
                        messages.Add("BookAppointment", Doctor);

                        // History is cleared, so after login the app can only continue through the
                        // navigate_back target sent below.
                        navigationService.NavigateTo(typeof(LoginPage), HistoryBehavior.ClearHistory);

                        // Carries BookingDetailPage and the SelectBranch and BookAppointment
                        // values under the same keys as the direct messages, so the login flow can
                        // replay them.
                        WeakReferenceMessenger.Default.Send(new NavigationArgs(new Dictionary<string, object>
                                    {
                                        { "navigate_back", typeof(BookingDetailPage)},
                                        { "messages", messages}
                                    }));

                        return;
                    }

                    await Shell.Current.GoToAsync(PageNames.bookingdetail.ToString());

                    // These are sent only after the navigation await, so the booking page can
                    // receive them.
                    WeakReferenceMessenger.Default.Send(new SelectBranch(doctor.Branches.First(x => x != (int)Branches.national)));
                    WeakReferenceMessenger.Default.Send(new BookAppointment(Doctor));
                }
                else if (doctor.Branches.Where(x => x != (int)Branches.national).Count() > 1)
                {
                    BranchesView branchesDialog = new BranchesView();
                    // Any open modal pages are closed so the branch dialog is pushed onto an empty
                    // modal stack.
                    if (Shell.Current.Navigation.ModalStack.Count > 0)
                    {
                        // Pops the current modal page from the stack.
                        while (Shell.Current.Navigation.ModalStack.Count > 0)
                        {
                            await Shell.Current.Navigation.PopModalAsync();
                        }
                    }
                    await Shell.Current.Navigation.PushModalAsync(branchesDialog);
                    // Registered after the dialog is shown. The handler receives the branch the
                    // user picks and unregisters itself on either path, so a single pick books
                    // once.
                    WeakReferenceMessenger.Default.Register<SelectBranchDialog>(this, async (r, m) =>
                    {
                        if (!Settings.IsLoggedIn)
                        {
                            Dictionary<string, object> messages = new Dictionary<string, object>();
                            messages.Add("SelectBranch", m.Value);
                            messages.Add("BookAppointment", Doctor);

                            navigationService.NavigateTo(typeof(LoginPage), HistoryBehavior.ClearHistory);

                            WeakReferenceMessenger.Default.Send(new NavigationArgs(new Dictionary<string, object>
                                    {
                                        { "navigate_back", typeof(BookingDetailPage)},
                                        { "messages", messages}
                                    }));

                            WeakReferenceMessenger.Default.Unregister<SelectBranchDialog>(this);

                            return;
                        }
                        // Awaited, as in the single-branch path, so the booking page is ready for
                        // the two messages below.
                        await navigationService.GoToAsync(PageNames.bookingdetail.ToString());

                        WeakReferenceMessenger.Default.Send(new SelectBranch(m.Value));
                        WeakReferenceMessenger.Default.Send(new BookAppointment(Doctor));
                        WeakReferenceMessenger.Default.Unregister<SelectBranchDialog>(this);
                    });
                }
            }
            catch
            {

            }

        });
        /// <summary>
        /// Backing fields for the bindable properties above.
        /// </summary>
        private SyveRio.Models.DoctorModel doctor;
        private ObservableCollection<SyveRio.Shared.AboutDoctor> aboutDoctor;
        private bool hasInformation;
    }
}
