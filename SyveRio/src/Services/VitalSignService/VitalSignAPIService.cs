/*
 * Reads vital sign definitions and readings, and posts new readings. The basic definitions are
 * kept in Settings.VitalSigns after the first non-null fetch, so later calls skip the network.
 */
using SyveRio.Models;
using SyveRio.Extensions;
using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SyveRio.Services.VitalSignService
{
    public class VitalSignAPIService : IVitalSignService
    {
        IRequestService requestService = DependencyService.Get<IRequestService>();

        public async Task<IEnumerable<BaseModel>> ReadVitalSignsBasic()
        {
            try
            {
                // A null cache triggers the fetch. If the server returns null, the cache stays
                // null and the next call fetches again.
                if (Settings.VitalSigns == null)
                {
                    var res = await requestService.GetAsync<IEnumerable<VitalSignBasicModel>>($"{Settings.BaseUrl}/api/vitalsign/basic?language={Settings.Language}", Settings.Token);
                    Settings.VitalSigns = res;
                    return res;
                }
                else
                {
                    // Later calls get a new list built from the cached items.
                    return Settings.VitalSigns.ToList();
                }
            }
            catch
            {
                // Any exception from the request or the cache is swallowed and reported as null,
                // so callers must handle a null result.
                return null;
            }
        }

        public async Task<IEnumerable<BaseModel>> ReadVitalSigns()
        {
            // Readings are not cached, so each call goes to the server.
            return await requestService.GetAsync<List<VitalSignModel>>($"{Settings.BaseUrl}/api/vitalsign/read?language={Settings.Language}", Settings.Token);
        }

        public async Task<BaseModel> AddVitalSigns(AddPatientMonitorVitals model)
        {
            return await requestService.PostAsync<AddPatientMonitorVitals, VitalSignModel>($"{Settings.BaseUrl}/api/vitalsign/add", model, Settings.Token);
        }
    }
}
