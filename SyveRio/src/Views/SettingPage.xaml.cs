/*
 * Builds the page from its markup, then stores this instance in settings.
 */
using SyveRio.Resources;
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class SettingPage : BasePage
{
    #region [ CTOR ]
    public SettingPage()
    {
        InitializeComponent();
        // Set after InitializeComponent, so the stored page already has its markup-defined
        // elements created.
        settings = this;
    }
    #endregion
}
