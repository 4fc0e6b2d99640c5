/*
 * Reads a patient's medical records of several kinds from the back end. ReadVisits maps each
 * VisitType to its own read endpoint and posts the same filter model to it. The details methods
 * fetch data for a single visit by its id, and ReadLabResults posts the filters to the lab charts
 * endpoint. Every call sends Settings.Token.
 */
using SyveRio.Extensions;
using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace SyveRio.Services.VisitService
{
    public class VisitAPIService : IVisitService
    {
        IRequestService requestService = DependencyService.Get<IRequestService>();

        public async Task<bool> ReadVisitDetails(string visitId, VisitType type, int? dataType)
        {
            // The visit id goes into the query as given, and the type enum is written by its name,
            // not its number.
            var requrl = $"/api/visit/details?visitId={visitId}&type={type}&language={Settings.Language}";

            // dataType is appended only when it is supplied, so otherwise the query has no
            // dataType key at all.
            if (dataType != null)
            {
                requrl = requrl + $"&dataType={dataType}";
            }

            return await requestService.GetAsync<bool>
                            (Settings.BaseUrl + requrl,
                            Settings.Token);
        }

        public async Task<IEnumerable<BaseModel>> ReadVisits(VisitType type, List<FilterModel> patients, string visitId)
        {
            var url = Settings.BaseUrl + "/api/";
            // Each type picks its own path under /api/, and HealthEducation shares the otherreport
            // controller. A type not listed here adds nothing, so the URL stays at /api/.
            switch (type)
            {
                case VisitType.Visit:
                    url += "visit/read";
                    break;
                case VisitType.Laboratory:
                    url += "lab/read";
                    break;
                case VisitType.DischargeSummary:
                    url += "discharge/read";
                    break;
                case VisitType.Emergency:
                    url += "ervisit/read";
                    break;
                case VisitType.Radiology:
                    url += "rad/read";
                    break;
                case VisitType.Prescriptions:
                    url += "prescription/read";
                    break;
                case VisitType.Approvals:
                    url += "approval/read";
                    break;
                case VisitType.Medications:
                    url += "medication/read";
                    break;
                case VisitType.OtherReports:
                    url += "otherreport/read";
                    break;
                case VisitType.HealthEducation:
                    url += "otherreport/readHealthEduction";
                    break;
                case VisitType.VisionMeasurement:
                    url += "visionMeasurement/read";
                    break;

            }

            // The same body is posted for every type, carrying VisitId alongside the patient
            // filters and language.
            var model = new MedicalFilterModel { language = Settings.Language, filters = patients, VisitId = visitId };

            // Replies for Medications are read as MedicationModel items, and replies for every
            // other type as VisitModel items.
            if (VisitType.Medications == type)
            {
                return await requestService.PostAsync<MedicalFilterModel, IList<Models.MedicationModel>>(url, model, Settings.Token);
            }
            else
            {
                return await requestService.PostAsync<MedicalFilterModel, IList<Models.VisitModel>>(url, model, Settings.Token);
            }
        }

        public async Task<IEnumerable<BaseModel>> ReadLabResults(List<FilterModel> patients)
        {
            // Lab chart data comes from its own endpoint and is read as LabResult items, not as
            // visits.
            var url = Settings.BaseUrl + "/api/lab/charts";
            var model = new MedicalFilterModel { language = Settings.Language, filters = patients };
            return await requestService.PostAsync<MedicalFilterModel, IList<LabResult>>(url, model, Settings.Token);
        }

        public async Task<string> ReadVisionDetails(string visitId, VisitType type)
        {
            // The type in the query is fixed at VisitType.VisionMeasurement for this endpoint.
            var requrl = "/api/visionMeasurement/details?visitId=" + visitId + "&type=" + (int)VisitType.VisionMeasurement;

            var result = await requestService.GetAsync<List<Models.HtmlResultModel>>
                            (Settings.BaseUrl + requrl, Settings.Token);

            // Only the Name of the first item is returned; a null or empty reply gives null.
            return result?.FirstOrDefault()?.Name;
        }
    }
}
