using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyveRio.Services.PaymentService
{
    /// <summary>
    /// Saved cards, payment transactions and balance top-ups of the signed-in account.
    /// </summary>
    public class PaymentAPIService
    {
        IRequestService requestService = DependencyService.Get<IRequestService>();

        public async Task<IEnumerable<BaseModel>> GetCards()
        {
            return await requestService.GetAsync<IList<UserCards>>(Settings.BaseUrl + "/api/payment/cards", Settings.Token);
        }

        public async Task<bool> CancelUserCard(string cardId)
        {
            // The card id goes in the query string, and the body is null.
            return await requestService.PostAsync<object, bool>($"{Settings.BaseUrl}/api/payment/cards/delete?cardId={Uri.EscapeDataString(cardId)}", null, Settings.Token);
        }

        public async Task<bool> AddTransaction(HyperPayTransaction transaction)
        {
            return await requestService.PostAsync<HyperPayTransaction, bool>(Settings.BaseUrl + "/api/payment/transaction/add", transaction, Settings.Token);
        }

        public async Task<IEnumerable<BaseModel>> ReadTransactionsHistory()
        {
            return await requestService.GetAsync<IList<PaymentHistoryModel>>(Settings.BaseUrl + $"/api/payment/history?language={Settings.Language}", Settings.Token);
        }

        /// <summary>
        /// The gateway's result of a transaction, read when its page returns to the app.
        /// </summary>
        public async Task<PaymentTransactionResponseModel> ReadTransactionStatus(string transactionId)
        {
            return await requestService.GetAsync<PaymentTransactionResponseModel>(Settings.BaseUrl + $"/api/payment/transaction/status?id={transactionId}&language={Settings.Language}", Settings.Token);
        }

        public async Task<PaymentTransactionAction> AddBalance(AddBalanceModel model)
        {
            return await requestService.PostAsync<AddBalanceModel, PaymentTransactionAction>(Settings.BaseUrl + "/api/balance/add", model, Settings.Token);
        }
    }
}
