/*
 * Request body for adding an amount to a patient's balance, with notes and a payment source code.
 */
namespace SyveRio.Shared
{
    public class AddBalanceModel
    {
        public int PatientId { get; set; }
        public decimal Amount { get; set; }
        public string Notes { get; set; }
        public int PaymentSource { get; set; }
    }
}
