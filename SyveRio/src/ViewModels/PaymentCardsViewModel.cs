/*
 * Keeps the user's registered payment cards for display, and drives adding and removing them.
 * Cards are fetched from PaymentAPIService twice: once in the constructor and again by
 * OnAppearingCommand through loadCards. Each fetch replaces PaymentCards with a new collection,
 * and ShowEmptyView and Message drive the empty state. NewCardCommand goes through GOTOPayment to
 * GoToHyperPage, which saves a one-unit transaction and then sends its id in a CheckoutPayment
 * message. CancelCommand asks for confirmation through a modal dialog answered by a ConfirmDialog
 * message, then cancels the card on the service and reloads the list.
 */
using AiForms.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services.PaymentService;
using SyveRio.Shared;
using SyveRio.Views;
using SyveRio.Views.Contents;
using SyveRio.Views.Dialogs;
using SyveRio.Views.Payment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace SyveRio.ViewModels
{
    public class PaymentCardsViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only by the constructor when it finds no cards, and never cleared by later reloads.
        /// </summary>
        string message;
        bool showEmptyView = false;
        /// <summary>
        /// One service instance is shared by the constructor load, loadCards, the cancellation
        /// handler and GoToHyperPage.
        /// </summary>
        PaymentAPIService paymentService = new();
        public PaymentCardsViewModel()
        {
            try
            {
                // The fetch runs on the thread pool, so the constructor returns before any cards
                // arrive, and PaymentCards is assigned from that background thread.
                Task.Run(async () =>
                {
                    var r = await paymentService.GetCards();
                    // A result that is not a sequence of UserCards leaves PaymentCards unchanged
                    // (null on this first load), which the check below then counts as empty.
                    if (r is IEnumerable<UserCards> c)
                    {
                        PaymentCards = new System.Collections.ObjectModel.ObservableCollection<UserCards>(c);
                    }
                    // The empty view is only switched on here; OnAppearingCommand sets it again
                    // after each reload.
                    if (paymentCards == null || paymentCards.Count.Equals(0))
                    {
                        ShowEmptyView = true;
                        Message = Settings.IsArabic ? "لا توجد أي بطاقة مسجلة حاليًا. لإضافة بطاقة، يُرجى اختيار بطاقة جديدة" : "There is no card currently registered. Please select a card to add a new one.";
                    }
                }
                );
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reloads the cards each time the page appears, as after a card registration.
        /// </summary>
        public ICommand OnAppearingCommand => new Command(async () =>
        {
            // loadCards returns true only when at least one card is present. The negation
            // therefore shows the empty view for no cards, a failed fetch, or a result that is not
            // a card list.
            ShowEmptyView = !await loadCards();
        });
        /// <summary>
        /// Each read of the property returns a new Command instance.
        /// </summary>
        public ICommand NewCardCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // GOTOPayment is async void and is not awaited, so this catch sees only
                        // exceptions thrown before its first await; later failures are handled
                        // inside it.
                        GOTOPayment();
                    }
                    catch { }
                });
            }
        }

        /// <summary>
        /// Settings.PaymentSource 1 registers the card on Hesabe's card form (NewPaymentCardPage);
        /// any other value on the HyperPay page. With clear set, the form replaces the navigation
        /// history instead of being pushed on top.
        /// </summary>
        private async void GOTOPayment(bool clear = false)
        {
            try
            {
                // GoToHyperPage is awaited, so its failures reach the catches below.
                if (Settings.PaymentSource == 1)
                {
                    if (clear)
                    {
                        navigationService.NavigateTo(typeof(NewPaymentCardPage), HistoryBehavior.ClearHistory);
                    }
                    else
                    {
                        navigationService.GoTo(new NewPaymentCardPage());
                    }
                    // With open false, GoToHyperPage pushes no page of its own but still saves the
                    // transaction and sends CheckoutPayment while the card form is on screen.
                    await GoToHyperPage(false);
                }
                else
                {
                    await GoToHyperPage();
                }
            }
            catch (HttpNotFoundException ex)
            {
                // Both catches show the same 20.5 second error toast. The HttpRequestException
                // thrown by GoToHyperPage when the transaction is not saved lands in the general
                // catch.
                Toast.Instance.Show<ToastPage>(new
                {
                    Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                    Duration = 20500
                });
            }
            catch (Exception ex)
            {
                Toast.Instance.Show<ToastPage>(new
                {
                    Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                    Duration = 20500
                });
            }
        }
        /// <summary>
        /// Returns whether the list holds any card after the fetch, and returns false on any
        /// exception, leaving PaymentCards as it was. Example: the service returns an empty
        /// sequence, PaymentCards becomes an empty collection, and the method returns false.
        /// </summary>
        async Task<bool> loadCards()
        {
            try
            {
                var r = await paymentService.GetCards();
                if (r is IEnumerable<UserCards> c)
                {
                    PaymentCards = new System.Collections.ObjectModel.ObservableCollection<UserCards>(c);
                }
                // Reads the backing field, which holds the collection just assigned or, if the
                // result was not a card list, the earlier one.
                return paymentCards != null && paymentCards.Count != 0;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// The command parameter identifies the card; its ToString() value is what CancelUserCard
        /// receives.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new Command<object>(async (args) =>
                {
                    try
                    {
                        // These values reach the dialog as DialogParameters, sent only after the
                        // dialog has been pushed.
                        Dictionary<string, string> datas = new()
                        {
                            { "Title", "" },
                            { "CancelText", Resources.Display.No },
                            { "Message", Resources.Display.ConfirmPaymentCancelation },
                        };
                        var confirmView = new ConfirmDialogView();
                        // Every open modal is popped first, so the confirmation dialog ends up as
                        // the only page on the modal stack.
                        if (Shell.Current.Navigation.ModalStack.Count > 0)
                        {
                            while (Shell.Current.Navigation.ModalStack.Count > 0)
                            {
                                await Shell.Current.Navigation.PopModalAsync();
                            }
                        }
                        // The push and the parameter send are queued to the main thread. The
                        // command goes on to register the handler without waiting for the dialog
                        // to appear.
                        Device.BeginInvokeOnMainThread(async () =>
                       {
                           await Shell.Current.Navigation.PushModalAsync(confirmView);
                           WeakReferenceMessenger.Default.Send(new DialogParameters(datas));
                       });
                        // A handler is registered for ConfirmDialog on every execution of this
                        // command, in place of one left by a dialog closed unanswered; it removes
                        // itself once the dialog is answered.
                        WeakReferenceMessenger.Default.Unregister<Messages.ConfirmDialog>(this);
                        WeakReferenceMessenger.Default.Register<Messages.ConfirmDialog>(this, async (r, m) =>
                        {
                            WeakReferenceMessenger.Default.Unregister<Messages.ConfirmDialog>(this);
                            // Any answer other than OK only removes the handler, leaving the card
                            // and the list untouched.
                            if (m.Value == PopupMessageDialogResult.OK)
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    IsBusy = true;
                                });

                                // The list is reloaded and the success toast shown only if the
                                // service reports success; a failed call shows the error toast.
                                try
                                {
                                    // A false result from the service shows no toast and keeps the
                                    // list. Because loadCards' return value is ignored here,
                                    // ShowEmptyView keeps its value even if the reload finds no
                                    // cards.
                                    if (await paymentService.CancelUserCard(args.ToString()))
                                    {
                                        await loadCards();
                                        MainThread.BeginInvokeOnMainThread(() =>
                                        {
                                            Toast.Instance.Show<ToastPage>(new
                                            {
                                                Message = String.Format(Display.SuccessfullyDeleteCard),
                                                Duration = 1500
                                            });
                                        });
                                    }
                                }
                                catch (Exception)
                                {
                                    Toast.Instance.Show<ToastPage>(new
                                    {
                                        Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                                        Duration = 20500
                                    });
                                }

                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    IsBusy = false;
                                });
                            }
                        });
                        return;
                    }
                    catch (HttpNotFoundException ex)
                    {
                        Toast.Instance.Show<ToastPage>(new
                        {
                            Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                            Duration = 20500
                        });
                    }
                    catch (Exception ex)
                    {
                        Toast.Instance.Show<ToastPage>(new
                        {
                            Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                            Duration = 20500
                        });
                    }
                    finally
                    {
                        // This finally runs as soon as the handler is registered, before the user
                        // answers. The handler therefore sets and clears IsBusy itself around the
                        // service call.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });
                    }
                });
            }
        }
        public string Message
        {
            get { return message; }
            set { SetProperty(ref message, value); }
        }
        public bool ShowEmptyView
        {
            get { return showEmptyView; }
            set { SetProperty(ref showEmptyView, value); }
        }
        ObservableCollection<UserCards> paymentCards;
        public ObservableCollection<UserCards> PaymentCards
        {
            get
            {
                return paymentCards;
            }
            set { SetProperty(ref paymentCards, value); }
        }

        /// <summary>
        /// Registers a card by recording a transaction with an amount of 1 and the "Registration"
        /// type for the main family member, then opening the payment page (unless the open card
        /// form takes it). Nothing happens if no member has IsMain set.
        /// </summary>
        private async Task GoToHyperPage(bool open = true)
        {
            // The first member with IsMain is used, so if several are marked, the order of
            // FamilyList decides which one.
            var patient = Settings.FamilyList.FirstOrDefault(x => x.IsMain);
            if (patient != null)
            {
                // The same id is stored with the transaction and carried to the payment page in
                // CheckoutPayment, linking the two.
                var transactionid = Guid.NewGuid();
                // The email is formed from PatientId on a fixed domain, the branch is always
                // jeddah, DeviceType is the platform name, and TransactionType is Verification.
                var savepayment = await paymentService.AddTransaction(new HyperPayTransaction()
                {
                    Amount = 1,
                    Application = "SELLEZO",
                    BranchId = (int)Branches.jeddah,
                    DeviceType = Microsoft.Maui.Devices.DeviceInfo.Platform.ToString(),
                    Email = patient.PatientId.ToString() + "@patients.example",
                    FirstName = patient.EnglishFirstName,
                    LastName = patient.EnglishLastName,
                    Id = transactionid,
                    PersonId = patient.Id.ToString(),
                    ResourceDescription = "Registration",
                    ResourceKey = "0",
                    TransactionType = (int)Shared.Enums.PaymentType.Verification,

                });
                // Nothing opens unless the transaction was saved; the caller shows the error.
                if (!savepayment)
                    throw new HttpRequestException();
                if (open)
                    navigationService.GoTo(new HyperPayPage());
                // Sent after the navigation request, or straight away when open is false. The
                // message carries the transaction id with Group "RegisterCard" and zero CheckIn
                // and Id.
                WeakReferenceMessenger.Default.Send(new CheckoutPayment(new PaymentModel
                {
                    CheckIn = 0,
                    TransacationId = transactionid.ToString(),
                    Id = 0,
                    Group = "RegisterCard"
                }));
            }

        }


    }
}
