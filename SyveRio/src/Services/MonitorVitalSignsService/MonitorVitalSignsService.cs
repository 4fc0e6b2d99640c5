/*
 * Covers patient-entered vital signs. It reads the list of codes in the app language, reads a
 * patient's recorded values, adds new readings and reads the values a doctor recorded. Every call
 * carries the stored token, so each one is made for the signed-in user.
 */
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Services.RequestService;
using SyveRio.Shared;

namespace SyveRio.Services.MonitorVitalSignsService
{
    public class MonitorVitalSignsService : IMonitorVitalSignsService
    {
        IRequestService requestService = DependencyService.Get<IRequestService>();

        /// <summary>
        /// The codes come back in the language stored in Settings at the time of the call.
        /// </summary>
        public async Task<IEnumerable<ReadModel>> ReadVitalSignsCode()
        {
            return await requestService.GetAsync<List<ReadModel>>($"{Settings.BaseUrl}/api/vitalsign/monitor/codes?language={Settings.Language}", Settings.Token);
        }

        public async Task<IEnumerable<PatientMonitorVitalsModel>> ReadVitalSignsValue(int patientSeq)
        {
            // patientSeq selects the patient, and the result holds that patient's monitored
            // readings.
            return await requestService.GetAsync<List<PatientMonitorVitalsModel>>($"{Settings.BaseUrl}/api/vitalsign/monitor/read?patientSeq={patientSeq}", Settings.Token);
        }

        public async Task<bool> AddMoniterVitalSigns(AddPatientMonitorVitals model)
        {
            return await requestService.PostAsync<AddPatientMonitorVitals, bool>($"{Settings.BaseUrl}/api/vitalsign/monitor/add", model, Settings.Token);
        }

        /// <summary>
        /// Both ids go in the query string, so the doctor's values are read for one vital of one
        /// patient.
        /// </summary>
        public async Task<IEnumerable<ResultVitalsFromDoctorModel>> ReadVitalSignsValueFromDoctor(int vitalId, int patientSeq)
        {
            return await requestService.GetAsync<List<ResultVitalsFromDoctorModel>>($"{Settings.BaseUrl}/api/vitalsign/monitor/doctor?vitalId={vitalId}&patientSeq={patientSeq}", Settings.Token);
        }
    }
}
