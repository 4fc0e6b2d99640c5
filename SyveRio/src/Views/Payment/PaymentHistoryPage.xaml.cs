/*
 * Page code-behind whose constructor only builds the UI declared in its XAML markup.
 */
namespace SyveRio.Views.Payment;

public partial class PaymentHistoryPage : BasePage
{
	public PaymentHistoryPage()
	{
		InitializeComponent();
	}
}
