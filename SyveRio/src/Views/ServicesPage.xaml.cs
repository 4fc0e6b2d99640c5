/*
 * Page derived from BasePage; its constructor builds the layout declared in the matching XAML.
 */
namespace SyveRio.Views
{
    public partial class ServicesPage : BasePage
    {
        public ServicesPage()
        {
            InitializeComponent();
        }
    }
}
