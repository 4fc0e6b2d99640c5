using SyveRio.Models;
using SyveRio.Services;
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class RequestedServicesPage : ContentPage
{
    public RequestedServicesPage()
    {
        // InitializeComponent also creates the RequestedServicesViewModel declared as
        // BindingContext in XAML.
        InitializeComponent();
    }
}
