namespace SyveRio.Views;

public partial class MyBalancePage : BasePage
{
    public MyBalancePage()
    {
        // Builds the XAML, which creates MyBalanceViewModel as the binding context.
        InitializeComponent();
    }
}
