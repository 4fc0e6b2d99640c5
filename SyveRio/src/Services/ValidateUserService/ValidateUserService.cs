/*
 * Makes the account verification calls: resending the SMS for a mobile number, and posting a
 * validation model to one of two endpoints. Those two endpoints differ in the result type read
 * back and in the token sent, since Validate sends Settings.Token and Validate2 sends an empty
 * one.
 */
using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyveRio.Services.ValidateUserService
{
    public class ValidateUserService : IValidateUserService
    {
        IRequestService requestService = DependencyService.Get<IRequestService>();

        public async Task<string> ResendSMS(string Mobile)
        {
            // A null mobile is sent as an empty value, and the number is escaped so that
            // characters such as + survive in the query.
            return await requestService.GetAsync<string>
                 ($"{Settings.BaseUrl}/api/account/resend?lang={Settings.Language}&mobile={Uri.EscapeDataString(Mobile ?? "")}", "");
        }

        public async Task<BaseModel> Validate(ValidateModel model)
        {
            return await requestService.PostAsync<ValidateModel, ValidationResultModel>
                ($"{Settings.BaseUrl}/api/account/validate?lang={Settings.Language}", model, Settings.Token);
        }

        public async Task<BaseModel> Validate2(ValidateModel model)
        {
            return await requestService.PostAsync<ValidateModel, ValidationResultModel2>
                ($"{Settings.BaseUrl}/api/account/validate2?lang={Settings.Language}", model, "");
        }
    }
}
