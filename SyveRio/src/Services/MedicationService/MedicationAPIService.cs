/*
 * Posts the app language and the given patient filters with the signed-in token. The returned
 * Models.MedicationModel items are handed back typed as BaseModel.
 */
using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared;

namespace SyveRio.Services.MedicationService
{
    public class MedicationAPIService : IMedicationService
    {
        IRequestService requestService = DependencyService.Get<IRequestService>();

        public async Task<IEnumerable<BaseModel>> ReadMedications(List<FilterModel> patients)
        {
            var model = new MedicalFilterModel { language = Settings.Language, filters = patients };
            // The filter list is sent as passed, with no check for null or empty.
            return await requestService.PostAsync<MedicalFilterModel, List<Models.MedicationModel>>(Settings.BaseUrl + "/api/medication/read", model, Settings.Token);
        }
    }
}
