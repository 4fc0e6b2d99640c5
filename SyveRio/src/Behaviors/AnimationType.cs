namespace SyveRio.Behaviors
{
    /// <summary>
    /// How a tapped view answers the tap before its command runs.
    /// </summary>
    public enum AnimationType
    {
        Scale,
        Fade
    }
}
