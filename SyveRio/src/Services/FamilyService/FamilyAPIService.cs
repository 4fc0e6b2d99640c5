using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyveRio.Services.FamilyService
{
    public class FamilyAPIService : IFamilyService
    {
        IRequestService requestService = DependencyService.Get<IRequestService>();

        /// <summary>
        /// Every member of the signed-in account, with file number, insurance and balance.
        /// </summary>
        public async Task<IEnumerable<BaseModel>> ReadPatientDetails()
        {
            return await requestService.GetAsync<IList<PatientDetailsModel>>(Settings.BaseUrl + $"/api/patient/details?language={Settings.Language}", Settings.Token);
        }

        public async Task<bool> DeletePatient(int patientId)
        {
            // The patient id goes in the query string, and the body is null.
            return await requestService.PostAsync<object, bool>($"{Settings.BaseUrl}/api/family/delete?patientId={patientId}", null, Settings.Token);
        }
    }
}
