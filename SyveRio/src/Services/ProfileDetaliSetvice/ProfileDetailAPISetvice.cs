/*
 * Account settings calls for the signed-in user, each sending Settings.Token. The checks and
 * updates post a UserModel with only the one field they need, the user name or the password, and
 * the server's boolean comes back as is. It also reads the user's saved cards and payment history
 * from the same endpoints the payment service uses.
 */
using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared;

namespace SyveRio.Services.ProfileDetaliSetvice;

public class ProfileDetailAPISetvice : IProfileDetailSetvice
{
    IRequestService requestService = DependencyService.Get<IRequestService>();

    public async Task<bool> CheckNewUserName(string newUserName)
    {
        // The user name goes into the query as typed, with no escaping.
        return await requestService.GetAsync<bool>(Settings.BaseUrl + $"/api/account/checkusername?userName={newUserName}", Settings.Token);
    }

    public async Task<bool> CheckPassword(string password)
    {
        // The body carries only the password; the server finds the user from the token.
        return await requestService.PostAsync<UserModel, bool>(Settings.BaseUrl + "/api/account/checkpassword", new UserModel { Password = password }, Settings.Token);
    }

    public async Task<bool> UpdateUserName(string newUserName)
    {
        return await requestService.PostAsync<UserModel, bool>(Settings.BaseUrl + "/api/account/updateusername", new UserModel { UserName = newUserName }, Settings.Token);
    }

    public async Task<bool> UpdatePassword(string password)
    {
        return await requestService.PostAsync<UserModel, bool>(Settings.BaseUrl + "/api/account/updatepassword", new UserModel { Password = password }, Settings.Token);
    }

    public async Task<IEnumerable<UserCards>> ReadPatientCards()
    {
        // The same endpoint as the payment service's card list, read here as UserCards directly.
        return await requestService.GetAsync<IEnumerable<UserCards>>(Settings.BaseUrl + "/api/payment/cards", Settings.Token);
    }

    public async Task<IEnumerable<PaymentHistoryModel>> ReadPaymentHistoryModel()
    {
        return await requestService.GetAsync<IEnumerable<PaymentHistoryModel>>(Settings.BaseUrl + $"/api/payment/history?language={Settings.Language}", Settings.Token);
    }
}
