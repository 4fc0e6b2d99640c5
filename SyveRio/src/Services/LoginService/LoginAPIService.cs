using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared;

namespace SyveRio.Services.LoginService;

public class LoginAPIService : ILoginService
{
    IRequestService requestService = DependencyService.Get<IRequestService>();

    /// <summary>
    /// Sent without a token; wrong credentials come back as a 400 with the server's errors.
    /// </summary>
    public async Task<TokenModel> Login(UserModel model)
    {
        return await requestService.PostAsync<UserModel, TokenModel>(Settings.BaseUrl + "/api/account/login", model, "");
    }

    public async Task<List<PatientModel>> GetFamily()
    {
        return await requestService.GetAsync<List<PatientModel>>(Settings.BaseUrl + $"/api/account/family?language={Settings.Language}", Settings.Token);
    }
}
