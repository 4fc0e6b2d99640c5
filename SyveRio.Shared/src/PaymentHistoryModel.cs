using System;

namespace SyveRio.Shared
{
    /// <summary>
    /// One past payment as the payment history lists it.
    /// </summary>
    public class PaymentHistoryModel : BaseModel
    {
        public string? TransactionId { get; set; }
        public string? TransactionType { get; set; }
        public decimal Amount { get; set; }
        public DateTime Date { get; set; }
        public string? Doctor { get; set; }
        public string? Specality { get; set; }
        public string? Patient { get; set; }
        public string? StatusDescription { get; set; }
    }
}
