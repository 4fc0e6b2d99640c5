using SyveRio.Behaviors;

namespace SyveRio.Views;

/// <summary>
/// One doctor's nearest slot in NearestAppointmentPage's list; a tap runs the page's SelectedDoctorCommand.
/// </summary>
public partial class NearestAppointmentDoctorCard : ContentView
{
    public NearestAppointmentDoctorCard(BindableObject page)
    {
        InitializeComponent();
        selectDoctor.SetBinding(ViewTappedButtonBehavior.CommandProperty, new Binding("BindingContext.SelectedDoctorCommand", source: page));
        selectDoctorArrow.SetBinding(ViewTappedButtonBehavior.CommandProperty, new Binding("BindingContext.SelectedDoctorCommand", source: page));
    }
}
