/*
 * Loads its compiled XAML layout, then sets the text direction once, when constructed, from a
 * language setting.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace SyveRio.Views.Templates;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class UserReplyTextTemplate : ContentView
{
	public UserReplyTextTemplate()
	{
		InitializeComponent();
		// IsArabic true gives left-to-right, false right-to-left; views already built keep their
		// direction.
		this.FlowDirection = Helpers.Settings.IsArabic ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;

    }
}
