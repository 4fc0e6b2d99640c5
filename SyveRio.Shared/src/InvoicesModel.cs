/*
 * One invoice entry for listing: kind, doctor, specialty, patient name and MRN, invoice id, and
 * separate date and time values.
 */
using System;

namespace SyveRio.Shared
{
    public class InvoicesModel : BaseModel
    {
        public string InvoiceKind { get; set; }
        public string Doctor { get; set; }
        public string Specialty { get; set; }
        public string SELLEZOUnit { get; set; }
        public string PatientName { get; set; }
        public string MRN { get; set; }
        /// <summary>
        /// InvoiceDate and InvoiceTime are two separate DateTime values, with no link kept between
        /// them here.
        /// </summary>
        public DateTime InvoiceDate { get; set; }
        public DateTime InvoiceTime { get; set; }
        public int InvoiceId { get; set; }
    }
}
