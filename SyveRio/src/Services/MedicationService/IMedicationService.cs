/*
 * Reads medications for the patients passed in as a FilterModel list.
 */
using SyveRio.Shared;

namespace SyveRio.Services.MedicationService
{
    public interface IMedicationService
    {
        Task<IEnumerable<BaseModel>> ReadMedications(List<FilterModel> patients);
    }
}
