namespace SyveRio.Views;

/// <summary>
/// The header of a medicine's group in the pharmacy search: the medicine's name.
/// </summary>
public partial class PharmacyMedicinGroupHeaderTemplate : ContentView
{
    public PharmacyMedicinGroupHeaderTemplate()
    {
        InitializeComponent();
    }
}
