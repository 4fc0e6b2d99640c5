using System;
using SyveRio.Shared;

namespace SyveRio.Models
{
    /// <summary>
    /// One vital sign recorded for a patient, as the vital-signs list reads it.
    /// </summary>
    public class VitalSignModel : BaseModel
    {
        public int PatientId { get; set; }
        public int Code { get; set; }
        public string Description { get; set; }
        public string Value { get; set; }
        public DateTime Date { get; set; }
    }
}
