using System.Text.Json.Serialization;

namespace SyveRio.Shared
{
    /// <summary>
    /// No explicit values are given, so NA is 0 and the default. Reordering the members changes
    /// every number. Ok and BackHome are other names of OK, and CANCEL of No: the confirm dialog
    /// answers Ok or No.
    /// </summary>
    public enum PopupMessageDialogResult
    {
        NA,
        Cancel,
        Confirm,
        Yes,
        No,
        OK,
        Ok = OK,
        BackHome = OK,
        CANCEL = No
    }
}
