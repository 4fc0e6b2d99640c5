namespace SyveRio.Shared
{
    /// <summary>
    /// Pairs a facility id with its display name.
    /// </summary>
    public class DoctorFacility
    {
        public int FacilityId { get; set; }
        public string FacilityName { get; set; }
    }
}
