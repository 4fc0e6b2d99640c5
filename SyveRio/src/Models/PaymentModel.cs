/*
 * Carries the data for one payment: fees, transaction and agreement ids, payment type and view,
 * check-in, segment index, token, group and the checked-in services.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SyveRio.Shared;
using SyveRio.Shared.Enums;

namespace SyveRio.Models
{
    public class PaymentModel
    {
        public decimal Fees { get; set; }
        public string TransacationId { get; set; }
        public string AgreementId { get; set; }
        public PaymentType PaymentType{ get; set; }
        public PaymentView PaymentView { get; set; }
        public int Id { get; set; }
        public int? CheckIn { get; set; }
        public int? SelectedSegmentIndex { get; set; }
        public string Token { get; set; }
        public string Group { get; set; }
        public List<ServiceCheckIn> Services { get; set; }

    }
}
