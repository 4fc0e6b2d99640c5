using SyveRio.Shared;

namespace SyveRio.Services.InvoicesService
{
    /// <summary>
    /// Two methods: a list for the chosen patients, and one invoice by its key.
    /// </summary>
    public interface IInvoicesService
    {
        Task<IEnumerable<BaseModel>> ReadInvoices(List<FilterModel> patients);
        /// <summary>
        /// Returns the invoice PDF as a string.
        /// </summary>
        Task<string> GetSimplifiedInvoicePDF(int InvoiceSysKey);
    }
}
