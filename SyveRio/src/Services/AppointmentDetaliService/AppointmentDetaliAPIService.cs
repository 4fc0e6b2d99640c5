/*
 * Wraps the appointment endpoints of the remote API. Each method builds a URL from
 * Settings.BaseUrl and the current Settings.Language, posts through the shared IRequestService,
 * and returns the reply typed as a model. Most calls send no body and pass Settings.Token. The
 * check-in call is the only one here that posts a body.
 */
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using Microsoft.Maui.Controls;

namespace SyveRio.Services.AppointmentDetaliService;

public class AppointmentDetaliAPIService : IAppointmentDetaliService
{
    IRequestService requestService = DependencyService.Get<IRequestService>();

    public async Task<IEnumerable<BaseModel>> ReadAppointments()
    {
        var data = await requestService.PostAsync<IEnumerable<AppointmentModel>>(Settings.BaseUrl + $"/api/appointment/read?language={Settings.Language}", null, Settings.Token);

        // Each appointment gets a Branch object built from its BranchId before it is returned, so
        // the items carry more than the bare id.
        data.ForEach(x => x.Branch = new(x.BranchId));

        return data;

    }

    public async Task<BaseModel> CancelAppointment(int appointmentId)
    {
        return await requestService.PostAsync<AppointmentStatusModel>(Settings.BaseUrl + $"/api/appointment/cancel?appointmentId={appointmentId}&language={Settings.Language}", null, Settings.Token);
    }

    public async Task<BaseModel> GetCheckInStatus(int appointmentId)
    {
        return await requestService.PostAsync<AppointmentStatusModel>(Settings.BaseUrl+ $"/api/appointment/getcheckinstatus?appointmentId={appointmentId}&language={Settings.Language}",null, Settings.Token);
    }

    public async Task<BaseModel> MakeArriveAppointment(int appointmentId)
    {
        // The check-in body pairs the appointment id with the payment source held in
        // Settings.PaymentSource.
        AppointmentCheckInModel model = new()
        { 
            AppointmentId= appointmentId
            ,SourcePayment = Settings.PaymentSource
        };
        
        var apiUrl = Settings.BaseUrl + $"/api/appointment/arrive?language={Settings.Language}";

        return await requestService.PostAsync<AppointmentCheckInModel,ServiceCheckInResponseModel>(apiUrl, model, Settings.Token);
    }

    public async Task<IEnumerable<BaseModel>> NearestAppointment(int specality)
    {
        // Unlike the other calls, this one sends the language as its numeric enum value and passes
        // no token.
        return await requestService.PostAsync<IEnumerable<AvailableNearsetSlots>>(Settings.BaseUrl + $"/api/appointment/external/getsNearestchedule?specality={specality}&language={(int)Settings.Language}",null,null);
    }
}
