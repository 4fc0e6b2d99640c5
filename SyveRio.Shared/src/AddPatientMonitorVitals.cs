/*
 * Request body for recording one vital reading for a patient: a vital code, a decimal value and a
 * note.
 */
namespace SyveRio.Shared
{
    public class AddPatientMonitorVitals
    {
        public int PatientSeq { get; set; }
        public int Vital { get; set; }
        public decimal Value { get; set; }
        public string Note { get; set; }
    }
}
