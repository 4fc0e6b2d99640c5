/*
 * One recorded vital sign: sequence, code, description, an optional decimal value, optional
 * systolic and diastolic integers, time and note.
 */
using System;
namespace SyveRio.Shared
{
    public class PatientMonitorVitalsModel
    {
        public int Seq { get; set; }
        public int VitalCode { get; set; }
        public string VitalDescription { get; set; }
        /// <summary>
        /// Value, SystolicValue and DiastolicValue are all nullable, so a reading may fill one form
        /// and leave the others null.
        /// </summary>
        public decimal? Value { get; set; }
        public int? SystolicValue { get; set; }
        public int? DiastolicValue { get; set; }
        public DateTime? InsertedOn { get; set; }
        public string Note { get; set; }

    }
}
