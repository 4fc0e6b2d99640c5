/*
 * Validate and Validate2 take the same ValidateModel. ResendSMS takes a mobile string and returns
 * a string.
 */
using SyveRio.Shared;

namespace SyveRio.Services.ValidateUserService
{
    public interface IValidateUserService
    {
        Task<BaseModel> Validate(ValidateModel model);

        Task<BaseModel> Validate2(ValidateModel model);

        Task<string> ResendSMS(string mobile);

    }
}
