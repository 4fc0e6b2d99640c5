/*
 * Reads appointments and acts on one appointment by its int id. Every result is typed as
 * BaseModel, so the concrete shape comes from the implementation.
 */
using SyveRio.Shared;

namespace SyveRio.Services.AppointmentDetaliService
{
    public interface IAppointmentDetaliService
    {
        Task<IEnumerable<BaseModel>> ReadAppointments();
        Task<BaseModel> CancelAppointment(int appointmentId);
        Task<BaseModel> GetCheckInStatus(int appointmentId);
        Task<BaseModel> MakeArriveAppointment(int appointmentId);
        Task<IEnumerable<BaseModel>> NearestAppointment(int specality);
    }
}
