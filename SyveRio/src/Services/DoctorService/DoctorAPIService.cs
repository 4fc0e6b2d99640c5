/*
 * Serves doctor data from a list cached in Settings.DoctorList. ReadDoctors fills that cache with
 * one server call, reshaping each doctor's schedules into today's duty slots and per-day groups,
 * and then filters a copy by branch, specialty and name text. AboutDoctor returns null until that
 * list is loaded. UpdateFavoriteDoctor changes the cached entry only when the list is present.
 * GetDoctor always asks the server, and RadiologyTypes keeps its own separate cache.
 */
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using Microsoft.Maui.Controls;

namespace SyveRio.Services.DoctorService;

public class DoctorAPIService : IDoctorService
{
    IRequestService requestService = DependencyService.Get<IRequestService>();

    public async Task<IEnumerable<AboutDoctor>> AboutDoctor(int doctorId)
    {
        // About text is fetched at most once per doctor and stored on the cached entry. A doctor
        // missing from the list yields null, and this request passes a null token.
        if (Settings.DoctorList is not null)
        {
            var doctor = Settings.DoctorList.FirstOrDefault(x => x.Id == doctorId);
            if (doctor is not null && doctor.AboutDoctor is null)
            {
                var data = await requestService.GetAsync<IEnumerable<AboutDoctor>>(Settings.BaseUrl + $"/api/doctor/about?language={Settings.Language}&doctorId={doctorId}", null);
                doctor.AboutDoctor = data?.ToList();
                Settings.DoctorList.FirstOrDefault(x => x.Id == doctorId).AboutDoctor = doctor.AboutDoctor;
            }
            return doctor?.AboutDoctor;
        }

        return null;
    }

    public async Task<bool> UpdateFavoriteDoctor(int doctorId, bool isfavorite)
    {
        DoctorFavoriteModel doctorFavorite = new()
        {
            IsFavorite = isfavorite,
            DoctorId = doctorId
        };

        var data = await requestService.PostAsync<DoctorFavoriteModel, bool>(Settings.BaseUrl + "/api/doctor/favorite", doctorFavorite, Settings.Token);

        if (data)
        {
            // The cached doctor, if the list is loaded, takes the state the server now holds.
            var doctor = Settings.DoctorList?.FirstOrDefault(x => x.Id == doctorId);
            if (doctor is not null)
            {
                doctor.IsFavorite = isfavorite;
            }
        }

        return data;
    }

    public async Task<IEnumerable<BaseModel>> ReadDoctors(int? branchId, int? specialtyId, string doctor = null)
    {
        if (Settings.DoctorList is null)
        {
            var data = await requestService.GetAsync<IEnumerable<Shared.DoctorModel>>(Settings.BaseUrl + $"/api/doctor/read?language={Settings.Language}", Settings.Token);
            // A reply without a body leaves the cache empty, so the next call asks the server again.
            if (data == null)
            {
                return null;
            }

            // Each server doctor is copied into the app model. Duties keeps only the slots
            // starting today, in 12-hour form: 09:00 to 13:30 becomes "09:00 AM-01:30 PM".
            // DoctorSchedules groups the slots by start date, one entry per day, and each entry
            // lists that day's slots with a Branch built from its id.
            Settings.DoctorList = data.Select(x => new Models.DoctorModel
            {
                Id = x.Id,
                ImageUrl = x.ImageUrl,
                Flag = x.Flag,
                IsFavorite = x.IsFavorite,
                Name = x.Name,
                DoctorGender = x.DoctorGender,
                OtherLangName = x.OtherLangName,
                Sort = x.Sort,
                Position = x.Position,
                SpecialtyId = x.SpecialtyId,
                Specialty = x.Specialty,
                OtherLangSpecialty = x.OtherLangSpecialty,
                Branches = x.Branches,
                Rate = x.Rate,
                Duties = x.Schedules.Where(y => y.ScheduleFrom.Date == DateTime.Today).Select(y => new DoctorDutyModel
                {
                    Duty = $"{y.ScheduleFrom:hh:mm tt}-{y.ScheduleTo:hh:mm tt}"
                }).ToList(),
                DoctorSchedules = x.Schedules.GroupBy(y => y.ScheduleFrom.Date).Select(y => new DoctorScheduleModel
                {
                    ScheduleDate = y.Key,
                    SchedulesList = x.Schedules.Where(z => z.ScheduleFrom.Date == y.Key).Select(z => new DoctorScheduleDetailModel
                    {
                        Branch = new(z.BranchId),
                        ScheduleFrom = z.ScheduleFrom,
                        ScheduleTo = z.ScheduleTo
                    }).ToList()
                }).ToList()
            }).ToList();
        }
        
        // Filtering works on a copy, so one caller's filters never narrow the cached list for
        // later calls.
        var list = Settings.DoctorList.ToList();

        // The branch and specialty filters apply only when a value is given, and they combine, so
        // a doctor must pass both.
        if (branchId.HasValue == true)
        {
            list = list.Where(x => x.Branches.Contains(branchId.Value)).ToList();
        }
        
        if (specialtyId.HasValue == true)
        {
            list = list.Where(x => x.SpecialtyId == specialtyId.Value).ToList();
        }

        if (!string.IsNullOrEmpty(doctor))
        {
            StringComparison comp = StringComparison.OrdinalIgnoreCase;

            // The search text is split on spaces. A doctor matches only when every word appears in
            // the name or in the position, ignoring case. For example, "ali cardio" matches a
            // doctor named Ali whose position contains "Cardiology". Null or empty text skips this
            // filter.
            string[] searchTerms = doctor.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        
            list = list.Where(doc => searchTerms.All(term => 
                (!string.IsNullOrEmpty(doc.Name) && doc.Name.Contains(term, comp)) || 
                (!string.IsNullOrEmpty(doc.Position) && doc.Position.Contains(term, comp))
            )).ToList();
        }

        return list;
    }

    public async Task<Models.DoctorModel> GetDoctor(int doctorId)
    {
        // This fetch bypasses the doctor cache and returns the server's model directly.
        return await requestService.GetAsync<Models.DoctorModel>(Settings.BaseUrl + $"/api/Doctor/doctor?doctorId={doctorId}&language={Settings.Language}", Settings.Token);
    }

    public async Task<IEnumerable<BaseModel>> RadiologyTypes()
    {
        if (Settings.RadiologyTypes == null)
        {
            var data = await requestService.GetAsync<IEnumerable<RadiologyTypeModel>>(Settings.BaseUrl + "/api/rad/types", Settings.Token);

            // A null reply leaves the cache null, so this call returns null and the next call asks
            // the server again.
            if (data != null)
            {
                Settings.RadiologyTypes = data.ToList();
            }
        }

        return Settings.RadiologyTypes;
    }
}
