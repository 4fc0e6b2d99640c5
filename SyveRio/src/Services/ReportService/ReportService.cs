using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared.Enums;

namespace SyveRio.Services.ReportService
{
    public class ReportService : IReportService
    {
        IRequestService requestService = DependencyService.Get<IRequestService>();

        /// <summary>
        /// The report comes as the PDF's bytes; the report type goes in the query by its number.
        /// </summary>
        public async Task<byte[]> GetReportAsync(ReportType reportType, string id, int? dataType = null)
        {
            var requrl = $"/api/report/read?reportType={(int)reportType}&id={id}&language={Settings.Language}";
            if (dataType != null)
            {
                requrl = requrl + $"&dataType={dataType}";
            }

            return await requestService.GetAsync<byte[]>(Settings.BaseUrl + requrl, Settings.Token);
        }
    }
}
