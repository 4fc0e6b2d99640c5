namespace SyveRio.Shared
{
    /// <summary>
    /// An id with its name, for pick lists; ToString returns Name so a picker shows it.
    /// </summary>
    public class LookupModel : BaseModel
    {
        public int Id { get; set; }
        public string? Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
