/*
 * Reads news items in the app's language from two endpoints. Both calls pass an empty token, so
 * RequestService sends no Authorization header and no sign-in is needed.
 */
using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared;

namespace SyveRio.Services.NewsService
{
    public class NewsAPIService : INewsService
    {
        IRequestService requestService = DependencyService.Get<IRequestService>();

        public async Task<IEnumerable<BaseModel>> ReadNews()
        {
            return await requestService.GetAsync<List<Models.NewsModel>>($"{Settings.BaseUrl}/api/news/read?language={Settings.Language}", "");
        }

        public async Task<IEnumerable<BaseModel>> AllReadNews()
        {
            return await requestService.GetAsync<List<Models.NewsModel>>($"{Settings.BaseUrl}/api/news/all?language={Settings.Language}", "");
        }
    }
}
