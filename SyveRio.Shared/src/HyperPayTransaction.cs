/*
 * Holds the data for one payment transaction: a Guid id, the amount, the branch and person, a
 * resource key and description, the payer's name and email, and a transaction type code.
 */
using System;

namespace SyveRio.Shared
{
    public class HyperPayTransaction
    {
        /// <summary>
        /// Guid rather than an int, so ids can be created without a central counter.
        /// </summary>
        public Guid Id { get; set; }
        public decimal Amount { get; set; }
        public string Application { get; set; }
        public int BranchId { get; set; }
        public string PersonId { get; set; }
        public string ResourceKey { get; set; }
        public string ResourceDescription { get; set; }
        public string DeviceType { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int TransactionType { get; set; }
    }
}
