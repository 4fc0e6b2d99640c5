namespace SyveRio.Shared
{
    /// <summary>
    /// The server's answer to a request to submit a sick leave.
    /// </summary>
    public class SickLeaveResponseModel : BaseModel
    {
        public bool Status { get; set; }
        public string Message { get; set; }
    }
}
