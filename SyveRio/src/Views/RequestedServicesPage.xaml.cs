/*
 * Code-behind for a content page whose layout comes from XAML.
 */
namespace SyveRio.Views;

public partial class RequestedServicesPage : ContentPage
{
	public RequestedServicesPage()
	{
		// Builds the XAML layout; named elements stay unset until this runs.
		InitializeComponent();
	}
}
