namespace SyveRio.Views;

public partial class ChangePasswordPage : BasePage
{
    /// <summary>
    /// Binding context, validation and submit are declared in the XAML; this class only loads it.
    /// </summary>
    public ChangePasswordPage()
    {
        // Required before any element or its view model exists.
        InitializeComponent();
    }
}
