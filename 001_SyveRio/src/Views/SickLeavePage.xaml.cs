namespace SyveRio.Views;

public partial class SickLeavePage : BasePage
{
	public SickLeavePage()
	{
		// Also creates the XAML-declared view model, replacing any earlier BindingContext.
		InitializeComponent();
	}
}
