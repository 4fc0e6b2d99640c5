using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Services.AppointmentDetaliService;
using SyveRio.Services.GeneralSettingsService;
using SyveRio.Services.PaymentService;
using SyveRio.Services.RequestedServices;
using System.Threading.Tasks;
using System.Windows.Input;
using SyveRio.Shared;
using SyveRio.Views.Dialogs;

namespace SyveRio.ViewModels
{
    /// <summary>
    /// Shows the card payment or card registration page for a checkout received as a
    /// CheckoutPayment message.
    /// </summary>
    public class HyperPayPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the value of HyperPayUrl.
        /// </summary>
        private string navigationUrl;
        private PaymentModel payment;
        /// <summary>
        /// Gets/sets the value of HyperPayUrl.
        /// </summary>
        public string NavigationUrl
        {
            get => navigationUrl;
            set => SetProperty(ref navigationUrl, value);
        }
        public PaymentModel Payment
        {
            get => payment;
            set => SetProperty(ref payment, value);
        }

        /// <summary>
        /// Instance of payment service.
        /// </summary>
        private PaymentAPIService paymentService = new PaymentAPIService();

        /// <summary>
        /// Instance of AppointmentDetails service.
        /// </summary>
        private IAppointmentDetaliService appointmentDetaliService = DependencyService.Get<IAppointmentDetaliService>();

        /// <summary>
        /// Instance of API to request/cancel a medical service.
        /// </summary>
        private RequestedServicesAPI requestedServices = new RequestedServicesAPI();

        /// <summary>
        /// Where the gateway's pages are: HyperPay's here, Hesabe's in NewPaymentCardPageViewModel.
        /// </summary>
        protected virtual string Gateway => $"{Settings.HyperPayURL}/Home";

        /// <summary>
        /// Sets/ call HyperPayURL url for visa payment method.
        /// </summary>
        public HyperPayPageViewModel()
        {
            try
            {
                // Busy stays on until the checkout message arrives and the URL is built.
                Device.BeginInvokeOnMainThread(() => { IsBusy = true; });
                // Registration must happen in the constructor so the message sent after the page
                // is created is received.
                WeakReferenceMessenger.Default.Register<object, CheckoutPayment>(this, (r, model) =>
                {
                    Payment = model.Value;
                    // Group "RegisterCard" opens the card registration page; any other group opens
                    // the payment page, which also allows saving the card.
                    if (model.Value.Group == "RegisterCard")
                    {
                        NavigationUrl = $"{Gateway}/Register?id={model.Value.TransacationId}&lang={Settings.Language}";
                    }
                    else
                    {
                        NavigationUrl = $"{Gateway}/pay?id={model.Value.TransacationId}&lang={Settings.Language}&allowRegistration=true";
                    }
                    // Unregisters after the first message, so later checkout messages do not
                    // change this page's URL.
                    WeakReferenceMessenger.Default.Unregister<CheckoutPayment>(this);
                    Device.BeginInvokeOnMainThread(() => { IsBusy = false; });
                });
                _ = Task.Run(async () =>
                {
                    // Settings are requested in the background and the result is not awaited here.
                    _ = new GeneralSettingsAPIService().GetGenralSettings();
                });
            }
            catch
            {

            }
           
        }

        /// <summary>
        /// Command raised while the payment page navigates.
        /// </summary>
        public ICommand NavigatingCommand => new Command(async (e) =>
        {
            try
            {
                // The gateway ends on its result page; the app reads the transaction's result from
                // the server instead of loading that page, then goes back to where it started.
                if (e is WebNavigatingEventArgs args && Payment != null && args.Url.StartsWith($"{Gateway}/Result", StringComparison.OrdinalIgnoreCase))
                {
                    args.Cancel = true;
                    var result = await paymentService.ReadTransactionStatus(Payment.TransacationId);
                    var paid = result != null && result.Status == "Paid";
                    navigationService.GoBack();
                    AiForms.Dialogs.Toast.Instance.Show<ToastPage>(new
                    {
                        Message = paid ? (Settings.IsArabic ? "تمت عملية الدفع بنجاح" : "The payment was completed successfully.") : Settings.IsArabic ? "لم تكتمل عملية الدفع" : "The payment was not completed.",
                        Duration = 20500
                    });
                }
            }
            catch
            {

            }
        });

        /// <summary>
        /// Command to open the flyout menu.
        /// </summary>
        public ICommand BackButtonCommand => new Command(() =>
        {
            try
            {
                // The back button opens the flyout menu instead of navigating back.
                Shell.Current.FlyoutIsPresented = true;
            }
            catch
            {

            }
        });
    }
}
