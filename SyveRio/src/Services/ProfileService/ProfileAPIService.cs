using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared;

namespace SyveRio.Services.ProfileService;

public class ProfileAPIService : IProfileService
{
    IRequestService requestService = DependencyService.Get<IRequestService>();

    /// <summary>
    /// A guest registers an account and gets its token; a signed-in user adds a family member and
    /// gets the new patient.
    /// </summary>
    public async Task<BaseModel> Register(ProfileModel model, ValidationResultType validationResult)
    {
        if (string.IsNullOrEmpty(Settings.Token))
            return await requestService.PostAsync<ProfileModel, TokenModel>(Settings.BaseUrl + $"/api/account/register?validationResult={(int)validationResult}&lang={Settings.Language}", model, "");

        return await requestService.PostAsync<ProfileModel, PatientModel>(Settings.BaseUrl + $"/api/family/add?validationResult={(int)validationResult}&lang={Settings.Language}", model, Settings.Token);
    }
}
