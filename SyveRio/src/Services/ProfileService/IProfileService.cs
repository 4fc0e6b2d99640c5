/*
 * Register takes the profile plus a ValidationResultType and returns a BaseModel.
 */
using SyveRio.Shared;

namespace SyveRio.Services.ProfileService
{
    public interface IProfileService
    {
        Task<BaseModel> Register(ProfileModel model,ValidationResultType validationResult);
    }
}
