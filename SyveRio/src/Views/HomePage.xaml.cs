/*
 * Sets a new HomeViewModel as binding context, clears the page padding on Android only, then
 * builds the XAML-defined layout.
 */
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class HomePage : BasePage
{
    #region Property Region
    private DoctorModel selectedDoctor;

    /// <summary>
    /// The as cast yields null rather than throwing if the binding context is replaced by another
    /// type.
    /// </summary>
    private HomeViewModel ViewModel => BindingContext as HomeViewModel;

    #endregion Property Region

    #region Constructorr Region

    public HomePage()
    {
        try
        {
            // Assigned before InitializeComponent, so the XAML bindings already have their source
            // when the layout is built.
            BindingContext = new HomeViewModel();

            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                Padding = new Thickness(0);
            }
            InitializeComponent();
        }
        catch (Exception ex)
        {
        }
    }

    #endregion
}
