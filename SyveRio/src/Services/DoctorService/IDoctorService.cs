using SyveRio.Models;
using SyveRio.Shared;

namespace SyveRio.Services.DoctorService
{
    /// <summary>
    /// Doctors, their about texts and favourites; ReadDoctors without arguments reads them all.
    /// </summary>
    public interface IDoctorService
    {
        Task<IEnumerable<AboutDoctor>> AboutDoctor(int doctorId);
        Task<bool> UpdateFavoriteDoctor(int doctorId, bool isfavorite);
        Task<IEnumerable<BaseModel>> ReadDoctors(int? branchId = null, int? specialtyId = null, string doctor = null);
        Task<Models.DoctorModel> GetDoctor(int doctorId);
        Task<IEnumerable<BaseModel>> RadiologyTypes();
    }
}
