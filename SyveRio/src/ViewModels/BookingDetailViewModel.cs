/*
 * Drives the booking screen for one doctor. The branch, the appointment to replace and the doctor
 * arrive as messenger messages. The schedule for a date range is loaded from the booking service,
 * and the user picks one time slot and submits it. LoadData is the hub: the appearing handler, the
 * paging commands and FromDate changes (through RefreshData) all call it, and the shared isLoading
 * flag decides whether a FromDate change reloads and whether a "no slots on that date" toast
 * appears. Errors collected during a load, and one specialty, end in navigation to a confirm
 * dialog or a contact page.
 */
namespace SyveRio.ViewModels;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AiForms.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using Messages;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Models;
using Resources;
using Services.BookingDetailService;
using Services.DialogService;
using Services.DoctorService;
using Shared;
using DoctorModel = Models.DoctorModel;
using Views;
using Views.Contents;
using Views.Dialogs;

#region DataRequest BookingDetailViewModel

/// <summary>
/// State is filled in stages by separate messages, and LoadData returns early until both branchId
/// and doctor are set, so the order in which SelectBranch and BookAppointment arrive decides when
/// the first schedule appears.
/// </summary>
public class BookingDetailViewModel : BaseViewModel
{
    #region Services

    private Type navigateBack;
    private DoctorModel doctor;
    private PatientDisplayModel selectedPatient;
    private ScheduleSlotItem selectedSlot;
    private DateTime toDate;
    private DateTime minimumDate;
    private bool isVisible;
    private bool iscancel;
    private ObservableCollection<ScheduleDayItem> scheduleDayItems;
    private const int days = 5;
    private int branchId;
    private int appointmentId;
    private bool slotSelected;
    private bool hasInformation;
    private bool _isDoctorInfoVisible;
    public List<Tuple<DateTime, DateTime>> NavigationDates;

    public Type NavigateBack { get => navigateBack; set => SetProperty(ref navigateBack, value); }

    /// <summary>
    /// A FromDate change lands here through the property's onChanged callback. While isLoading is
    /// true the method returns without loading, which is what lets LoadData and the paging commands
    /// assign FromDate themselves. Once isLoading is false, a new date queues LoadData on the main
    /// thread.
    /// </summary>
    private void RefreshData(DateTime start)
    {
        try
        {
            FromDate = start;

            if (isLoading == true)
            {
                return;
            }

            Device.BeginInvokeOnMainThread(async () =>
            {
                await LoadData(fromDate);
            });
        }
        catch (Exception ex)
        {

        }
    }





    private DateTime fromDate = DateTime.Now;

    public bool IsDoctorInfoVisible
    {
        get => _isDoctorInfoVisible;
        set => SetProperty(ref _isDoctorInfoVisible, value);
    }

    public bool IsTimeSelectionVisible
    {
        get => _isTimeSelectionVisible;
        set => SetProperty(ref _isTimeSelectionVisible, value);
    }

    public string SelectedOption
    {
        get => _selectedOption;
        set => SetProperty(ref _selectedOption, value);
    }

    /// <summary>
    /// A new Command is built on every read of the property. "SelectTime" and "DoctorInfo" each
    /// show their own panel; any other argument hides both.
    /// </summary>
    public Command<string> ToggleOptionCommand => new Command<string>((selectedOption) =>
    {
        SelectedOption = selectedOption;

        IsTimeSelectionVisible = selectedOption == "SelectTime";
        IsDoctorInfoVisible = selectedOption == "DoctorInfo";
    });




    /// <summary>
    /// The three services are resolved through DependencyService once, when the instance is
    /// constructed.
    /// </summary>
    private readonly IBookingDetailService bookingDetailService = DependencyService.Get<IBookingDetailService>();

    private readonly IDialogService dialogService = DependencyService.Get<IDialogService>();

    private readonly IDoctorService doctorService = DependencyService.Get<IDoctorService>();

    /// <summary>
    /// Starts true, so the first LoadData shows no "date has no slots" toast and its FromDate
    /// assignment does not start a reload; LoadData clears it in its finally block.
    /// </summary>
    private bool isLoading = true;

    private bool _isTimeSelectionVisible = true;

    /// <summary>
    /// The default matches _isTimeSelectionVisible being true, so the time panel is shown before
    /// any toggle.
    /// </summary>
    private string _selectedOption = "SelectTime";

    /// <summary>
    /// Both handlers are one-shot: each unregisters after its first message. The branch id is
    /// written to the field on the main thread, not through BranchId, so no property change is
    /// raised for it. A nonzero appointment id later makes SubmitCommand mark the booking as a
    /// cancel.
    /// </summary>
    public BookingDetailViewModel()
    {
        try
        {
            WeakReferenceMessenger.Default.Register<SelectBranch>(this, (r, m) =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    branchId = m.Value;
                    WeakReferenceMessenger.Default.Unregister<SelectBranch>(this);
                });
            });

            WeakReferenceMessenger.Default.Register<CancelAppointment>(this, (type, appointmentInput) =>
            {
                appointmentId = appointmentInput.Value;
                WeakReferenceMessenger.Default.Unregister<CancelAppointment>(this);
            });
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// Flips one entry's expanded state, then raises PropertyChanged under the name "AboutDoctor".
    /// </summary>
    private void ToggleText(AboutDoctor item)
    {
        if (item == null)
            return;

        item.IsExpanded = !item.IsExpanded;
        OnPropertyChanged(nameof(AboutDoctor));
    }

    /// <summary>
    /// Each run registers a one-shot BookAppointment handler. WeakReferenceMessenger throws when
    /// the same recipient registers twice for one message type, so a second run before a message
    /// arrives ends in the outer catch.
    /// </summary>
    public ICommand OnAppearingCommand => new Command(() =>
    {
        try
        {
            WeakReferenceMessenger.Default.Register<BookAppointment>(this, async (r, m) =>
            {
                try
                {
                    var doc = m.Value;
                    if (doc != null)
                    {
                        // A null payload keeps whatever doctor was set before.
                        Doctor = doc;
                    }
                    await LoadData(DateTime.Today);
                        #region data get about doctor
                        // The about-doctor text is fetched only when it is not cached on the model
                        // and the doctor has a real id; an empty or null reply leaves the model's
                        // list null.
                        if (Doctor.AboutDoctor == null && Doctor.Id != 0)
                    {
                        var aboutDoctor = await doctorService.AboutDoctor(Doctor.Id);
                        if (aboutDoctor == null || aboutDoctor.Count() == 0)
                        {
                            HasInformation = false;
                        }
                        else
                        {
                            HasInformation = true;
                            Doctor.AboutDoctor = aboutDoctor.ToList<AboutDoctor>();
                        }

                    }
                    #endregion

                    #region
                    // Recomputes HasInformation from the model itself, so a doctor whose
                    // about-doctor list was cached earlier still shows it.
                    if (Doctor.AboutDoctor == null || Doctor.AboutDoctor.Count() == 0)
                    {
                        HasInformation = false;
                    }
                    else
                    {
                        HasInformation = true;
                    }
                    #endregion

                    #region DateTime
                    try
                    {
                        MinimumDate = DateTime.Today;
                    }
                    catch (Exception e)
                    {
                    }
                    #endregion
                    WeakReferenceMessenger.Default.Unregister<BookAppointment>(this);
                }
                catch { }
            });
        }
        catch { }
    });



    public PatientDisplayModel Patient { get => selectedPatient; set => SetProperty(ref selectedPatient, value); }

    public DateTime MinimumDate { get => minimumDate; set => SetProperty(ref minimumDate, value); }

    public DateTime FromDate { get => fromDate; set => SetProperty(ref fromDate, value, onChanged: () => RefreshData(value)); }

    public DateTime ToDate { get => toDate; set => SetProperty(ref toDate, value); }

    public bool IsVisible { get => isVisible; set => SetProperty(ref isVisible, value); }

    public bool HasInformation { get => hasInformation; set => SetProperty(ref hasInformation, value); }

    public ObservableCollection<ScheduleDayItem> ScheduleDays { get => scheduleDayItems; set => SetProperty(ref scheduleDayItems, value); }

    public DoctorModel Doctor { get => doctor; set => SetProperty(ref doctor, value); }

    public int BranchId { get => branchId; set => SetProperty(ref branchId, value); }

    /// <summary>
    /// The getter ignores slotSelected and derives the value from selectedSlot, so callers must
    /// raise the change notification themselves, as ItemSelectedCommand does.
    /// </summary>
    public bool SlotSelected { get => selectedSlot != null; set => SetProperty(ref slotSelected, value); }

    /// <summary>
    /// Loads schedules starting at date and rebuilds ScheduleDays, moving FromDate and ToDate to
    /// the first and last returned days. Any captured error, or specialty 20, sends the user away
    /// from this page in the finally block.
    /// </summary>
    public async Task LoadData(DateTime date)
    {
        var errorResults = new Dictionary<string, string>();
        try
        {
            #region request data
            IsBusy = true;
            // The finally block still runs after this return; with doctor null, its SpecialtyId
            // read throws and the inner catch only resets IsBusy.
            if (branchId == 0 || doctor == null || date == DateTime.MinValue)
            {
                return;
            }

            var result = await bookingDetailService.ScheduleDetailsAsync(branchId, doctor.Id, date);
            if (result is IList<ScheduleModel> schedules)
            {
                // Slots are grouped by their Date value, and Key.Date strips any time part. For
                // example, slots at 10:00 and 09:00 on the same day become one ScheduleDayItem,
                // titled in the "ddd dd MMMM" pattern of Display.Culture, with 09:00 listed first.
                // Days are then sorted ascending.
                var res = schedules.GroupBy(t => t.Date)
                     .Select(t => new ScheduleDayItem
                     {
                         Date = t.Key.Date,
                         Title = string.Format(Display.Culture, "{0:ddd dd MMMM}", t.Key.Date),
                         ScheduleSlots = new ObservableCollection<ScheduleSlotItem>(t
                         .Select(m => new ScheduleSlotItem
                         {
                             Date = m.Date,
                             Time = m.Time,
                             FromTime = m.FromTime,
                             Id = m.Id,
                             Duration = m.Duration,
                             BranchId = m.BranchId
                         })
                         .OrderBy(x => x.Time))
                     })
                     .OrderBy(x => x.Date)
                     .ToList();

                var selectedDate = date;
                if (res.Count > 0)
                {
                    // The toast fires only for loads started while isLoading is false, such as a
                    // FromDate change. Asking for the 10th when the earliest returned day is the
                    // 12th names the 10th in the message, then moves FromDate to the 12th.
                    if (isLoading == false)
                    {
                        if (date != res.Min(t => t.Date))
                        {

                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                Toast.Instance.Show<ToastPage>(new
                                {
                                    Message = string.Format(Display.DateNoAvailableSlots, date.ToString("dd,dddd MMMM yyyy")),
                                    Duration = 2500
                                });

                            });
                        }
                    }

                    // The earliest returned day becomes FromDate, whose setter calls RefreshData;
                    // RefreshData only schedules another load while isLoading is still true, so
                    // isLoading is cleared on the line after ToDate. After an empty result or a
                    // failure the finally block clears it.
                    FromDate = res.Min(t => t.Date);
                    ToDate = res.Max(t => t.Date);
                    isLoading = false;
                }


                // ScheduleDays is replaced even when the service returns no days, which clears the
                // list.
                ScheduleDays = new ObservableCollection<ScheduleDayItem>(res.OrderBy(t => t.Date));
            }
            IsBusy = false;
            #endregion
        }
        catch (HttpValidationException ex)
        {
            // Only the first validation error is kept; an empty key is stored as "Message".
            var error = ex.Errors[0];
            errorResults.Add(error.Key == "" ? "Message" : error.Key, error.Error);
        }
        catch (HttpNotFoundException ex)
        {
            IsBusy = false;
            Toast.Instance.Show<ToastPage>(new
            {
                Message = Helpers.Settings.IsArabic ? 
                "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : 
                "Something went wrong, please try later so we will fix it as soon as possible.",
                Duration = 20500
            });
        }
        catch (Exception exp)
        {
            IsBusy = false;
            Toast.Instance.Show<ToastPage>(new { Message = exp.Message, Duration = 20500 });
        }
        finally
        {
            try
            {
                IsBusy = false;
                isLoading = false;

                // For this specialty the entry is added after every load, successful or not, so
                // the page always continues to the contact page.
                if (Doctor.SpecialtyId == 20) // information for oral and dental specialty
                {
                    errorResults.Add("RequestAppointment", "");
                }

                if (errorResults.Count > 0)
                {
                    var navigation = Shell.Current.Navigation;
                    WeakReferenceMessenger.Default.Unregister<BookAppointment>(this);
                    // Only one entry drives navigation: the one returned first by the dictionary's
                    // enumeration.
                    var key = errorResults.FirstOrDefault().Key;
                    if (key == "RequestAppointment")
                    {
                        // The top page is removed before ContactUsPage is pushed, so going back
                        // from the contact page skips it; both actions are queued on the main
                        // thread in that order.
                        if (navigation.NavigationStack.Count > 1)
                        {
                            var currentPage = navigation.NavigationStack[navigation.NavigationStack.Count - 1];

                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                navigation.RemovePage(currentPage);
                            });
                        }

                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            await navigation.PushAsync(new ContactUsPage());
                        });

                        #region
                        // The tuple carries a request sub-subject, a request type and the doctor's
                        // name. MakeAppointment is chosen only when the RequestAppointment key
                        // came from a validation error, since specialty 20 gets Treatment.
                        WeakReferenceMessenger.Default.Send(new NavigationArgs(new Tuple<int, int, string>(
                      Doctor.SpecialtyId == 20 ? (int)RequestSubSubjectEnum.Treatment : (int)RequestSubSubjectEnum.MakeAppointment,
                            (int)RequestTypeEnum.Suggestion, Doctor.Name)));
                        #endregion
                    }
                    else
                    {
                        #region

                        var messageView = new ConfirmDialogView();

                        // The dialog page is pushed only when one is not already on top, but the
                        // parameters are always sent.
                        if (navigation.NavigationStack.LastOrDefault()?.GetType() != typeof(ConfirmDialogView))
                        {
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                await Shell.Current.Navigation.PushAsync(messageView);
                            });
                        }

                        WeakReferenceMessenger.Default.Send(new DialogParameters(errorResults));

                        // One-shot listener for the dialog's answer: Ok navigates one level back
                        // with "..", and any result unregisters it.
                        WeakReferenceMessenger.Default.Register<ConfirmDialog>(this, (type, result) =>
                        {
                            if (result.Value == PopupMessageDialogResult.Ok)
                            {
                            MainThread.BeginInvokeOnMainThread(async () =>
                                {
                                    await Shell.Current.GoToAsync($"..");
                                });
                            }

                            WeakReferenceMessenger.Default.Unregister<ConfirmDialog>(this);
                        });
                        #endregion
                    }

                }
            }
            catch
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
            }
        }

        return;
    }

    /// <summary>
    /// Only a ScheduleSlotItem argument has an effect.
    /// </summary>
    public ICommand ItemSelectedCommand => new Command((input) =>
    {
        try
        {
            if (input is ScheduleSlotItem item)
            {
                SlotSelected = false;
                foreach (var d in ScheduleDays)
                {
                    foreach (var slot in d.ScheduleSlots)
                    {
                        slot.Selected = false;

                    }
                }

                // The loop above has just cleared every slot, so for a slot from ScheduleDays this
                // toggle always sets it, leaving one selected slot across all days.
                item.Selected = !item.Selected;
                selectedSlot = item;

                SlotSelected = selectedSlot != null;
                OnPropertyChanged(nameof(SlotSelected));
            }
        }
        catch (Exception exp)
        {

        }
    });

    /// <summary>
    /// Nothing happens without a selected slot. AppointmentConfirmPage is opened first, and the
    /// slot data then travels by message: straight to it when logged in, or wrapped in a
    /// NavigationModel after the login page replaces history, so login can return to the confirm
    /// page.
    /// </summary>
    public ICommand SubmitCommand => new Command(() =>
       {
           try
           {
               if (selectedSlot == null)
               {
                   return;
               }

               navigationService.GoTo(new AppointmentConfirmPage());
               // A nonzero appointment id, set by the CancelAppointment message, marks this
               // booking as a cancel.
               if (appointmentId != 0)
               {
                   iscancel = true;
               }

               if (Helpers.Settings.IsLoggedIn == false)
               {
                   var appointmentConfirm = new AppointmentConfirmModel()
                   {
                       Doctor = Doctor,
                       SelectedSlot = selectedSlot,
                       BranchId = branchId,
                       AppointmentId = appointmentId,
                       IsCancel = iscancel
                   };

                   var navigate = new NavigationModel
                   {
                       AppointmentConfirm = appointmentConfirm,
                       NavigateBack = typeof(AppointmentConfirmPage)
                   };
                   navigationService.NavigateTo(typeof(LoginPage), Helpers.HistoryBehavior.ClearHistory);
                   WeakReferenceMessenger.Default.Send(new Navigation(navigate));
               }
               else
               {
                   WeakReferenceMessenger.Default.Send(new AppointmentConfirm(new AppointmentConfirmModel()
                   {
                       Doctor = Doctor,
                       SelectedSlot = selectedSlot,
                       BranchId = branchId,
                       AppointmentId = appointmentId,
                       IsCancel = iscancel
                   }));
               }
           }
           catch (Exception exp)
           {

           }
       });

    /// <summary>
    /// This does not step back by a fixed span: when the shown start date is after today, the
    /// schedule is reloaded from today. isLoading is set so that load's FromDate update starts no
    /// second load and shows no toast.
    /// </summary>
    public ICommand PreviousCommand => new Command(async (value) =>
    {
        try
        {
            if (value is DateTime date)
            {
                if (date.Date > DateTime.Today)
                {
                    isLoading = true;
                    await LoadData(DateTime.Today);
                }
            }
        }
        catch (Exception exp)
        {

        }
    });
    /// <summary>
    /// Loads from the day after the given date, for example the last shown day. isLoading is raised
    /// first for the same reason as in PreviousCommand.
    /// </summary>
    public ICommand NextCommand => new Command(async (value) =>
    {
        try
        {
            if (value is DateTime date)
            {
                isLoading = true;
                await LoadData(date.AddDays(1));
            }
        }
        catch
        {
        }
    });

    #endregion Services
}
#endregion
