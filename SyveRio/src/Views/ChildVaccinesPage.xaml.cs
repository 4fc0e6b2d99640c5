/*
 * Page code-behind, derived from BasePage, whose constructor only loads the layout declared in its
 * XAML.
 */
namespace SyveRio.Views
{
    public partial class ChildVaccinesPage : BasePage
    {
        public ChildVaccinesPage()
        {
            InitializeComponent();
        }
	}
}
