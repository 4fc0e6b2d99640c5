/*
 * Plain pair of nullable user name and password strings.
 */
namespace SyveRio.Shared
{
    public class UserModel
    {
        public string? UserName { get; set; }
        public string? Password { get; set; }
    }
}
