/*
 * Three nullable identifying strings: mobile, national id and MRN.
 */
namespace SyveRio.Shared
{
    public class ValidateModel
    {
        public string? Mobile { get; set; }
        public string? NationalId { get; set; }
        public string? MRN { get; set; }
    }
}
