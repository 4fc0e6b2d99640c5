namespace SyveRio.Views;

public partial class BookingPage : BasePage
{
    public BookingPage()
    {
        // Builds the elements declared in the XAML markup; must run first.
        InitializeComponent();
    }

    /// <summary>
    /// Only defers to the base page; adds no teardown of its own.
    /// </summary>
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
    }
}
