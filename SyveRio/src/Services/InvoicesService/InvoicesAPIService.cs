/*
 * Fetches the signed-in user's invoices by posting patient filters with the language, and fetches
 * one simplified invoice PDF by its key. Both calls go through the shared request service with the
 * stored token.
 */
using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyveRio.Services.InvoicesService
{
    public class InvoicesAPIService : IInvoicesService
    {
        /// <summary>
        /// This is resolved once, when the instance is created, so the request service must be
        /// registered first.
        /// </summary>
        IRequestService requestService = DependencyService.Get<IRequestService>();

        /// <summary>
        /// Posts the language and patient filters, then returns the invoices as InvoicesModel items.
        /// </summary>
        public async Task<IEnumerable<BaseModel>> ReadInvoices(List<FilterModel> patients)
        {
            // The filter list is sent as given. Language goes with it, so the server answers in
            // the app's language.
            var model = new MedicalFilterModel { language = Settings.Language, filters = patients };
            return await requestService.PostAsync<MedicalFilterModel, List<InvoicesModel>>(Settings.BaseUrl + "/api/invoice/read", model, Settings.Token);
        }

        /// <summary>
        /// The key goes in the query string, and the response body is returned as a string.
        /// </summary>
        public async Task<string> GetSimplifiedInvoicePDF(int InvoiceSysKey)
        {
            return await requestService.GetAsync<string>($"{Settings.BaseUrl}/api/invoice/simplifiedpdf?invoiceSysKey={InvoiceSysKey}", Settings.Token);
        }
    }
}
