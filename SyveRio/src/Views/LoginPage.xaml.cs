/*
 * Code-behind for a MAUI login page whose constructor only builds its XAML-declared layout.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using SyveRio.Resources;
using SyveRio.Controls;
using SyveRio.ViewModels;

namespace SyveRio.Views
{
    public partial class LoginPage : BasePage
    {
        public LoginPage()
        {
            // Creates the controls declared in the page's XAML; omitting it leaves the page empty.
            InitializeComponent();
        }

    }
}
