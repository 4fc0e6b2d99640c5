/*
 * Reads schedules by branch, doctor and start date, adds an appointment, and reads ReadModel
 * reasons per specialty.
 */
using SyveRio.Models;
using SyveRio.Shared;

namespace SyveRio.Services.BookingDetailService
{
    public interface IBookingDetailService
    {
        Task<IEnumerable<BaseModel>> ScheduleDetailsAsync(int branchId, int doctorId, DateTime from);
        Task<BaseModel> AddAppointmentAsync(AddAppointmentModel appointment);
        Task<IList<ReadModel>> ReadReasonAsync(int specialty);
    }
}
