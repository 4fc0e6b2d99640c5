using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using RequestedServicesModel = SyveRio.Models.RequestedServicesModel;

namespace SyveRio.Services.RequestedServices;

/// <summary>
/// The services requested in a visit, and their check-in by group.
/// </summary>
public class RequestedServicesAPI
{
    IRequestService requestService = DependencyService.Get<IRequestService>();

    public async Task<IEnumerable<BaseModel>> ReadRequetsedServices(int caseVisitId)
    {
        return await requestService.GetAsync<List<RequestedServicesModel>>(Settings.BaseUrl + $"/api/services/read?caseVisitId={caseVisitId}&language={Settings.Language}", Settings.Token);
    }

    public async Task<BaseModel> CheckInServices(int caseVisitId, string group, List<ServiceCheckIn> services)
    {
        // The payment source comes from settings, as for an appointment's check-in.
        ServicesCheckInModel model = new()
        {
            CaseVisitId = caseVisitId,
            Group = group,
            SourcePayment = Settings.PaymentSource,
            Services = services
        };
        return await requestService.PostAsync<ServicesCheckInModel, ServiceCheckInResponseModel>(Settings.BaseUrl + $"/api/services/checkin?language={Settings.Language}", model, Settings.Token);
    }
}
