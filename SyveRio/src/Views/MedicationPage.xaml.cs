/*
 * Code-behind page inheriting BasePage; its constructor just loads the page's XAML markup.
 */
namespace SyveRio.Views
{
    public partial class MedicationPage : BasePage
    {
        public MedicationPage()
        {
            InitializeComponent();
        }
    }
}
