/*
 * Builds the page's XAML controls, then gives each new page its own AppointmentConfirmViewModel as
 * binding context.
 */
using SyveRio.ViewModels;

namespace SyveRio.Views
{
    public partial class AppointmentConfirmPage : BasePage
    {
        public AppointmentConfirmPage()
        {
            InitializeComponent();
            BindingContext = new AppointmentConfirmViewModel();
        }
    }
}
