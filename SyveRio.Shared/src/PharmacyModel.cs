/*
 * One medicine's availability at a branch, with location text in English and Arabic, a row index
 * and a group value.
 */
namespace SyveRio.Shared
{
    public class PharmacyModel
    {
        public long RowIndex { get; set; }
        public int BranchId { get; set; }
        public string Medicine { get; set; }
        public string LocationEnglishDescription { get; set; }
        public string LocationArabicDescription { get; set; }
        public bool Availability { get; set; }
        public string GroupValue { get; set; }
    }
}
