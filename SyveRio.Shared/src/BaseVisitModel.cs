/*
 * Abstract base for visit-related models that adds a doctor id, an image URL and a flag.
 */
namespace SyveRio.Shared
{
    public abstract class BaseVisitModel : BaseModel
    {
        public int DoctorId { get; set; }
        public string ImageURL { get; set; }
        public string Flag { get; set; }
    }
}
