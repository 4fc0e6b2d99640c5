namespace SyveRio.Views;

/// <summary>
/// Represents the booking detail page.
/// </summary>
public partial class BookingDetailPage : BasePage
{
    public BookingDetailPage()
    {
        InitializeComponent();
    }
}
