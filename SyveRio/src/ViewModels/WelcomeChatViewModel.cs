using System;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Shared;

namespace SyveRio.ViewModels
{
    /// <summary>
    /// The contact hub: a new message, a medical check-up enquiry, an update of one's information
    /// (the contact form, prefilled with that request nature) and, signed in, one's conversations.
    /// </summary>
    public class WelcomeChatViewModel : BaseViewModel
    {
        public bool IsLoggedIn => Settings.IsLoggedIn;

        public ICommand MessageCommand => new Command(async () => await Shell.Current.GoToAsync(PageNames.complaints.ToString()));

        public ICommand MedicalCheckupsCommand => new Command(async () => await this.OpenContactUs(RequestSubSubjectEnum.MedicalCheckups));

        public ICommand UpdateInformationCommand => new Command(async () => await this.OpenContactUs(RequestSubSubjectEnum.UpdateInformation));

        public ICommand MyChatCommand => new Command(async () => await Shell.Current.GoToAsync(PageNames.chatting.ToString()));

        /// <summary>
        /// The form takes the nature and leaves the type to the person.
        /// </summary>
        private async Task OpenContactUs(RequestSubSubjectEnum nature)
        {
            await Shell.Current.GoToAsync(PageNames.complaints.ToString());
            WeakReferenceMessenger.Default.Send(new NavigationArgs(new Tuple<int, int, string>((int)nature, 0, "")));
        }
    }
}
