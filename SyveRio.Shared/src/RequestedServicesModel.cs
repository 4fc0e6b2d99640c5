/*
 * One requested service for a visit: id, name, group and display group, quantity, message,
 * confirmation text, and whether it is enabled and needs approval.
 */
namespace SyveRio.Shared
{
    public class RequestedServicesModel : BaseModel
    {
        public int Id { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Enabled and NeedApproval default to false, so a service counts as disabled and
        /// unapproved unless set.
        /// </summary>
        public bool Enabled { get; set; }
        public bool NeedApproval { get; set; }
        public string ServiceName { get; set; }
        public int ServiceId { get; set; }
        public string Group { get; set; }
        public string GroupDisplay { get; set; }
        public int Quantity { get; set; }
        public string Confirmation { get; set; }
    }
}
