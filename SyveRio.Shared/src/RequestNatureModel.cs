namespace SyveRio.Shared
{
    /// <summary>
    /// A request category; RequestTypeModel rows point back to it by RequestNatureId.
    /// </summary>
    public class RequestNatureModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class RequestTypeModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int RequestNatureId { get; set; }
    }

    /// <summary>
    /// Contact-us request nature ids used to prefill the contact form.
    /// </summary>
    public enum RequestSubSubjectEnum
    {
        MakeAppointment = 1,
        Treatment = 2,
        MedicalCheckups = 3,
        UpdateInformation = 4
    }

    /// <summary>
    /// Contact-us request type ids used to prefill the contact form.
    /// </summary>
    public enum RequestTypeEnum
    {
        Suggestion = 1
    }
}
