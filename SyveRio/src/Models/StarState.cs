/*
 * Three levels numbered 0 to 2, so default(StarState) is Empty.
 */
namespace SyveRio.Models
{
    public enum StarState
    {
        Empty,
        Half,
        Full
    }
}
