/*
 * Calls the sick-leave endpoints of the back end. Each URL is built from Settings.BaseUrl, and
 * each request goes through the shared IRequestService with the stored Settings.Token.
 */
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyveRio.Services.SickLeaveService
{
    public class SickLeaveAPIService : ISickLeaveService
    {
        IRequestService requestService = DependencyService.Get<IRequestService>();

        public async Task<IEnumerable<BaseModel>> ReadSickLeave(List<FilterModel> patients)
        {
            // The patient filters go in the request body with the current language, and the reply
            // is read as a list of SickLeaveModel.
            var model = new MedicalFilterModel { language = Settings.Language, filters = patients };
            return await requestService.PostAsync<MedicalFilterModel, IList<SickLeaveModel>>(Settings.BaseUrl + "/api/sickleave/read", model, Settings.Token);
        }

        public async Task<SickLeaveResponseModel> UploadSickLeave(int sickleavId)
        {
            // The id travels only in the query string, and the body is null.
            return await requestService.PostAsync<SickLeaveResponseModel>($"{Settings.BaseUrl}/api/sickleave/upload?sickleaveId={sickleavId}", null, Settings.Token);
        }
    }
}
