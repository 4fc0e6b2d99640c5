/*
 * One result of a lab test: the ordering doctor, the date, the result text and its reference
 * range.
 */
using System;
using System.Text.Json.Serialization;

namespace SyveRio.Shared
{
    public class LabResultDetail
    {
        /// <summary>
        /// PatientId and Code are skipped by System.Text.Json, so they exist only in memory and
        /// never appear in or get read from JSON.
        /// </summary>
        [JsonIgnore]
        public int PatientId { get; set; }
        [JsonIgnore]
        public string Code { get; set; }
        public string Doctor { get; set; }
        public DateTime Date { get; set; }
        public string Result { get; set; }
        public string Range { get; set; }
    }
}
