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
}
