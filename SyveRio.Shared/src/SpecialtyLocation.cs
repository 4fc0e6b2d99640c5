/*
 * A branch's location text in two forms plus a map value.
 */
namespace SyveRio.Shared
{
    public class SpecialtyLocation
    {
        public int BranchId { get; set; }
        public string Location { get; set; }
        public string OtherLocation { get; set; }
        public string Map { get; set; }
    }
}
