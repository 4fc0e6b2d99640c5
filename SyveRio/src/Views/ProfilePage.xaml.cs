/*
 * Code-behind for a page whose constructor builds its XAML-declared layout on creation.
 */
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class ProfilePage : BasePage
{
    public ProfilePage()
	{
		InitializeComponent();
    }

    private void CustomEntry_Unfocused(object sender, FocusEventArgs e)
    {
        
    }
}
