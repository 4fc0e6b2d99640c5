/*
 * Backs a confirmation dialog that can also offer booking an appointment with a doctor. The
 * constructor waits for one DialogParameters message. It copies whichever of the keys Title,
 * Message, OkText, CancelText, Parameter, Branch and Language are present into bindable
 * properties, then unregisters, so only the first message after creation is applied. Parameter is
 * taken as a doctor id and looked up through IDoctorService to decide whether the booking option
 * shows. Language chooses English or Arabic texts and the layout direction. Each command closes
 * every modal page, then either reports a ConfirmDialog result or navigates to booking and sends
 * the branch and doctor there.
 */
using AiForms.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services.DoctorService;
using SyveRio.Shared;
using DoctorModel = SyveRio.Models.DoctorModel;
using SyveRio.Views.Dialogs;
using System;
using System.Linq;
using System.Windows.Input;

namespace SyveRio.ViewModels
{
    public class ConfirmDialogAIViewModel : BaseViewModel
    {
        #region DataMembers

        private readonly IDoctorService doctorService = DependencyService.Get<IDoctorService>();
        /// <summary>
        /// These are the default button texts; the OkText and CancelText keys in the message
        /// override them.
        /// </summary>
        private string okText = Display.Ok;
        private string cancelText = Display.No;
        private string message;
        private string okAIText;
        private int parameter;
        private int branchId;
        private string language;
        private FlowDirection flowDirection;
        string buttonText;
        private bool showBookAppointemant;
        #endregion DataMembers

        #region Constructors

        public ConfirmDialogAIViewModel()
        {
            try
            {
                WeakReferenceMessenger.Default.Register<DialogParameters>(this, (r, parameters) =>
                {
                    if (parameters.Value.ContainsKey("Title"))
                    {
                        Title = parameters.Value["Title"];
                    }

                    if (parameters.Value.ContainsKey("Message"))
                    {
                        Message = parameters.Value["Message"];
                    }

                    if (parameters.Value.ContainsKey("OkText"))
                    {
                        OkText = parameters.Value["OkText"];
                    }
                    if (parameters.Value.ContainsKey("CancelText"))
                    {
                        CancelText = parameters.Value["CancelText"];
                    }
                    if (parameters.Value.ContainsKey("Parameter"))
                    {
                        // The value is parsed as a doctor id and checked at once. CheakDoctor is
                        // async void, so the handler does not wait for it, and
                        // ShowBookAppointemant may change after the rest of this handler has run.
                        Prameter = int.Parse(parameters.Value["Parameter"]);
                        this.CheakDoctor(Prameter);
                    }
                    if (parameters.Value.ContainsKey("Branch"))
                    {
                        BranchId = int.Parse(parameters.Value["Branch"]);
                    }
                    if (parameters.Value.ContainsKey("Language"))
                    {
                        Language = parameters.Value["Language"];
                        // Only an exact, case-sensitive "English" or "Arabic" is recognised. Any
                        // other value leaves ButtonText and OkAIText null and FlowDirection at its
                        // default.
                        if (Language.Equals("English"))
                        {
                            ButtonText = "Do you want to book an appointment with your Doctor?";
                            FlowDirection = FlowDirection.LeftToRight;
                            OkAIText = "Close";
                        }
                        else if (Language.Equals("Arabic"))
                        {
                            ButtonText = "هل ترغب بحجز موعد مع طبيبك؟";
                            OkAIText = "إغلاق";
                            FlowDirection = FlowDirection.RightToLeft;
                        }
                    }

                    // The handler removes itself, so a second DialogParameters message does not
                    // change an open dialog.
                    WeakReferenceMessenger.Default.Unregister<DialogParameters>(this);
                });
            }
            catch
            {
            }
        }
        #endregion Constructors
        /// <summary>
        /// Shows the booking option only when GetDoctor returns a doctor for the id; a null result
        /// hides it.
        /// </summary>
        async void CheakDoctor(int id)
        {
            var doctor = await this.doctorService.GetDoctor(id);
            if (doctor != null)
            {
                ShowBookAppointemant = true;
            }
            else
            {
                ShowBookAppointemant = false;
            }
        }
        #region Properties
        public FlowDirection FlowDirection
        {
            get { return this.flowDirection; }
            set { SetProperty(ref this.flowDirection, value); }
        }
        public string OkText
        {
            get { return this.okText; }
            set { SetProperty(ref this.okText, value); }
        }
        public string ButtonText
        {
            get { return this.buttonText; }
            set { SetProperty(ref this.buttonText, value); }
        }
        public string CancelText
        {
            get { return this.cancelText; }
            set { SetProperty(ref this.cancelText, value); }
        }
        public int Prameter
        {
            get { return this.parameter; }
            set { SetProperty(ref this.parameter, value); }
        }
        public string OkAIText
        {
            get { return this.okAIText; }
            set { SetProperty(ref this.okAIText, value); }
        }
        public string Language
        {
            get { return this.language; }
            set { SetProperty(ref this.language, value); }
        }
        public string Message
        {
            get { return this.message; }
            set { SetProperty(ref this.message, value); }
        }
        public bool ShowBookAppointemant
        {
            get { return this.showBookAppointemant; }
            set { SetProperty(ref this.showBookAppointemant, value); }
        }
        public int BranchId
        {
            get { return this.branchId; }
            set { SetProperty(ref this.branchId, value); }
        }

        /// <summary>
        /// Closes all modals, then sends PopupMessageDialogResult.Cancel. CommandCancel sends Ok,
        /// so listeners receive these two results in that pairing.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (Shell.Current.Navigation.ModalStack.Count > 0)
                        {
                            // Modals are popped one at a time until the stack is empty, so stacked
                            // dialogs all close before the message goes out.
                            while (Shell.Current.Navigation.ModalStack.Count > 0)
                            {
                                await Shell.Current.Navigation.PopModalAsync();
                            }
                        }
                        WeakReferenceMessenger.Default.Send(new ConfirmDialog(PopupMessageDialogResult.Cancel));
                    }
                    catch
                    {

                    }
                });
            }
        }
        public ICommand CommandCancel
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (Shell.Current.Navigation.ModalStack.Count > 0)
                        {
                            while (Shell.Current.Navigation.ModalStack.Count > 0)
                            {
                                await Shell.Current.Navigation.PopModalAsync();
                            }
                        }
                        WeakReferenceMessenger.Default.Send(new ConfirmDialog(PopupMessageDialogResult.Ok));
                    }
                    catch
                    {

                    }
                },
                () =>
                {
                    // The cancel command can always run.
                    return true;
                });
            }
        }
        public ICommand BookAppointmentCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // The doctor is looked up in Settings.DoctorList before the modals close.
                        // If no id matches, doctor is null, and that null is still sent in
                        // BookAppointment.
                        DoctorModel doctor = Settings.DoctorList.FirstOrDefault(t => t.Id == Prameter);
                        if (Shell.Current.Navigation.ModalStack.Count > 0)
                        {
                            while (Shell.Current.Navigation.ModalStack.Count > 0)
                            {
                                await Shell.Current.Navigation.PopModalAsync();
                            }
                        }
                        // The SelectBranch and BookAppointment messages are sent, in that order,
                        // only after GoToAsync returns. Any exception, including one from a null
                        // DoctorList, is swallowed with no message to the user.
                        await this.navigationService.GoToAsync($"{PageNames.bookingdetail}");
                        WeakReferenceMessenger.Default.Send(new SelectBranch(BranchId));
                        WeakReferenceMessenger.Default.Send(new BookAppointment(doctor));
                    }
                    catch (Exception)
                    {
                    }
                });
            }
        }
        #endregion Properties
    }
}
