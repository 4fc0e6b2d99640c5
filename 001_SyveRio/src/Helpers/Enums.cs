namespace SyveRio.Helpers
{
    /// <summary>
    /// ClearHistory makes the target page the only page in the navigation history.
    /// </summary>
    public enum HistoryBehavior
    {
        Default,
        ClearHistory
    }

    /// <summary>
    /// Branch ids as the server sends them: national is the virtual (telemedicine) branch, jeddah
    /// and riyadh are the two hospitals.
    /// </summary>
    public enum Branches
    {
        national = 10,
        jeddah = 11,
        riyadh = 12
    }

    public enum ToastIcon
    {
        Error = 1
    }

    /// <summary>
    /// Contact-us request nature ids used to prefill the contact form.
    /// </summary>
    public enum RequestSubSubjectEnum
    {
        MakeAppointment = 1,
        Treatment = 2
    }

    /// <summary>
    /// Contact-us request type ids used to prefill the contact form.
    /// </summary>
    public enum RequestTypeEnum
    {
        Suggestion = 1
    }
}
