/*
 * Outcome of a service check-in, shaped like PaymentTransactionAction but without a payment URL.
 */
using SyveRio.Shared.Enums;
namespace SyveRio.Shared
{
    public class ServiceCheckInResponseModel : BaseModel
    {
        /// <summary>
        /// Fees and checkin default to 0 and transactionId to null, so only status, message and id
        /// are required.
        /// </summary>
        public ServiceCheckInResponseModel(PaymentTransactionStatus status, string message, int id, decimal fees = 0, int checkin = 0, string transactionId = null)
        {
            Status = status;
            Message = message;
            Id = id;
            Fees = fees;
            CheckIn = checkin;
            TransactionId = transactionId;
        }

        /// <summary>
        /// Setters are internal, so only code in this assembly can change these values after
        /// construction.
        /// </summary>
        public PaymentTransactionStatus Status { get; internal set; }
        public string Message { get; internal set; }
        public int Id { get; internal set; }
        public decimal Fees { get; internal set; }
        public int CheckIn { get; internal set; }
        public string TransactionId { get; internal set; }
    }
}
