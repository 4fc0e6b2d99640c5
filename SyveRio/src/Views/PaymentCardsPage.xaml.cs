/*
 * Code-behind for a page that only loads its XAML-declared layout.
 */
using SyveRio.Behaviors;
using SyveRio.Resources;
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class PaymentCardsPage : BasePage
{
	public PaymentCardsPage()
	{		
		InitializeComponent();
	}
}
