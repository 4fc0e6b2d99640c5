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
}
