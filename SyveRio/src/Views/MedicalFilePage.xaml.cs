/*
 * Code-behind for a XAML page compiled at build time; construction only builds its markup.
 */
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.ViewModels;

namespace SyveRio.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]

public partial class MedicalFilePage : BasePage
{
    public MedicalFilePage()
    {
        InitializeComponent();
    }
}
