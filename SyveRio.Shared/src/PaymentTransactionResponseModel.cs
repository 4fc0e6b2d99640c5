/*
 * Result of a payment transaction as reported back: status, description, amount, transaction and
 * reference ids, language and checkout time.
 */
using System;

namespace SyveRio.Shared
{
    public class PaymentTransactionResponseModel : BaseModel
    {
        public string Status { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Amount is a string here, so it must be parsed before use as a number.
        /// </summary>
        public string Amount { get; set; }
        public string TransactionId { get; set; }
        public LanguageType LanguageType { get; set; }
        public string ReferenceNumber { get; set; }
        public DateTime? CheckoutTime { get; set; }

    }
}
