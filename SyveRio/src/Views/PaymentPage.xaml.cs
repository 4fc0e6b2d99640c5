namespace SyveRio.Views;

public partial class PaymentPage : BasePage
{
	/// <summary>
	/// Code-behind for the XAML page declared with x:Class SyveRio.Views.PaymentPage.
	/// </summary>
	public PaymentPage()
	{
		// Must run first; it builds the page declared in the XAML.
		InitializeComponent();
	}

}
