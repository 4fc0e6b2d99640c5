/*
 * Page code-behind deriving from BasePage; its constructor only loads the XAML-declared
 * components.
 */
using SyveRio.Helpers;
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class ChangeUserNamePage : BasePage
{
	public ChangeUserNamePage()
	{
		InitializeComponent();
    }
}
