/*
 * Builds a XAML-defined page whose layout is loaded by InitializeComponent on construction.
 */
namespace SyveRio.Views
{
    public partial class ChangePasswordPage : BasePage
    {
        public ChangePasswordPage()
        {
            InitializeComponent();
        }
    }
}
