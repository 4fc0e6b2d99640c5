/*
 * Page code-behind deriving from BasePage; construction only loads its XAML-defined layout.
 */
namespace SyveRio.Views;

using SyveRio.Resources;
using SyveRio.ViewModels;

public partial class LoginByMobileAndId : BasePage
{
    public LoginByMobileAndId()
    {
        InitializeComponent();
    }
}
