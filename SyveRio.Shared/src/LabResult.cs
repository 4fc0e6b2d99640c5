/*
 * Groups one lab test for a patient with a count and the list of its individual results.
 */
using System.Collections.Generic;

namespace SyveRio.Shared
{
    public class LabResult : BaseModel
    {
        /// <summary>
        /// Starts LabResultDetails as an empty list so results can be added right away.
        /// </summary>
        public LabResult()
        {
            LabResultDetails = new List<LabResultDetail>();
        }
        public int PatientId { get; set; }
        public string Code { get; set; }
        public string Test { get; set; }
        public int Count { get; set; }
        public IList<LabResultDetail> LabResultDetails { get; set; }
    }
}
