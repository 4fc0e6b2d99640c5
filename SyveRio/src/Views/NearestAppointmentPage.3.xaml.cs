using SyveRio.Helpers;
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class NearestAppointmentPage : BasePage
{
    
}
