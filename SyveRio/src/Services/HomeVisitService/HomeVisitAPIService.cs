using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared;

namespace SyveRio.Services.HomeVisitService
{
    public class HomeVisitAPIService
    {
        IRequestService requestService = DependencyService.Get<IRequestService>();

        /// <summary>
        /// The visit types are fetched once and kept in Settings.HomeHealthVisitTypes until the
        /// language changes.
        /// </summary>
        public async Task<IEnumerable<LookupModel>> ReadTypes()
        {
            if (Settings.HomeHealthVisitTypes == null)
            {
                var data = await requestService.GetAsync<List<LookupModel>>($"{Settings.BaseUrl}/api/homevisit/types?language={Settings.Language}", "");

                Settings.HomeHealthVisitTypes = data;
            }
            return Settings.HomeHealthVisitTypes;
        }

        /// <summary>
        /// A guest sends the request without a token.
        /// </summary>
        public async Task<bool> AddHomeVisitRequest(HomeVisitModel model)
        {
            return await requestService.PostAsync<HomeVisitModel, bool>($"{Settings.BaseUrl}/api/homevisit/add", model, Settings.Token);
        }
    }
}
