/*
 * Shows one support conversation received through Shell navigation and lets the user reply.
 * ApplyQueryAttributes takes the conversation and starts loading its messages. SendCommand posts a
 * reply with the current local time and reloads the messages when the server accepts it. Errors
 * from sending appear as toasts, while errors from loading are ignored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AiForms.Dialogs;
using Microsoft.Maui.Controls;
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Services.ChatOnlineService;
using SyveRio.Shared;
using SyveRio.Views.Dialogs;

namespace SyveRio.ViewModels
{
    /// <summary>
    /// One support conversation: its messages, and the person's reply while it is open.
    /// </summary>
    public class ChatDetailsViewModel : BaseViewModel, IQueryAttributable
    {
        private readonly IChatService chatService = DependencyService.Get<IChatService>();
        private ChatOnlineModel chat;
        private ObservableCollection<Models.ChatDetailModel> messages;
        private string message;

        public ChatOnlineModel Chat
        {
            get => this.chat;
            set => this.SetProperty(ref this.chat, value);
        }

        public ObservableCollection<Models.ChatDetailModel> Messages
        {
            get => this.messages;
            set => this.SetProperty(ref this.messages, value);
        }

        public string Message
        {
            get => this.message;
            set => this.SetProperty(ref this.message, value);
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Expects the key "chat", which ChatOnlineViewModel's ChatDetailsCommand supplies; a
            // value of another type gives null.
            this.Chat = query["chat"] as ChatOnlineModel;
            // Not awaited, so navigation finishes while the messages load; ReadMessages catches
            // its own errors.
            _ = this.ReadMessages();
        }

        /// <summary>
        /// A closed conversation takes no reply, nor does an empty one.
        /// </summary>
        public ICommand SendCommand => new Command(async () =>
        {
            if (!this.Chat.IsEnabled || string.IsNullOrWhiteSpace(this.Message))
                return;
            try
            {
                // Only a true result clears the box and reloads; on false the typed text stays for
                // another try.
                if (await this.chatService.AddChatMessage(this.Chat.ContactUsId, this.Message, DateTime.Now))
                {
                    this.Message = string.Empty;
                    await this.ReadMessages();
                }
            }
            catch (HttpValidationException ex)
            {
                // Shows the server's first validation error, or no text if the list is empty.
                Toast.Instance.Show<ToastPage>(new { Message = ex.Errors.FirstOrDefault()?.Error, Duration = 7000 });
            }
            catch (Exception)
            {
                Toast.Instance.Show<ToastPage>(new
                {
                    Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                    Duration = 7000
                });
            }
        });

        private async Task ReadMessages()
        {
            try
            {
                // A new collection replaces the old one. On any error the previous messages stay
                // as they were.
                this.Messages = new ObservableCollection<Models.ChatDetailModel>(await this.chatService.ReadChatDetails(this.Chat.ContactUsId));
            }
            catch (Exception)
            {
            }
        }
    }
}
