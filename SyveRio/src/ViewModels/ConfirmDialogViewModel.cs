/*
 * Backs a modal confirmation dialog. The constructor subscribes once to DialogParameters through
 * the weak-reference messenger, copies any Title, Message, OkText or CancelText entries onto
 * bindable properties, and then unsubscribes. The parameters therefore have to be sent after this
 * view model exists. Both commands close every modal page on the current Shell and then broadcast
 * a ConfirmDialog message carrying Ok or No, which is how the page that opened the dialog learns
 * the answer.
 */
namespace SyveRio.ViewModels
{
    using CommunityToolkit.Mvvm.Messaging;
    using Microsoft.Maui.Controls;
    using SyveRio.Messages;
    using SyveRio.Shared;
    using System;
    using System.Windows.Input;
    using static Microsoft.Maui.ApplicationModel.Platform;

    /// <summary>
    /// Confirm Dialog View Model.
    /// </summary>
    public class ConfirmDialogViewModel : BaseViewModel
    {
        /// <summary>
        /// Dialog body text; it stays null until a parameter message with a Message entry arrives.
        /// </summary>
        private string? message;
        /// <summary>
        /// Exposed through BookAppointment; nothing in this class assigns it.
        /// </summary>
        private string? bookAppointment;
        /// <summary>
        /// Button captions start as the localized Ok and No resources and change only when the
        /// parameters carry OkText or CancelText.
        /// </summary>
        private string? okText = Resources.Display.Ok;
        private string? cancelText = Resources.Display.No;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmDialogViewModel"/> class.
        /// </summary>
        public ConfirmDialogViewModel()
        {
            try
            {
                // The messenger holds this recipient weakly, so the view model can still be
                // collected if no message ever arrives. Each key is checked separately, so a
                // message with only a Message entry leaves the title and captions as they were.
                WeakReferenceMessenger.Default.Register<DialogParameters>(this, (r, parameters) =>
                {
                    if (parameters.Value.ContainsKey("Title"))
                    {
                        this.Title = parameters.Value["Title"];
                    }

                    if (parameters.Value.ContainsKey("Message"))
                    {
                        this.Message = parameters.Value["Message"];
                    }

                    if (parameters.Value.ContainsKey("OkText"))
                    {
                        this.OkText = parameters.Value["OkText"];
                    }

                    if (parameters.Value.ContainsKey("CancelText"))
                    {
                        this.CancelText = parameters.Value["CancelText"];
                    }

                    // Unregistering inside the handler makes the subscription one-shot, so any
                    // later DialogParameters message is ignored.
                    WeakReferenceMessenger.Default.Unregister<DialogParameters>(this);
                });
            }
            catch
            {

            }
        }

        /// <summary>
        /// Gets or sets OkText.
        /// </summary>
        public string? OkText
        {
            get
            {
                return this.okText;
            }

            set
            {
                this.SetProperty(ref this.okText, value);
            }
        }

        /// <summary>
        /// Gets or sets CancelText.
        /// </summary>
        public string? CancelText
        {
            get
            {
                return this.cancelText;
            }

            set
            {
                this.SetProperty(ref this.cancelText, value);
            }
        }

        /// <summary>
        /// Display Message.
        /// </summary>
        public string? Message
        {
            get
            {
                return this.message;
            }

            set
            {
                this.SetProperty(ref this.message, value);
            }
        }

        /// <summary>
        /// Display BookAppointment.
        /// </summary>
        public string? BookAppointment
        {
            get
            {
                return this.bookAppointment;
            }

            set
            {
                this.SetProperty(ref this.bookAppointment, value);
            }
        }

        /// <summary>
        /// Gets OKCommand.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {

                        // The result is broadcast only after the modal pages are closed, so a
                        // receiver that navigates in response works from the page beneath the
                        // dialog.
                        if (Shell.Current.Navigation.ModalStack.Count > 0)
                        {
                            // Pops one modal page per pass until the stack is empty, so modals
                            // stacked above the dialog close too; with two on the stack it pops
                            // twice.
                            while (Shell.Current.Navigation.ModalStack.Count > 0)
                                await Shell.Current.Navigation.PopModalAsync();
                        }
                        ///Confirm
                        WeakReferenceMessenger.Default.Send(new ConfirmDialog(PopupMessageDialogResult.Ok));

                    }
                    catch (Exception)
                    {
                    }

                });
            }
        }

        /// <summary>
        /// Gets CommandCancel.
        /// </summary>
        public ICommand CommandCancel
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // This is the same closing sequence as OKCommand, but the broadcast result
                        // is No, so receivers treat this path as a refusal.
                        if (Shell.Current.Navigation.ModalStack.Count > 0)
                        {
                            while (Shell.Current.Navigation.ModalStack.Count > 0)
                                await Shell.Current.Navigation.PopModalAsync();
                        }
                        ///Cancel
                        WeakReferenceMessenger.Default.Send(new ConfirmDialog(PopupMessageDialogResult.No));
                    }
                    catch
                    {

                    }
                });
            }
        }
    }
}
