namespace SyveRio.Views;

public partial class DoctorDetailPage : BasePage
{
	/// <summary>
	/// The binding context is created by the XAML, so this constructor takes no view model.
	/// </summary>
	public DoctorDetailPage()
	{
		InitializeComponent();
	}
}
