using CommunityToolkit.Maui.Core.Extensions;
using Plugin.ValidationRules;
using SharedLibrary.Models.Requests;
using SyveRio.Enums;
using SyveRio.Helpers;
using SyveRio.Services.CardPaymentServices;
using SyveRio.Shared;
using SyveRio.ValidationRules;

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
