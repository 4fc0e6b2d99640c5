/*
 * Builds the welcome chat page and gives each instance its own new view model.
 */
using SyveRio.Behaviors;
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class WelcomeChat : BasePage
{
	public WelcomeChat()
	{
		InitializeComponent();
        BindingContext = new WelcomeChatViewModel();
    }
}
