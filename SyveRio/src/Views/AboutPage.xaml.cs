/*
 * Constructs the about page by loading its XAML-defined layout.
 */
using SyveRio.ViewModels;

namespace SyveRio.Views
{
    public partial class AboutPage
    {

        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
