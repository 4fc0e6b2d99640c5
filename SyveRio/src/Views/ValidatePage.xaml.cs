/*
 * XAML-compiled page that builds its layout when constructed and drops its messenger subscriptions
 * whenever it leaves the screen.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Services;
using SyveRio.ViewModels;

namespace SyveRio.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ValidatePage : BasePage
{
    #region Constructor

    public ValidatePage()
    {
        InitializeComponent();
    }
    #endregion Constructor


    #region Protected Methods

    protected override void OnDisappearing()
    {
        // Removes every handler this page registered on the default messenger, so none run while
        // the page is hidden.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        base.OnDisappearing();
    }
    #endregion Protected methods
}
