/*
 * Carries a specialty id string and a byte-sized branch number.
 */
namespace SyveRio.Models
{
    public class  NavigatedToSpecialtyModel
    {
        public string SpecialtyId {get; set;}
        public byte Branch {get; set;}
    }
}
