/*
 * Confirms a booking for a chosen doctor slot and, when rescheduling, cancels the old appointment
 * first. The constructor registers for one AppointmentConfirm message, whose handler loads the
 * visit reasons for the doctor's specialty and then fills the slot, time-left text and branch
 * fields. SelectPatientCommand picks the patient. ConfirmAppointmentCommand either asks for
 * confirmation, cancels appointmentId and then calls BookAppointment, or calls BookAppointment
 * directly. After a successful booking a second dialog offers a calendar reminder, and then the
 * app restarts at a new AppShell. The confirm command needs the message to have arrived first,
 * since booking reads selectedSlot, SelectedPatient and Doctor.
 */
using AiForms.Dialogs;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services.AppointmentDetaliService;
using SyveRio.Services.BookingDetailService;
using SyveRio.Shared;
using DoctorModel = SyveRio.Models.DoctorModel;
using SyveRio.Views;
using SyveRio.Views.Contents;
using SyveRio.Views.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Application = Microsoft.Maui.Controls.Application;
using Color = Microsoft.Maui.Graphics.Color;
using Command = Microsoft.Maui.Controls.Command;
using Device = Microsoft.Maui.Controls.Device;
using ErrorModel = SyveRio.Shared.ErrorModel;

namespace SyveRio.ViewModels
{
    internal class AppointmentConfirmViewModel : AppointmentBaseViewModel
    {

        public Type NavigateBack { get => navigateBack; set => SetProperty(ref navigateBack, value); }
        public Color BackgroundColor
        {
            get => backgroundColor;
            set => SetProperty(ref backgroundColor, value);
        }
        /// <summary>
        /// Sent to the server as NeedHelp, 1 when checked and 0 otherwise; the setter raises a
        /// notification only when the value really changes.
        /// </summary>
        public bool IsChecked
        {
            get => isChecked;

            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    OnPropertyChanged(nameof(IsChecked));
                }
            }
        }
        public DoctorModel Doctor { get => doctor; set => SetProperty(ref doctor, value); }
        public ScheduleSlotItem SelectedSlot { get => selectedSlot; set => SetProperty(ref selectedSlot, value); }
        public DateTime SlotDateTime { get => slotDateTime; set => SetProperty(ref slotDateTime, value); }
        public string RemainingTime { get => remainingTime; set => SetProperty(ref remainingTime, value); }
        public string BranchTitle { get => branchTitle; set => SetProperty(ref branchTitle, value); }
        public string BranchAddress { get => branchAddress; set => SetProperty(ref branchAddress, value); }
        public string SelectedPatientName { get => selectedPatientName; set => SetProperty(ref selectedPatientName, value); }
        public List<PatientDisplayModel> Family { get => family; set => SetProperty(ref family, value); }
        /// <summary>
        /// Plain auto-property with no change notification; when it is null, BookAppointment sends
        /// a fixed fallback reason id instead.
        /// </summary>
        public ReadModel SelectedAppointmentReason { get; set; }

        /// <summary>
        /// Replaced wholesale by the message handler when the reasons service returns a list, so
        /// bindings see one notification per load rather than per item.
        /// </summary>
        public ObservableCollection< ReadModel> AppointmentReason
        {
            get => appointmentReason; set
            {
                appointmentReason = value;
                OnPropertyChanged(nameof(AppointmentReason));
            }
        }

        /// <summary>
        /// Set only by SelectPatient and raises no notification; BookAppointment silently does
        /// nothing while it is null.
        /// </summary>
        public PatientDisplayModel SelectedPatient { get; set; }
        /// <summary>
        /// Each read of the property builds a new Command around SelectPatient.
        /// </summary>
        public ICommand SelectPatientCommand => new Command((args) => SelectPatient(args));

        private Type navigateBack;
        private bool isChecked;
        /// <summary>
        /// Default tile colour; SelectPatient resets every unselected family member to this same
        /// value.
        /// </summary>
        private Color backgroundColor = Color.FromHex("#006C39");
        /// <summary>
        /// Both services are resolved from DependencyService once, when the view model is
        /// constructed.
        /// </summary>
        private readonly IBookingDetailService bookingDetailService = DependencyService.Get<IBookingDetailService>();
        private IAppointmentDetaliService appointmentDetaliService = DependencyService.Get<IAppointmentDetaliService>();
        DoctorModel doctor;
        ScheduleSlotItem selectedSlot;
        DateTime slotDateTime;
        string remainingTime;
        string branchTitle;
        string branchAddress;
        string selectedPatientName;
        /// <summary>
        /// Comes from the message and only decides the booking Type; the branch shown and booked
        /// comes from the slot's own BranchId.
        /// </summary>
        int branchId;
        bool fmailySelected;
        BranchModel branch;
        /// <summary>
        /// iscancel and appointmentId together mark a reschedule; the confirm command takes the
        /// cancel path only when iscancel is true and appointmentId is non-zero.
        /// </summary>
        bool iscancel;
        int appointmentId;
        bool enableReminders;
        bool confirmValue;
        List<PatientDisplayModel> family;
        ObservableCollection< ReadModel> appointmentReason;
        public AppointmentConfirmViewModel()
        {
            try
            {
                Title = Resources.Display.AppointmentConfirm;
                // The family list is copied from settings once, here, so later changes to the
                // settings list do not show up in this view model.
                Family = Helpers.Settings.FamilyList.Select(x => new PatientDisplayModel(x)).ToList();
                // The handler removes its own registration after the first message, so only the
                // first AppointmentConfirm reaching this instance is ever applied.
                WeakReferenceMessenger.Default.Register<AppointmentConfirm>(this, async (r, data) =>
                {
                    // Reasons are loaded before the slot data is applied. If the service returns
                    // null or fails, the earlier list stays and the picker can still be shown.
                    try
                    {
                        var result = await bookingDetailService.ReadReasonAsync(data.Value.Doctor.SpecialtyId);
                        if(result is  not null)
                        {
                            AppointmentReason = new ObservableCollection<ReadModel>(result);

                        }
                    }
                    catch
                    {
                    }
                    handleAppointmentMessage(data.Value);
                    WeakReferenceMessenger.Default.Unregister<AppointmentConfirm>(this);
                });

            }
            catch
            {

            }

        }

        /// <summary>
        /// A non-PatientDisplayModel argument leaves the previous SelectedPatient in place, so the
        /// call just reapplies the highlight. The chosen entry is marked selected and recoloured;
        /// with more than one member, the others are deselected and reset to the default colour. If
        /// no family entry has the selected Id, FirstOrDefault yields null, the exception lands in
        /// the empty catch and the name is not updated.
        /// </summary>
        void SelectPatient(object args)
        {
            try
            {
                if (args is PatientDisplayModel model)
                {
                    SelectedPatient = model;
                }
                // The setter only stores the backing field; the FmailySelected getter ignores it
                // and reports whether a slot has been received.
                FmailySelected = false;
                if (SelectedPatient != null)
                {
                    family.FirstOrDefault(x => x.Id == SelectedPatient.Id).IsSelected = true;
                    if (family.Count() > 1)
                    {
                        family.Where(x => x.Id != SelectedPatient.Id).ForEach(x => x.IsSelected = false);
                        family.Where(x => x.Id != SelectedPatient.Id).ForEach(x => x.BackGroundColor = Color.FromHex("#006C39"));
                    }
                    SelectedPatientName = SelectedPatient.FullName;
                    FmailySelected = true;
                    if (FmailySelected)
                    {
                        SelectedPatient.BackGroundColor = Color.FromHex("#FF8304");
                    }
                    OnPropertyChanged("fmailySelected");
                }
            }
            catch
            {


            }
        }
        /// <summary>
        /// Each read of the property builds a new Command. In the reschedule case, the dialog and
        /// its listener must be set up before anything is cancelled; otherwise the command goes
        /// straight to BookAppointment.
        /// </summary>
        public ICommand ConfirmAppointmentCommand => new Command(async () =>
        {
            try
            {
                if (iscancel == true && appointmentId != 0)
                {
                    Dictionary<string, string> datatonfirm = new Dictionary<string, string>();
                        datatonfirm.Clear();
                        datatonfirm.Add("Title", "");
                        datatonfirm.Add("CancelText", Resources.Display.No);
                        datatonfirm.Add("Message", Resources.Display.AreyousuretochangeYourappointment);
                        ConfirmDialogView confirmView = new ConfirmDialogView();

                        // Every open modal is closed first so that the confirm dialog ends up as
                        // the only page on the modal stack.
                        if (Shell.Current.Navigation.ModalStack.Count > 0)
                        {
                            while (Shell.Current.Navigation.ModalStack.Count > 0)
                            {
                                await Shell.Current.Navigation.PopModalAsync();
                            }
                        }
                        // The push runs on the main thread, and the dialog parameters are sent
                        // only after the push has finished, so the dialog page is already on
                        // screen when its title, cancel text and message arrive.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Shell.Current.Navigation.PushModalAsync(confirmView);
                            WeakReferenceMessenger.Default.Send(new DialogParameters(datatonfirm));

                        });
                        // The listener is registered only here, after a confirm press, and removed
                        // after any answer.
                        WeakReferenceMessenger.Default.Register<ConfirmDialog>(this, async (r, m) =>
                        {
                            // Any result other than OK only removes the listener, so the old
                            // appointment stays and nothing is booked.
                            if (m.Value.Equals(PopupMessageDialogResult.OK))
                            {
                                try
                                {
                                    // الغاء موعد 
                                    Device.BeginInvokeOnMainThread(() =>
                                        {
                                            IsBusy = true;
                                        });

                                    // The returned value is not checked; BookAppointment runs
                                    // whenever CancelAppointment returns without throwing.
                                    var result = await appointmentDetaliService.CancelAppointment(appointmentId);
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        IsBusy = false;
                                    });

                                    // The booking goes ahead only once the old appointment is
                                    // cancelled; a failed cancel books nothing.
                                    // استمرار الى الحجز الجديد
                                    BookAppointment();
                                }
                                catch (HttpValidationException ex)
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        IsBusy = false;
                                    });
                                    // Only the first validation error is shown, as a 1.5-second
                                    // toast.
                                    AiForms.Dialogs.Toast.Instance.Show<ToastPage>(new { Message = ex.Errors[0].Error, Duration = 1500 });
                                }
                                catch
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        IsBusy = false;
                                    });
                                }
                                finally
                                {
                                    // Unregistering in finally lets the next confirm press
                                    // register again; WeakReferenceMessenger throws if the same
                                    // recipient registers twice for one message type.
                                    WeakReferenceMessenger.Default.Unregister<ConfirmDialog>(this);
                                }
                            }
                            else
                            {
                                WeakReferenceMessenger.Default.Unregister<ConfirmDialog>(this);
                            }
                        });

                    }
                    else
                    {
                    BookAppointment();
                }
            }
            catch (Exception ex)
            {

            }
        });

      
        /// <summary>
        /// Copies the message into the bound properties. The slot moment is Date plus Time minutes:
        /// a Date at midnight with Time 570 gives 09:30 that day. Any exception, such as a null
        /// SelectedSlot, is swallowed, and the fields set up to that point stay as they are.
        /// </summary>
        void handleAppointmentMessage(AppointmentConfirmModel model)
        {
            try
            {
                Doctor = model.Doctor;
                SelectedSlot = model.SelectedSlot;
                branchId = model.BranchId;
                // iscancel becomes true only when IsCancel compares equal to true, so any other
                // value means a fresh booking.
                iscancel = model.IsCancel == true;
                appointmentId = model.AppointmentId;
                SlotDateTime = model.SelectedSlot.Date.AddMinutes(model.SelectedSlot.Time);
                var timespan = SlotDateTime.Subtract(DateTime.Now);
                // Only the largest whole unit is kept, truncated: 1 day and 5 hours shows "1" plus
                // the Days text, and 50 minutes shows "50" plus the Minutes text. A slot less than
                // a minute away, or already past, leaves RemainingTime unchanged.
                if (timespan.TotalDays >= 1)
                    RemainingTime = ((int)timespan.TotalDays).ToString() + " " + Display.Days;
                else if (timespan.TotalHours >= 1)
                    RemainingTime = ((int)timespan.TotalHours).ToString() + " " + Display.Hours;
                else if (timespan.TotalMinutes >= 1)
                    RemainingTime = ((int)timespan.TotalMinutes).ToString() + " " + Display.Minutes;
                // The branch is built from the slot's BranchId through the selectedSlot field that
                // SelectedSlot has just set, not from model.BranchId; the same branch object is
                // later put into the calendar reminder and used by SearchLocation.
                branch = new BranchModel(selectedSlot.BranchId);
                {
                    BranchTitle = branch.Title;
                    BranchAddress = branch.Address;
                }
            }
            catch
            {


            }
        }

        /// <summary>
        /// Opens ValidatePage and then re-sends the doctor, slot and branch id without IsCancel or
        /// AppointmentId, so a page that receives it treats the booking as new. This instance has
        /// already unregistered, so it does not handle the message itself.
        /// </summary>
        public ICommand AddFamilyCommand => new Command(async () =>
        {
            try
            {

                await Shell.Current.Navigation.PushAsync(new ValidatePage());
                WeakReferenceMessenger.Default.Send(new AppointmentConfirm(
                 new AppointmentConfirmModel
                 {
                     Doctor = Doctor,
                     SelectedSlot = SelectedSlot,
                     BranchId = branchId
                 }
             ));
            }
            catch
            {


            }
        });

     

        /// <summary>
        /// async void, so callers cannot await it or see its failures; every exception is handled
        /// inside. It needs SelectedPatient, selectedSlot and Doctor to be set before it is called.
        /// </summary>
        async void BookAppointment()
        {
            try
            {
                if (SelectedPatient == null)
                {
                    return;
                }
                //تحضير واجهة الرسالة 

                MessageDialogView messageDialogView = new MessageDialogView();
                // Holds the dialog parameters for the reminder prompt; on a validation error it
                // instead receives the error message.
                Dictionary<string, string> data = new Dictionary<string, string>();
                try
                {
                    Device.BeginInvokeOnMainThread(() =>
                   {
                      IsBusy = true;
                  });
                    // Type is 2 for the national branch and 1 for any other branch. Reason falls
                    // back to the fixed id when no reason was picked, and NeedHelp mirrors
                    // IsChecked.
                    var response = await bookingDetailService.AddAppointmentAsync(new AddAppointmentModel
                    {
                        BranchId = selectedSlot.BranchId,
                        ScheduleId = selectedSlot.Id,
                        Schedule = selectedSlot.Date,
                        Slot = selectedSlot.Time,
                        Duration = selectedSlot.Duration,
                        PatientId = SelectedPatient.Id,
                        language = Settings.Language,
                        Type = branchId == (int)Branches.national ? 2 : 1,
                        Reason = SelectedAppointmentReason?.Id ?? 4553 ,
                        NeedHelp = IsChecked == true ? (byte)1 : (byte)0
                    });

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                    // Only an AppointmentStatusModel response leads on to the reminder prompt; any
                    // other response just clears the busy flag and leaves the page as it is.
                    if (response is AppointmentStatusModel)
                    {
                        data.Clear();
                        data.Add("Title", "");
                        data.Add("CancelText", Resources.Display.No);
                        data.Add("Message", Resources.Display.AppointmentReminderMessage);

                        

                        // As in the confirm command, every modal is popped so that the reminder
                        // dialog is the only one open.
                        if (Shell.Current.Navigation.ModalStack.Count > 0)
                        {
                            while (Shell.Current.Navigation.ModalStack.Count > 0)
                            {
                                await Shell.Current.Navigation.PopModalAsync();
                            }
                        }
                        var confirmView = new ConfirmDialogView();
                        Device.BeginInvokeOnMainThread(async() =>
                        {
                            await Shell.Current.Navigation.PushModalAsync(confirmView);
                            WeakReferenceMessenger.Default.Send(new DialogParameters(data));

                        });
                        // OK adds a calendar reminder and then finishes the booking; CANCEL
                        // finishes without a reminder. Finishing means a 2.5-second success toast
                        // and a new AppShell as MainPage, which drops the whole navigation stack,
                        // including this page. Any other result only removes the listener.
                        WeakReferenceMessenger.Default.Register<ConfirmDialog>(this, async (r, m) =>
                        {
                            if (m.Value.Equals(PopupMessageDialogResult.OK))
                            {
                                try
                                {
                                    // A failure while adding the reminder is swallowed, and the
                                    // finally block still shows the success toast and restarts the
                                    // shell, because the booking itself has already been made.
                                    IsBusy = true;
                                    //حجز تذكير في التقويم
                                    
                                    CalendarEventReminderCommand.Execute(new AppointmentModel
                                    {
                                        Time = selectedSlot.Date.AddMinutes(selectedSlot.Time),
                                        Patient = SelectedPatient.FullName,
                                        Doctor = Doctor.Name,
                                        Branch = branch,
                                        Location = Doctor.SpecialtyLocation?.Location,
                                        Map = Doctor.SpecialtyLocation?.Map
                                    });
                                    IsBusy = false;
                                    
                                }
                                catch (Exception ex)
                                {


                                }
                                finally
                                {
                                    // استمرار الى صفحة نجاح الحجز

                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        IsBusy = false;
                                    });
                                    AiForms.Dialogs.Toast.Instance.Show<ToastPage>(new
                                    {
                                        Message = Display.SuccessfullyBook,
                                        Duration = 2500
                                    });
                                    Application.Current.MainPage = new AppShell();
                                }
                            }
                            if (m.Value.Equals(PopupMessageDialogResult.CANCEL))
                            {
                                // استمرار الى صفحة نجاح الحجز

                                AiForms.Dialogs.Toast.Instance.Show<ToastPage>(new
                                {
                                    Message = Display.SuccessfullyBook,
                                    Duration = 2500
                                });
                                Application.Current.MainPage = new AppShell();
                            }
                            // Runs for every dialog result so that a later booking on this
                            // instance can register again without the messenger throwing.
                            WeakReferenceMessenger.Default.Unregister<ConfirmDialog>(this);

                        });
                    }
                }
                catch (HttpValidationException ex)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                    // Only the first server error is shown; data is still empty on this path, so
                    // the count check always passes once the message is added.
                    var responseError = ex.Errors[0];
                    data.Add("Message", responseError.Error);
                    if (data.Count > 0)
                    {
                        AiForms.Dialogs.Toast.Instance.Show<ToastPage>(new
                        {
                            Message = responseError.Error,
                            Duration = 1500
                        });

                    }
                }
                catch (Exception ex)
                {
                    // Any other failure only clears the busy flag; no message is shown and the
                    // page stays open for another try.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                    
                }

            }
            catch
            {

            }
        }
        /// <summary>
        /// The getter returns true once a slot has been received, whatever was last assigned; the
        /// setter still stores the field and raises a notification through SetProperty.
        /// </summary>
        public bool FmailySelected { get => selectedSlot != null ? true : false; set => SetProperty(ref fmailySelected, value); }

        /// <summary>
        /// Item1 and Item2 of the branch location are read as latitude and longitude. The Google
        /// Maps URL scheme is used when the device can open it; otherwise MAUI's Map.OpenAsync
        /// opens the platform's default map. Before the message has set branch, the null access is
        /// caught and nothing opens.
        /// </summary>
        public ICommand SearchLocation => new Command(async () =>
        {
            try
            {
                double latitud = branch.Location.Item1;
                double longitud = branch.Location.Item2;
                string placeName = branch.Title;

                bool googleMapsAppInstalled = await Launcher.CanOpenAsync("comgooglemaps://");

                if (googleMapsAppInstalled)
                {
                    // فتح تطبيق Google Maps
                   await Launcher.OpenAsync($"comgooglemaps://?q={latitud},{longitud}({placeName})");
                }
                else
                {
                    // فتح الموقع في Apple Maps أو في المتصفح
                   await Microsoft.Maui.ApplicationModel.Map.OpenAsync(latitud, longitud, new MapLaunchOptions { Name = placeName });
                }
               

            }
            catch
            {

            }
        });

    }
}
