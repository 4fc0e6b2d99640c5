namespace SyveRio.Views;

/// <summary>
/// Shown when the pharmacy search finds no medicine.
/// </summary>
public partial class NoMedicineItemTemplate : ContentView
{
    public NoMedicineItemTemplate()
    {
        InitializeComponent();
    }
}
