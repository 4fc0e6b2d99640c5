namespace SyveRio.Shared
{
    /// <summary>
    /// The summary card of one patient's vital signs; values are display text.
    /// </summary>
    public class VitalSignBasicModel : BaseModel
    {
        public int PatientId { get; set; }
        public string? Name { get; set; }
        public string? Age { get; set; }
        public string? Height { get; set; }
        public string? Weight { get; set; }
        public string? BloodType { get; set; }
        public string? Image { get; set; }
    }
}
