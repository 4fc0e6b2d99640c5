/*
 * Code-behind for a BasePage-derived page; its constructor only builds the XAML-declared
 * interface.
 */
using System.Web;
using SyveRio.ViewModels;
using SyveRio.Helpers;
using static SyveRio.Resources.Display;
using SyveRio.Resources;
using SyveRio.Behaviors;


namespace SyveRio.Views.Contents;

public partial class BranchesView : BasePage
{

    public BranchesView()
    {
        // Must run before any code touches elements named in the XAML.
        InitializeComponent();
    }

}
