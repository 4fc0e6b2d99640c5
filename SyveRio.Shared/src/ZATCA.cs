/*
 * Invoice key pairs, and a wrapper whose constructor starts the Invoices list empty rather than
 * null.
 */
namespace SyveRio.Shared
{
    public class ZatcaInvoice
    {
        public int? InvoiceSysKey { get; set; }
        public string? SourceKey { get; set; }
    }

    public class ZatcaInvoices
    {
        public ZatcaInvoices()
        {
            Invoices = new List<ZatcaInvoice>();
        }
        public List<ZatcaInvoice> Invoices { get; set; }
    }
}
