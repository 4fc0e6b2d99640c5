/*
 * Saved payment card with a string id, card number, token, agreement id and a PaymentCardType of
 * MasterCard, VisaCard or MadaCard.
 */
using SyveRio.Shared.Enums;

namespace SyveRio.Shared
{
    public class UserCards : BaseModel
    {
        public string? Id { get; set; }
        public string? CardNumber { get; set; }
        public PaymentCardType CardType { get; set; }
        public string? Token { get; set; }

        public string? AgreementId { get; set; }
    }
}
