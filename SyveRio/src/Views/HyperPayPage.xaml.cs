/*
 * Code-behind for a MAUI page; its constructor only builds the XAML-declared layout.
 */
using Microsoft.Maui.Controls.Xaml;
using SyveRio.ViewModels;

namespace SyveRio.Views
{
    public partial class HyperPayPage : BasePage
    {

        public HyperPayPage()
        {
            InitializeComponent();

        }
    }
}
