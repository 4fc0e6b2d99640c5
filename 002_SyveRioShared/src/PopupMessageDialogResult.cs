using System.Text.Json.Serialization;

namespace SyveRio.Shared
{
    /// <summary>
    /// No explicit values are given, so NA is 0 and the default. Reordering the members changes
    /// every number.
    /// </summary>
    public enum PopupMessageDialogResult
    {
        NA,
        Cancel,
        Confirm,
        Yes,
        No,
        OK
    }
}
