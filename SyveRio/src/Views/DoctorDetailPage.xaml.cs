/*
 * Code-behind for a page whose constructor only loads its XAML-defined interface.
 */
namespace SyveRio.Views;

public partial class DoctorDetailPage : BasePage
{
    public DoctorDetailPage()
	{
		// Named controls from the markup stay null until this runs.
		InitializeComponent();
	}
}
