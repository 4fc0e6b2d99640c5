/*
 * Fetches report bytes by report type and string id. dataType is optional and defaults to null.
 */
using SyveRio.Shared.Enums;

namespace SyveRio.Services.ReportService
{
    public interface IReportService
    {
        Task<byte[]> GetReportAsync(
            ReportType reportType,
            string id,
            int? dataType = null);
    }
}
