namespace SyveRio.Views.Payment;

public partial class NewPaymentCardPage : BasePage
{
	/// <summary>
	/// The card form of the Hesabe gateway (Settings.PaymentSource 1); its view model comes from
	/// the XAML.
	/// </summary>
	public NewPaymentCardPage()
	{
		InitializeComponent();
	}
}
