namespace SyveRio.Views;

using SyveRio.Behaviors;
using SyveRio.ViewModels;
using Microsoft.Maui.Controls;

/// <summary>
/// New Shell page for home page with custom design.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NewShellPage : BasePage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="NewShellPage"/> class.
    /// </summary>
    public NewShellPage()
    {
        // Builds the XAML tree, which also creates the AppShellViewModel binding context that
        // every card's command binds through.
        this.InitializeComponent();
    }
}
