namespace SyveRio.Views.Contents;

public partial class FamilyPopUp : BasePage
{
    /// <summary>
    /// Constructor is the only place the XAML layout gets built.
    /// The XAML sets the binding context to a new ConfirmDialogFamilyViewModel, so the picker,
    /// close icon, error label and Next button bind there; no state is passed through this
    /// constructor.
    /// </summary>
    public FamilyPopUp()
    {
        // Must run before any named XAML element is accessed.
        InitializeComponent();
    }
}
