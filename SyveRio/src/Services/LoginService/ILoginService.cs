/*
 * Login turns a UserModel into a TokenModel, and GetFamily returns a list of PatientModel.
 */
using SyveRio.Shared;

namespace SyveRio.Services.LoginService
{
    public interface ILoginService
    {
        Task<TokenModel> Login(UserModel model);
        Task<List<PatientModel>> GetFamily();
    }
}
