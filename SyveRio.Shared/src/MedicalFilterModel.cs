/*
 * Request filter for medical records: a list of patient filters, a language, and optional count,
 * visit id and type.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace SyveRio.Shared
{
    public class MedicalFilterModel
    {
        public List<FilterModel> filters { get; set; }
        public LanguageType language { get; set; }
        /// <summary>
        /// Count and Type are nullable, so leaving them out is distinct from sending 0.
        /// </summary>
        public int? Count { get; set; }
        public string VisitId { get; set; }
        public int? Type { get; set; }
    }
}
