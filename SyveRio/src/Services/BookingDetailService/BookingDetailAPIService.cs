/*
 * Calls the booking endpoints: it fetches a doctor's schedule at a branch from a start time, books
 * an appointment, and lists visit reasons for a specialty. Every call is posted with
 * Settings.Token.
 */
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using Microsoft.Maui.Controls;

namespace SyveRio.Services.BookingDetailService;

public class BookingDetailAPIService : IBookingDetailService
{
    IRequestService requestService = DependencyService.Get<IRequestService>();

    public async Task<IEnumerable<BaseModel>> ScheduleDetailsAsync(int branchId, int doctorId, DateTime start)
    {
        // Language, branch, doctor and start time travel in the request body here, whereas the
        // reason lookup puts its arguments in the query string and posts no body.
        ScheduleSearchModel model = new()
        {
            Language = Settings.Language,
            BranchId = branchId,
            DoctorId = doctorId,
            Start = start
        };
        
        return await requestService.PostAsync<ScheduleSearchModel, IEnumerable<ScheduleModel>>(Settings.BaseUrl + "/api/appointment/getschedule", model, Settings.Token);
    }

    public async Task<BaseModel> AddAppointmentAsync(AddAppointmentModel appointment)
    {
        return await requestService.PostAsync<AddAppointmentModel, AppointmentStatusModel>(Settings.BaseUrl + "/api/appointment/add", appointment, Settings.Token);
    }

    public async Task<IList<ReadModel>> ReadReasonAsync(int specialty)
    {
        return await requestService.PostAsync<IList<ReadModel>>(Settings.BaseUrl + $"/api/appointment/getReason?specialty={specialty}&language={Settings.Language}", null, Settings.Token);
    }

}
