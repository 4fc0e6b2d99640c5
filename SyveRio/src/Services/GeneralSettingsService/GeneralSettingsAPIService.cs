using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Services.RequestService;

namespace SyveRio.Services.GeneralSettingsService
{
    /// <summary>
    /// Reads the general settings from the server into Settings.
    /// </summary>
    public class GeneralSettingsAPIService
    {
        public async Task GetGenralSettings()
        {
            // Resolved per call: App creates this service before it registers the request service.
            var requestService = DependencyService.Get<IRequestService>();
            var data = await requestService.GetAsync<GeneralSettingsModel>(Settings.BaseUrl + $"/api/settings/general?language={Settings.Language}", null);
            if (data != null)
            {
                Settings.PaymentSource = data.PaymentSource;
                Settings.HyperPayURL = data.HyperPayURL;
                Settings.ImagesBaseUrl = data.ImagesBaseUrl;
                Settings.URL = data.URL;
            }
        }
    }
}
