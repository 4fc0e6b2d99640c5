/*
 * A payer with an id and English and Arabic names.
 */
namespace SyveRio.Shared
{
    public class PayerModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string ArabicName { get; set; }

    }
}
