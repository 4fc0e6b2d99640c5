/*
 * Searches medicines by keyword without a token and groups the returned branch rows by medicine
 * for grouped display.
 */
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using System.Collections.ObjectModel;

namespace SyveRio.Services.PharmacyService
{
    public class PharmacyService
    {
        IRequestService requestService = DependencyService.Get<IRequestService>();

        /// <summary>
        /// The branches' rows are grouped by medicine, in the order the server gives them.
        /// </summary>
        public async Task<IEnumerable<PharmacyGroupModel>> Search(string keyword, int count)
        {
            // A null keyword becomes an empty string, and the keyword is escaped, so spaces or &
            // cannot break the query.
            var data = await requestService.GetAsync<List<PharmacyModel>>($"{Settings.BaseUrl}/api/pharmacy/search?keyword={Uri.EscapeDataString(keyword ?? "")}&count={count}&language={Settings.Language}", "");

            // GroupBy keeps each medicine's first appearance: rows for X, Y, X give two groups, X
            // with two rows and then Y with one.
            return data.GroupBy(x => x.Medicine).Select(x => new PharmacyGroupModel(x.Key, new ObservableCollection<PharmacyModel>(x))).ToList();
        }
    }
}
