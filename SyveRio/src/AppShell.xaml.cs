using SyveRio.Controls;
using SyveRio.ViewModels;

namespace SyveRio;

/// <summary>
/// The main shell: the four bottom tabs and the side menu. A new instance is built whenever the
/// sign-in state changes, so the menu and header always reflect Settings at that moment.
/// </summary>
public partial class AppShell : CustomShell
{
	public AppShell()
	{
		InitializeComponent();
		// The side-menu entries come after the tabs: MenuItems would replace the tabs as well,
		// so the view model's items are added one by one.
		if (ViewModel.Items != null)
		{
			foreach (var item in ViewModel.Items)
			{
				Items.Add(item);
			}
		}
	}
}
