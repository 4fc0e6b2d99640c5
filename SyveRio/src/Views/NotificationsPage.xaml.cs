/*
 * Code-behind for a BasePage subclass that loads its XAML layout and adds no behavior of its own.
 */
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class NotificationsPage : BasePage
{
    public NotificationsPage()
    {
        InitializeComponent();
    }
    protected override void OnAppearing()
    {
        // Only BasePage's appearing logic runs.
        base.OnAppearing();
    }


}
