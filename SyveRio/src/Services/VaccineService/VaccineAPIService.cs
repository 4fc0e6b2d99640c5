/*
 * Turns the flat rows returned for one branch into a three-level tree: schedules, then the
 * vaccines in each schedule, then the day and time slots of each vaccine.
 */
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SyveRio.Services.VaccineService
{
    public class VaccineAPIService
    {
        IRequestService requestService = DependencyService.Get<IRequestService>();

        public async Task<IEnumerable<BaseModel>> ReadVaccines(int branchid)
        {
            // A GET with a null token; the language and branch id go in the query.
            IList<VaccineModel> data = await requestService.GetAsync<IList<VaccineModel>>($"{Settings.BaseUrl}/api/vaccine/read?language={Settings.Language}&branch={branchid}", null);

            // Rows are grouped by ScheduleId, then by VaccineId inside each schedule, and only
            // rows with a DayId become time slots. For rows (S1, V1, day 1), (S1, V1, day 2) and
            // (S1, V2, no day), the result is one schedule holding V1 with two slots and V2 with
            // none.
            return data.DistinctBy(x => x.ScheduleId).Select(x => new VaccineScheduleModel
            {
                ScheduleId = x.ScheduleId,
                Schedule = x.Schedule,
                VaccineDetails = data.Where(y => y.ScheduleId == x.ScheduleId).DistinctBy(y => y.VaccineId)
                    .Select(y => new VaccineDetailsModel
                    {
                        VaccineId = y.VaccineId,
                        Available = y.Available,
                        Vaccine = y.Vaccine,
                        VaccineTimes = new System.Collections.ObjectModel.ObservableCollection<VaccineTimeModel>(data.Where(z => z.VaccineId == y.VaccineId && z.ScheduleId == x.ScheduleId && z.DayId != null)
                                       .Select(z => new VaccineTimeModel { DayId = z.DayId.Value, FromTime = z.FromTime, ToTime = z.ToTime }))
                    }).ToList()
            }).ToList();
        }
    }
}
