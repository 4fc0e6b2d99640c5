/*
 * Drives a screen that lists the nearest open appointment slots for a chosen specialty and sends a
 * chosen slot or doctor on to booking. On construction, fillData loads the specialties, sets the
 * scroll-button flags and runs SelectedSpecialtyCommand for a specialty. That command calls
 * getDoctors, which fetches slots from the appointment service and turns them into the Doctors
 * rows, sorted by date and then time of day. SelectedDoctorCommand and SelectMore look the row's
 * doctor up in Settings.DoctorList. They then open a confirm or booking page, or LoginPage when
 * not logged in, and send WeakReferenceMessenger messages only after navigating. IsBusy is shared
 * by all of them and is cleared again in each finally.
 */
using AiForms.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using Plugin.Maui.SegmentedControl;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Services.AppointmentDetaliService;
using SyveRio.Services.SpecialtyService;
using SyveRio.Shared;
using DoctorModel = SyveRio.Models.DoctorModel;
using SyveRio.Views;
using SyveRio.Views.Contents;
using SyveRio.Views.Dialogs;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SyveRio.ViewModels;
public class NearestAppointmentViewModel : BaseViewModel
{
    /// <summary>
    /// Each entry is one slot row built by getDoctors, so a doctor with several returned slots
    /// appears once per slot.
    /// </summary>
    ObservableCollection<NearestAppointments> doctors;
    ObservableCollection<ScheduleSlotItem> scheduleSlotItems;
    ObservableCollection<SpecialtyModel> specialties;
    SpecialtyModel selectedSpecialty;

    /// <summary>
    /// Resolved when the field is initialised, which happens before the constructor body calls
    /// fillData, so the service is already set when specialties load.
    /// </summary>
    readonly ISpecialtyService specialtyService = DependencyService.Get<ISpecialtyService>();

    AvailableNearsetSlots selectedDoctor;
    string doctorSearch;
    bool showNextButton;
    bool showPreviousButton;
    bool showSearchEntry;
    /// <summary>
    /// Last scroll arguments received; its setter derives ShowPreviousButton and ShowNextButton
    /// from them.
    /// </summary>
    ItemsViewScrolledEventArgs scrolledData;
    readonly IAppointmentDetaliService appointmentDetaliService = DependencyService.Get<IAppointmentDetaliService>();
    /// <summary>
    /// Stores a branch as the int value of a Branches member, starting at jeddah.
    /// </summary>
    int selectedBranch = (int)Branches.jeddah;
    public NearestAppointmentViewModel()
    {
        try
        {
            // fillData is async void, so the constructor returns at its first await; failures
            // after that are handled by fillData's own catch blocks, not by this try.
            fillData();
        }
        catch
        {
        }
    }

    public ObservableCollection<NearestAppointments> Doctors { get => doctors; set => SetProperty(ref doctors, value); }
    public ObservableCollection<ScheduleSlotItem> ScheduleSlotItems { get => scheduleSlotItems; set => SetProperty(ref scheduleSlotItems, value); }
    public SpecialtyModel SelectedSpecialty
    {
        get => selectedSpecialty;

        set
        {
            SetProperty(ref selectedSpecialty, value);
        }
    }

    public int SelectedBranch { get => selectedBranch; set => SetProperty(ref selectedBranch, value); }

    public string DoctorSearch { get => doctorSearch; set { SetProperty(ref doctorSearch, value); } }

    /// <summary>
    /// The getter builds a new Command on every read. Only a SpecialtyModel argument does anything.
    /// It is stored in SelectedSpecialty before getDoctors runs because getDoctors reads that
    /// property, and a null result leaves the previous Doctors list unchanged.
    /// </summary>
    public ICommand SelectedSpecialtyCommand => new Command(async (args) =>
    {
        try
        {
            if (args is SpecialtyModel item)
            {
                try
                {
                    SelectedSpecialty = item;
                    IEnumerable<NearestAppointments> response = await getDoctors();
                    if (response is null) return;
                    Doctors = new ObservableCollection<NearestAppointments>(response);
                }
                catch (HttpNotFoundException)
                {
                    IsBusy = false;
                    // The fixed message is chosen by Settings.IsArabic and shown for 20500 units
                    // of the toast's Duration.
                    Toast.Instance.Show<ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 });
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    Toast.Instance.Show<ToastPage>(new { Message = ex.Message, Duration = 20500 });
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }
        catch
        {
            IsBusy = false;
        }
    });

    /// <summary>
    /// Returns the mapped rows, or null when no specialty is selected, when the service returns
    /// null or something other than a List&lt;AvailableNearsetSlots&gt;, or after a caught
    /// exception has been toasted.
    /// </summary>
    private async Task<IEnumerable<NearestAppointments>> getDoctors()
    {
        try
        {
            if (SelectedSpecialty is not null)
            {
                try
                {
                    // The service takes the specialty's own id, 0 included.
                    int SpecialtyId = SelectedSpecialty.Id;

                    // Posted to the main thread so the bound busy indicator is updated there, both
                    // before and after the awaited service call.
                    Device.BeginInvokeOnMainThread(() => IsBusy = true);
                    var response = await appointmentDetaliService.NearestAppointment(SpecialtyId);
                    Device.BeginInvokeOnMainThread(() => IsBusy = false);

                    if (response is null) return null;

                    if (response is List<AvailableNearsetSlots> model)
                    {
                        // Each slot becomes one row. Doctor fields come from the first slot with
                        // the same DoctorId, and slot fields come from t itself. With a null
                        // ImageUrl and DoctorGender G, the image is ImagesBaseUrl +
                        // "/Documents/Doctors/G.jpg". A ScheduleTime of 14:30 gives FromTime
                        // "02:30 PM" and Time 870 minutes since midnight, and Time is the
                        // tie-breaker after Date.
                        return model.Select(t => new NearestAppointments()
                        {
                            DoctorId = t.DoctorId,
                            Position = model.FirstOrDefault(x => x.DoctorId == t.DoctorId).Position,
                            Specialty = model.FirstOrDefault(x => x.DoctorId == t.DoctorId).Specialty,
                            Flag = model.FirstOrDefault(x => x.DoctorId == t.DoctorId).Flag,
                            DoctorName = model.FirstOrDefault(x => x.DoctorId == t.DoctorId).DoctorName,
                            ImageURL = model.FirstOrDefault(x => x.DoctorId == t.DoctorId).ImageUrl ?? Settings.ImagesBaseUrl + "/Documents/Doctors/" + t.DoctorGender + ".jpg",
                            BranchId = model.FirstOrDefault(x => x.DoctorId == t.DoctorId).SELLEZOUnit,
                            Date = t.ScheduleDate,
                            Duration = t.Duration,
                            FromTime = t.ScheduleTime.ToString("hh:mm tt"),
                            Time = t.ScheduleTime.Subtract(t.ScheduleTime.Date).TotalMinutes,
                            Id = t.Schedule
                        })
                        .OrderBy(x => x.Date)
                        .ThenBy(x => x.Time)
                        .ToList();
                    }
                }
                catch (HttpNotFoundException)
                {
                    // IsBusy is not cleared here; the finally below does it for every path.
                    Toast.Instance.Show<ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 });
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    Toast.Instance.Show<ToastPage>(new { Message = ex.Message, Duration = 20500 });
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }
        catch (Exception)
        {
            IsBusy = false;
        }
        // Reached when no specialty is set, when the response has another type, or after any
        // caught exception.
        return null;

    }

    public AvailableNearsetSlots SelectedDoctor { get => selectedDoctor; set => SetProperty(ref selectedDoctor, value); }

    /// <summary>
    /// True when Settings.Token is non-empty. The commands below test Settings.IsLoggedIn instead.
    /// </summary>
    public bool IsLoggedIn => !string.IsNullOrEmpty(Settings.Token);

    /// <summary>
    /// A null argument does nothing. Logged-out users are sent to LoginPage with the booking
    /// carried in a message, and logged-in users go straight to AppointmentConfirmPage.
    /// </summary>
    public ICommand SelectedDoctorCommand => new Command(async e =>
    {
        if (e != null)
        {
            if (!Settings.IsLoggedIn)
            {
                try
                {
                    Device.BeginInvokeOnMainThread(() => IsBusy = true);

                    if (e is NearestAppointments data)
                    {
                        // FirstOrDefault yields null when the id is not in Settings.DoctorList,
                        // and the model then carries a null Doctor.
                        DoctorModel doctor = Settings.DoctorList.FirstOrDefault(t => t.Id == data.DoctorId);
                        AppointmentConfirmModel model = new()
                        {
                            Doctor = doctor,
                            SelectedSlot = new ScheduleSlotItem()
                            {
                                BranchId = data.BranchId,
                                Date = data.Date,
                                Duration = data.Duration,
                                FromTime = data.FromTime,
                                DoctorId = data.DoctorId,
                                Time = data.Time,
                                Id = data.Id
                            },
                            BranchId = data.BranchId
                        };
                        var navigationModel = new NavigationModel
                        {
                            AppointmentConfirm = model,
                            NavigateBack = typeof(AppointmentConfirmPage)
                        };
                        // History is cleared on the move to LoginPage. The Navigation message then
                        // carries the prepared confirmation and names AppointmentConfirmPage as
                        // the page to return to.
                        navigationService.NavigateTo(typeof(LoginPage), HistoryBehavior.ClearHistory);
                        WeakReferenceMessenger.Default.Send(new Navigation(navigationModel));
                    }
                }
                catch (HttpNotFoundException)
                {
                    Device.BeginInvokeOnMainThread(() => IsBusy = false);
                    Toast.Instance.Show<ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 });
                }
                catch (Exception ex)
                {
                    Device.BeginInvokeOnMainThread(() => IsBusy = false);
                    Toast.Instance.Show<ToastPage>(new { Message = ex.Message, Duration = 20500 });
                }
                finally
                {
                    Device.BeginInvokeOnMainThread(() => IsBusy = false);
                }
                // Ends the logged-out path so it does not fall through to the direct confirmation
                // below.
                return;
            }

            try
            {
                if (e is NearestAppointments data)
                {
                    Device.BeginInvokeOnMainThread(() => IsBusy = true);

                    DoctorModel doctor = Settings.DoctorList.FirstOrDefault(t => t.Id == data.DoctorId);
                    ScheduleSlotItem item = new()
                    {
                        BranchId = data.BranchId,
                        Date = data.Date,
                        Duration = data.Duration,
                        FromTime = data.FromTime,
                        DoctorId = data.DoctorId,
                        Time = data.Time,
                        Id = data.Id,
                    };

                    // Cleared before leaving the page; the confirmation model is sent only after
                    // GoTo has been called.
                    Device.BeginInvokeOnMainThread(() => IsBusy = false);
                    navigationService.GoTo(new AppointmentConfirmPage());
                    WeakReferenceMessenger.Default.Send(new AppointmentConfirm(new AppointmentConfirmModel()
                    {
                        Doctor = doctor,
                        SelectedSlot = item,
                        BranchId = data.BranchId
                    }));
                }
            }
            catch
            {
                Device.BeginInvokeOnMainThread(() => IsBusy = false);
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() => IsBusy = false);
            }
        }
    });

    /// <summary>
    /// Books a doctor through their branches. Branches.national is excluded: exactly one remaining
    /// branch books that branch directly, more than one opens a picker, and none leaves only the
    /// IsBusy reset. For example, [national, jeddah] books jeddah.
    /// </summary>
    public ICommand SelectMore => new Command(async e =>
    {
        try
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            if (e is NearestAppointments data)
            {
                // A DoctorId missing from Settings.DoctorList makes doctor null, so
                // doctor.Branches throws; the outer catch then only clears IsBusy.
                var doctor = Settings.DoctorList.FirstOrDefault(t => t.Id == data.DoctorId);
                // Branches.national is left out of the count. Exactly one other branch skips the
                // picker and is the one booked, while more than one opens BranchesView.
                if (doctor.Branches.Where(x => x != (int)Branches.national).Count() == 1)
                {
                    if (!Settings.IsLoggedIn)
                    {
                        // LoginPage receives these under "messages" together with navigate_back
                        // BookingDetailPage: the single non-national branch and the doctor,
                        // matching the two messages the logged-in path sends.
                        Dictionary<string, object> messages = [];
                        messages.Add("SelectBranch", doctor.Branches.First(x => x != (int)Branches.national));
                        messages.Add("BookAppointment", doctor);

                        Device.BeginInvokeOnMainThread(() => IsBusy = false);
                        navigationService.NavigateTo(typeof(LoginPage), HistoryBehavior.ClearHistory);
                        WeakReferenceMessenger.Default.Send(new NavigationArgs(
                     new Dictionary<string, object>
                     {
                                { "navigate_back", typeof(BookingDetailPage) },
                                { "messages", messages }
                     }));
                        // Stops here so the logged-in booking below is not also started.
                        return;
                    }

                    Device.BeginInvokeOnMainThread(() => IsBusy = false);
                    // The navigation is awaited before the branch is sent and then the doctor, the
                    // same order the picker handler uses.
                    await Shell.Current.GoToAsync(PageNames.bookingdetail.ToString());
                    WeakReferenceMessenger.Default.Send(new SelectBranch(doctor.Branches.First(x => x != (int)Branches.national)));
                    WeakReferenceMessenger.Default.Send(new BookAppointment(doctor));
                }
                else if (doctor.Branches.Where(x => x != (int)Branches.national).Count() > 1)
                {
                    var view = new BranchesView();

                    // Pops every open modal one at a time, so the branch picker becomes the only
                    // modal page.
                    if (Shell.Current.Navigation.ModalStack.Any())
                    {
                        while (Shell.Current.Navigation.ModalStack.Any())
                        {
                            await Shell.Current.Navigation.PopModalAsync();
                        }
                    }

                    await Shell.Current.Navigation.PushModalAsync(view);

                    // The handler is registered each time, for this doctor, in place of one left
                    // by a picker closed without a choice. It unregisters itself after the first
                    // selection, so one picker result triggers one booking.
                    WeakReferenceMessenger.Default.Unregister<SelectBranchDialog>(this);
                    // The handler captures this doctor, so the result of the picker opened here
                    // books only this doctor.
                    WeakReferenceMessenger.Default.Register<SelectBranchDialog>(this, async (type, result)
                        =>
                    {
                         // Same logged-out handoff as the single-branch case, except that the
                         // branch comes from the picker result. The handler is removed before
                         // returning.
                         if (!Settings.IsLoggedIn)
                        {
                            Dictionary<string, object> messages = [];
                            messages.Add("SelectBranch", result.Value);
                            messages.Add("BookAppointment", doctor);

                            Device.BeginInvokeOnMainThread(() => IsBusy = false);
                            navigationService.NavigateTo(typeof(LoginPage), HistoryBehavior.ClearHistory);
                            WeakReferenceMessenger.Default.Send(new NavigationArgs(
                         new Dictionary<string, object>
                         {
                                            { "navigate_back", typeof(BookingDetailPage) },
                                            { "messages", messages }
                         }));
                            WeakReferenceMessenger.Default.Unregister<SelectBranchDialog>(this);
                            return;
                        }

                        Device.BeginInvokeOnMainThread(() => IsBusy = false);
                        // Awaited, so the booking page exists for the SelectBranch and
                        // BookAppointment sends.
                        await navigationService.GoToAsync(PageNames.bookingdetail.ToString());
                        WeakReferenceMessenger.Default.Send(new SelectBranch(result.Value));
                        WeakReferenceMessenger.Default.Send(new BookAppointment(doctor));
                        WeakReferenceMessenger.Default.Unregister<SelectBranchDialog>(this);
                     });
                }
            }
        }

        catch
        {
            // Any failure, including a null doctor, is swallowed without a toast; only the busy
            // flag is reset.
            Device.BeginInvokeOnMainThread(() => IsBusy = false);

        }
        finally
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }

    });

    public ObservableCollection<SpecialtyModel> Specialties { get => specialties; set => SetProperty(ref specialties, value); }

    /// <summary>
    /// If ReadSpecialties returns anything other than a List&lt;SpecialtyModel&gt;, nothing is set.
    /// Otherwise the list is stored and a scroll showing items 0 to 3 is simulated: 6 specialties
    /// give Next shown (3 &lt; 5) and Previous hidden, while 4 give Next hidden.
    /// </summary>
    private async void fillData()
    {
        try
        {
            IEnumerable<BaseModel> response = await specialtyService.ReadSpecialties(null);
            if (response is List<SpecialtyModel> specialtyList && specialtyList is not null)
            {
                Specialties = new ObservableCollection<SpecialtyModel>(specialtyList);
                ScrolledCommand.Execute(new ItemsViewScrolledEventArgs() { FirstVisibleItemIndex = 0, LastVisibleItemIndex = 3 });

                // On first load the field is normally null, so the first specialty is chosen. An
                // empty list makes specialties[0] throw, and the catch below shows that
                // exception's message.
                SelectedSpecialtyCommand?.Execute(selectedSpecialty ?? specialties[0]);
            }
        }
        catch (HttpNotFoundException)
        {
            IsBusy = false;
            Toast.Instance.Show<ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 });
        }
        catch (Exception ex)
        {
            IsBusy = false;
            Toast.Instance.Show<ToastPage>(new { Message = ex.Message, Duration = 20500 });
        }
        finally
        {
            IsBusy = false;
        }
    }

    public bool ShowNextButton
    {
        get => showNextButton;
        set => SetProperty(ref showNextButton, value);
    }
    public bool ShowPreviousButton
    {
        get => showPreviousButton;
        set => SetProperty(ref showPreviousButton, value);
    }

    public bool ShowSearchEntry
    {
        get => showSearchEntry;
        set => SetProperty(ref showSearchEntry, value);
    }

    public ItemsViewScrolledEventArgs ScrolledData
    {
        get => scrolledData;
        // Runs only when the value changes. Previous is shown unless the first visible index is 0,
        // and Next while the last visible index is before Specialties' final index. Specialties
        // must already be set; a null list throws here, and ScrolledCommand's catch absorbs it.
        set => SetProperty(ref scrolledData, value, onChanged: () =>
        {
            ShowPreviousButton = value.FirstVisibleItemIndex != 0;

            ShowNextButton = value.LastVisibleItemIndex < Specialties.Count - 1;
        });
    }

    /// <summary>
    /// Arguments other than ItemsViewScrolledEventArgs are ignored, and any exception from the
    /// ScrolledData setter is swallowed.
    /// </summary>
    public ICommand ScrolledCommand => new Command(args =>
    {
        try
        {
            if (args is ItemsViewScrolledEventArgs data)
            {
                ScrolledData = data;
            }
        }
        catch (Exception)
        {
        }
    });
}
