/*
 * Outcome of a payment action: a status, a message, an id, fees, a check-in value, an optional
 * transaction id and a payment URL.
 */
using SyveRio.Shared.Enums;
namespace SyveRio.Shared
{
    public class PaymentTransactionAction : BaseModel
    {
        /// <summary>
        /// Fees and checkin default to 0 and transactionId to null, so a caller can report just a
        /// status, message and id.
        /// </summary>
        public PaymentTransactionAction(PaymentTransactionStatus status, string message, int id, decimal fees = 0, int checkin = 0, string transactionId = null)
        {
            Status = status;
            Message = message;
            Id = id;
            Fees = fees;
            CheckIn = checkin;
            TransactionId = transactionId;
        }

        /// <summary>
        /// Setters are internal, so code outside this assembly can read these values but not change
        /// them after construction.
        /// </summary>
        public PaymentTransactionStatus Status { get; internal set; }
        public string Message { get; internal set; }
        public int Id { get; internal set; }
        public decimal Fees { get; internal set; }
        public int CheckIn { get; internal set; }
        public string TransactionId { get; internal set; }
        /// <summary>
        /// Only PaymentURL has a public setter, so it can be filled in after the object is built.
        /// </summary>
        public string PaymentURL { get; set; }
    }
}
