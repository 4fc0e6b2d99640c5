/*
 * Offers two reads of vital signs and one add. The add takes the same AddPatientMonitorVitals
 * model as the monitor service but returns a BaseModel instead of a bool.
 */
using SyveRio.Shared;

namespace SyveRio.Services.VitalSignService
{
    public interface IVitalSignService
    {
        Task<IEnumerable<BaseModel>> ReadVitalSignsBasic();
        Task<IEnumerable<BaseModel>> ReadVitalSigns();
        Task<BaseModel> AddVitalSigns(AddPatientMonitorVitals model);
    }
}
