/*
 * Request to check in selected services for a case visit, with a group, a payment source and each
 * service's id and quantity.
 */
using System.Collections.Generic;

namespace SyveRio.Shared
{
    public class ServicesCheckInModel
    {
        public int CaseVisitId { get; set; }
        public string Group { get; set; }
        public int SourcePayment { get; set; }
        /// <summary>
        /// Has no initializer, so it is null unless the sender supplies a list.
        /// </summary>
        public List<ServiceCheckIn> Services { get; set; }
    }

    public class ServiceCheckIn
    {
        public int Id { get; set; }
        public int Quantity { get; set; }
    }

}
