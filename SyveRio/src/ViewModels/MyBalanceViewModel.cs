/*
 * Shows each family member's balance and starts a top-up for the member chosen. OnAppearingCommand
 * loads the members' details. AddBalanceCommand asks the server for a transaction with the amount
 * typed on that member, then opens the payment page for Settings.PaymentSource and sends it the
 * amount owed, the transaction id and the member. Failures appear as toasts: the first validation
 * error, or a general message in Arabic or English.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using AiForms.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Services.FamilyService;
using SyveRio.Services.PaymentService;
using SyveRio.Shared;
using SyveRio.Shared.Enums;
using SyveRio.Views;
using SyveRio.Views.Dialogs;

namespace SyveRio.ViewModels;

/// <summary>
/// Shows each family member's balance and tops it up with the amount typed for that member,
/// through the payment page that Settings.PaymentSource names.
/// </summary>
public class MyBalanceViewModel : BaseViewModel
{
    IFamilyService familyService = DependencyService.Get<IFamilyService>();
    /// <summary>
    /// Created directly, not taken from DependencyService like the family service.
    /// </summary>
    PaymentAPIService paymentService = new();

    private ObservableCollection<PatientDetailsModel> patientDetails;
    public ObservableCollection<PatientDetailsModel> PatientDetails
    {
        get => patientDetails;
        set => SetProperty(ref patientDetails, value);
    }

    public ICommand OnAppearingCommand => new Command(async () =>
    {
        try
        {
            var details = await familyService.ReadPatientDetails();
            // A result that is not a PatientDetailsModel sequence leaves the current list
            // unchanged.
            if (details is IEnumerable<PatientDetailsModel> list)
            {
                PatientDetails = new ObservableCollection<PatientDetailsModel>(list);
            }
        }
        catch (Exception)
        {
            Toast.Instance.Show<ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 });
        }
    });

    public ICommand InvoicesCommand => new Command(async () =>
    {
        await Shell.Current.GoToAsync(nameof(PageNames.invoices));
    });

    public ICommand AddBalanceCommand => new Command<PatientDetailsModel>(async patient =>
    {
        try
        {
            // An empty amount is sent as 0, and the server's validation error, if any, is shown
            // below.
            var result = await paymentService.AddBalance(new AddBalanceModel
            {
                PatientId = patient.PatientId,
                Amount = patient.Amount ?? 0,
                Notes = Resources.Display.MyBalance,
                PaymentSource = Settings.PaymentSource
            });
            // The top-up is paid through the same pages as a check-in: the page is created
            // before the CheckoutPayment message is sent, so it receives it.
            var payment = new PaymentModel { Fees = result.Fees, TransacationId = result.TransactionId, PaymentType = PaymentType.Regular, Group = "Balance", Id = patient.PatientId };
            // Source 1 opens PaymentPage and source 2 opens HyperPayPage; for any other value the
            // transaction is created but no page opens.
            if (Settings.PaymentSource == 1)
            {
                // GoTo records the page in NavigationService's history, so ClearHistory or GoBack
                // can remove it later.
                navigationService.GoTo(new PaymentPage());
                WeakReferenceMessenger.Default.Send(new CheckoutPayment(payment));
            }
            else if (Settings.PaymentSource == 2)
            {
                navigationService.GoTo(new HyperPayPage());
                WeakReferenceMessenger.Default.Send(new CheckoutPayment(payment));
            }
        }
        catch (HttpValidationException ex)
        {
            // Shows the first validation error the server returned.
            Toast.Instance.Show<ToastPage>(new { Message = ex.Errors[0].Error, Duration = 2500 });
        }
        catch (Exception)
        {
            Toast.Instance.Show<ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 });
        }
    });
}
