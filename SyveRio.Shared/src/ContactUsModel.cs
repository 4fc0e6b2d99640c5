namespace SyveRio.Shared
{
    /// <summary>
    /// A contact-us request as the form sends it.
    /// </summary>
    public class ContactUsModel : BaseModel
    {
        public int ContactUsTypeId { get; set; }
        public int ContactNatureId { get; set; }
        public string? Name { get; set; }
        public string? Email { get; set; }
        public string? Message { get; set; }
        public string? MobileNumber { get; set; }
        public string? Subject { get; set; }
        public LanguageType LanguageType { get; set; }
        public int? PatientId { get; set; }
        public DeviceToken? DeviceToken { get; set; }
    }

    /// <summary>
    /// A request nature in both languages; Group is the contact-us group it belongs to.
    /// </summary>
    public class ContactUsNature
    {
        public int Id { get; set; }
        public int Group { get; set; }
        public string? Name { get; set; }
        public string? ArabicName { get; set; }
    }

    /// <summary>
    /// A request type in both languages under one request nature.
    /// </summary>
    public class ContactUsType
    {
        public int Id { get; set; }
        public int ContactUsNatureId { get; set; }
        public string? Name { get; set; }
        public string? ArabicName { get; set; }
    }
}
