/*
 * Reads specialties, optionally narrowed by a branch id that defaults to null.
 */
using SyveRio.Shared;

namespace SyveRio.Services.SpecialtyService
{
    public interface ISpecialtyService
    {
        Task<IEnumerable<BaseModel>> ReadSpecialties(int? branchId = null);
    }
}
