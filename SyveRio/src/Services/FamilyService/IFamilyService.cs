/*
 * Reads patient details as BaseModel items and deletes one patient by id.
 */
using SyveRio.Shared;

namespace SyveRio.Services.FamilyService
{
    public interface IFamilyService
    {
        Task<IEnumerable<BaseModel>> ReadPatientDetails();
        Task<bool> DeletePatient(int patientId);
    }
}
