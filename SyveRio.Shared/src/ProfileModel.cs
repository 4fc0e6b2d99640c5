using System;

namespace SyveRio.Shared
{
    /// <summary>
    /// The registration and profile form: what the profile rule checks and the server stores.
    /// </summary>
    public class ProfileModel : BaseModel
    {
        public int? Id { get; set; }
        public string? UserName { get; set; }
        public string? FirstName { get; set; }
        public string? FamilyName { get; set; }
        public string? Email { get; set; }
        public string? MobileNumber { get; set; }
        public string? NationalId { get; set; }
        public string? Password { get; set; }
        public string? ConfirmPassword { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public Gender? Gender { get; set; }
    }
}
