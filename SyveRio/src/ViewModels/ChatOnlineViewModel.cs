/*
 * Lists the signed-in person's support conversations through one shared instance, which the page
 * and the chat push handler both use. ReadChats fills ChatOnline and raises IsValue while it
 * works, and a push message rereads it on the main thread. The commands open a conversation's
 * details, passing it as the "chat" query value, or open the complaints page to start a new one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using AiForms.Dialogs;
using Microsoft.Maui.Controls;
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Services.ChatOnlineService;
using SyveRio.Views.Dialogs;

namespace SyveRio.ViewModels
{
    /// <summary>
    /// The signed-in person's support conversations. One instance serves the page and the push
    /// messages, so a new reply refreshes the list on show.
    /// </summary>
    public class ChatOnlineViewModel : BaseViewModel
    {
        /// <summary>
        /// Created on first use of Instance and kept for the app's lifetime.
        /// </summary>
        private static ChatOnlineViewModel instance;
        private readonly IChatService chatService = DependencyService.Get<IChatService>();
        private ObservableCollection<ChatOnlineModel> chatOnline;
        private bool isValue;

        public static ChatOnlineViewModel Instance => instance ??= new ChatOnlineViewModel();

        public ObservableCollection<ChatOnlineModel> ChatOnline
        {
            get => this.chatOnline;
            set => this.SetProperty(ref this.chatOnline, value);
        }

        /// <summary>
        /// True while the conversations load; the page hides its content meanwhile.
        /// </summary>
        public bool IsValue
        {
            get => this.isValue;
            set => this.SetProperty(ref this.isValue, value);
        }

        public ICommand RefreshCommand => new Command(async () => await this.ReadChats());

        /// <summary>
        /// The key "chat" must match what ChatDetailsViewModel.ApplyQueryAttributes reads.
        /// </summary>
        public ICommand ChatDetailsCommand => new Command<ChatOnlineModel>(async chat =>
            await Shell.Current.GoToAsync(PageNames.chattingdetails.ToString(), new Dictionary<string, object> { { "chat", chat } }));

        public ICommand NewMessageCommand => new Command(async () => await Shell.Current.GoToAsync(PageNames.complaints.ToString()));

        /// <summary>
        /// A chat push message: the conversations are read again.
        /// </summary>
        public void HandleChatMessage(ref Dictionary<string, string> data)
        {
            // Marshalled to the main thread because pushes can arrive on another thread and
            // ReadChats replaces the bound collection.
            MainThread.BeginInvokeOnMainThread(async () => await this.ReadChats());
        }

        private async Task ReadChats()
        {
            // For a guest, nothing is read and the current list stays.
            if (!Settings.IsLoggedIn)
                return;
            try
            {
                // Set before the call and cleared in finally, so a failure never leaves the page
                // hidden.
                this.IsValue = true;
                // Replacing the whole collection raises one property change rather than one change
                // per item.
                this.ChatOnline = new ObservableCollection<ChatOnlineModel>(await this.chatService.ReadChatsOnline());
            }
            catch (Exception)
            {
                Toast.Instance.Show<ToastPage>(new
                {
                    Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                    Duration = 7000
                });
            }
            finally
            {
                this.IsValue = false;
            }
        }
    }
}
