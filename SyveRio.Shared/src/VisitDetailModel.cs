/*
 * Defines detail kinds Accordion (1) and Url (2), and a record with a key, title and result.
 */
namespace SyveRio.Shared
{
    public enum VisitDetailType
    {
        Accordion = 1,
        Url = 2
    }

    public class VisitDetailModel : BaseModel
    {
        public string? Key { get; set; }
        public string? Title { get; set; }
        public string? Result { get; set; }
    }
}
