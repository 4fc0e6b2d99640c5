/*
 * User name and password each have a check method and an update method, all returning bool. The
 * remaining two methods read the user's cards and payment history.
 */
using SyveRio.Shared;

namespace SyveRio.Services.ProfileDetaliSetvice
{
    public interface IProfileDetailSetvice
    {
        Task<bool> CheckNewUserName(string newUserName);

        Task<bool> CheckPassword(string password);

        Task<bool> UpdateUserName(string newUserName);

        Task<bool> UpdatePassword(string password);

        Task<IEnumerable<UserCards>> ReadPatientCards();
        Task<IEnumerable<PaymentHistoryModel>> ReadPaymentHistoryModel();

    }
}
