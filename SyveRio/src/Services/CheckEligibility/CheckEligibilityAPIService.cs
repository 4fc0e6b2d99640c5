/*
 * Fetches the payer list and one patient's eligibility result from the nphies endpoints through
 * the shared request service. Both are GET calls with the language taken from Settings and the ids
 * placed in the query string.
 */
using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using Microsoft.Maui.Controls;

namespace SyveRio.Services.CheckEligibility;

public class CheckEligibilityAPIService : ICheckEligibilityService
{
    /// <summary>
    /// Resolved once when the service is constructed, so an IRequestService must already be
    /// registered by then.
    /// </summary>
    IRequestService requestService = DependencyService.Get<IRequestService>();

    public async Task<IList<PayerModel>> ReadPayerList()
    {
        // Sent without a user token.
        return await requestService.GetAsync<IList<PayerModel>>(Settings.BaseUrl + $"/api/nphies/payerList/read?language={Settings.Language}","");
    }

    /// <summary>
    /// The language parameter is not used; the query always takes Settings.Language.
    /// </summary>
    public async Task<EligibilityModel> CheckAligibility(int patient, int payer,int branch , LanguageType language)
    {
        return await requestService.GetAsync<EligibilityModel>(Settings.BaseUrl + $"/api/nphies/checkAligibility?patient={patient}&payer={payer}&branch={branch}&language={Settings.Language}", "");
    }
}
