/*
 * Reads the vital-sign codes and the values recorded for a patient, keyed by patientSeq. It also
 * adds a reading, returning a bool, and reads the doctor's values for one vital and patient.
 */
using SyveRio.Models;
using SyveRio.Shared;

namespace SyveRio.Services.MonitorVitalSignsService
{
    public interface IMonitorVitalSignsService
    {
        Task<IEnumerable<ReadModel>> ReadVitalSignsCode();
        Task<IEnumerable<PatientMonitorVitalsModel>> ReadVitalSignsValue(int patientSeq);
        Task<bool> AddMoniterVitalSigns(AddPatientMonitorVitals model);
        Task<IEnumerable<ResultVitalsFromDoctorModel>> ReadVitalSignsValueFromDoctor(int vitalId, int patientSeq);
    }
}
