using Plugin.ValidationRules;
using SyveRio.Helpers;
using SyveRio.Shared;

namespace SyveRio.ViewModels;

/// <summary>
/// Screen model for adding a new payment card. It currently holds no state or commands.
/// </summary>
public class NewPaymentCardPageViewModel : BaseViewModel
{
    public NewPaymentCardPageViewModel()
    {

    }
}
