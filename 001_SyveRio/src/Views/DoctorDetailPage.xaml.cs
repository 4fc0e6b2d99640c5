namespace SyveRio.Views;

[Microsoft.Maui.Controls.Xaml.XamlFilePath("Views/DoctorDetailPage.xaml")]
public partial class DoctorDetailPage : BasePage
{
    /// <summary>
    /// Builds the view from Views/DoctorDetailPage.xaml via the generated InitializeComponent.
    /// </summary>
    public DoctorDetailPage()
	{
		InitializeComponent();
	}
}
