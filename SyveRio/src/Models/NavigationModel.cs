/*
 * Carries a page type to go back to and an appointment confirmation.
 */
using System;

namespace SyveRio.Models;

public class NavigationModel
{
    public Type NavigateBack { get; set; }
    public AppointmentConfirmModel AppointmentConfirm { get; set; }
}
