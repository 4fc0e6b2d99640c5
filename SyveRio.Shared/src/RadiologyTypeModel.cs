/*
 * A radiology section with English and Arabic names and two boolean flags.
 */
namespace SyveRio.Shared
{
    public class RadiologyTypeModel : BaseModel
    {
        public string Section { get; set; }
        public string SectionArabic { get; set; }
        public bool SELLEZO1 { get; set; }
        public bool SELLEZO2 { get; set; }
    }
}
