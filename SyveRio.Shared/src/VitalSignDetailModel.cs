/*
 * One vital sign reading: a code id, a description, the value as text and its date.
 */
namespace SyveRio.Shared
{
    public class VitalSignDetailModel
    {
        public int Id { get; set; }
        public int CodeId { get; set; }
        public string? Description { get; set; }
        public string? Value { get; set; }
        public DateTime Date { get; set; }
    }
}
