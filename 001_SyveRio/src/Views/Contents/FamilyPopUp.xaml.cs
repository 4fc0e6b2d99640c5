namespace SyveRio.Views.Contents;

public partial class FamilyPopUp : BasePage
{
    /// <summary>
    /// Constructor is the only place the XAML layout gets built.
    /// </summary>
    public FamilyPopUp()
    {
        // Must run before any named XAML element is accessed.
        InitializeComponent();
    }
}
