/*
 * One payment receipt: kind, date, code, amount, bill and cheque data, bank and payment type, the
 * patient's MRN and names, a note, the hospital and the amount written out as text.
 */
using System;

namespace SyveRio.Shared
{
    public class PatientReceiptModel
    {
        public int Id { get; set; }
        public string Kind { get; set; }
        /// <summary>
        /// Date and Amount are nullable, so a receipt may lack them; other numbers default to 0.
        /// </summary>
        public DateTime? Date { get; set; }
        public string Code { get; set; }
        public decimal? Amount { get; set; }
        public string Auxiliary { get; set; }
        public int Bill { get; set; }
        public string ChequeNo { get; set; }
        public int Bank { get; set; }
        public int PaymentType { get; set; }
        public string Mrn { get; set; }
        public string PatientNameE { get; set; }
        public string PatientNameA { get; set; }
        public string Note { get; set; }
        public string Hospital { get; set; }
        public string TextOfAmount { get; set; }

    }
}
