/*
 * Selects one patient by id, as an entry in MedicalFilterModel.filters.
 */
namespace SyveRio.Shared
{
    public class FilterModel
    {
        public int PatientId { get; set; }
    }
}
