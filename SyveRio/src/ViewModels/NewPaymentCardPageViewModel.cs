using SyveRio.Helpers;

namespace SyveRio.ViewModels;

/// <summary>
/// Hesabe's pages (Settings.PaymentSource 1): PaymentPage pays and NewPaymentCardPage registers a
/// card, each for the CheckoutPayment message it receives, as HyperPayPageViewModel does on
/// HyperPay's pages.
/// </summary>
public class NewPaymentCardPageViewModel : HyperPayPageViewModel
{
    protected override string Gateway => $"{Settings.HyperPayURL}/Hesabe";
}
