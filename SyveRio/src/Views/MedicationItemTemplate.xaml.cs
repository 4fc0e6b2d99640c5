using SyveRio.Helpers;
using SyveRio.Shared;

namespace SyveRio.Views;

/// <summary>
/// A branch's pharmacy for the medicine: the branch, where in it, and whether the medicine is there.
/// </summary>
public partial class MedicationItemTemplate : ContentView
{
    public MedicationItemTemplate()
    {
        InitializeComponent();
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        if (BindingContext is PharmacyModel pharmacy)
        {
            branchLabel.Text = new BranchModel(pharmacy.BranchId).Title;
            locationLabel.Text = Settings.IsArabic ? pharmacy.LocationArabicDescription : pharmacy.LocationEnglishDescription;
        }
    }
}
