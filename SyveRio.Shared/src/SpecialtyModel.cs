/*
 * Specialty record whose constructor starts Branch as an empty id list and Locations as an empty
 * list, so neither is null when first built.
 */
using SyveRio.Shared;

namespace SyveRio.Shared
{
    public class SpecialtyModel : BaseModel
    {
        public SpecialtyModel()
        {
            Branch = new List<int>();
            Locations = new List<SpecialtyLocation>();
        }

        public int Id { get; set; }
        public string? Name { get; set; }

        public List<int> Branch { get; set; }

        public List<SpecialtyLocation> Locations { get; set; }
    }
}
