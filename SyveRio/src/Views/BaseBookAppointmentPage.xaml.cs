/*
 * Page that only loads its own XAML; culture and text direction come from the BasePage
 * constructor, which runs first.
 */
using CommunityToolkit.Mvvm.Messaging;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class BaseBookAppointmentPage : BasePage
{
    public BaseBookAppointmentPage()
    {
        InitializeComponent();
    }
}
