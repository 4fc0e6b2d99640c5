/*
 * Holds one chat conversation entry for binding: its identifiers, subject, message text, type,
 * timestamps, status codes, unread badge count and a nested list of grouped chat details. Each
 * scalar property stores its value in a private field through SetProperty. SetProperty compares
 * the old and new values with the default equality comparer and raises PropertyChanged with the
 * caller's property name only when they differ. ChatDetailsList skips that check, and IsEnabled is
 * worked out from Status each time it is read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SyveRio.Shared.Enums;

namespace SyveRio.Models
{
   public class ChatOnlineModel:  INotifyPropertyChanged
    {
        private ObservableCollection<ChatGroupModel> chatDeatilsList;
        private int contactUsId; 
        private int? messageId;
        private string type;
        private string subject;
        private string message;
        private MessageType messageType;
        private DateTime createdOn;
        private int messageStatus;
        private int status;
        private int badge;

        public ChatOnlineModel()
        {
            
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

      
        public int ContactUsId
        {
            get => contactUsId;
            set => SetProperty(ref contactUsId , value);
        }

        public int? MessageId
        {
            get => messageId;
            set => SetProperty(ref messageId , value);
        }
    
        public string Type
        {
            get => type;
            set => SetProperty(ref type , value);
        }
    
        public string Subject
        {
            get => subject;
            set => SetProperty(ref subject , value);
        }
    
        public string Message
        {
            get => message;
            set => SetProperty(ref message , value);
        }
    
        public MessageType MessageType
        {
            get => messageType;
            set => SetProperty(ref messageType , value);
        }

        public DateTime CreatedOn
        {
            get => createdOn;
            set => SetProperty(ref createdOn , value);
        }
    
        public int MessageStatus
        {
            get => messageStatus;
            set => SetProperty(ref messageStatus , value);
        }

        public int Status
        {
            get => status;
            set => SetProperty(ref status , value);
        }   public int Badge
        {
            get => badge;
            set => SetProperty(ref badge , value);
        }  
        
        
        /// <summary>
        /// Computed on each read from Status: a Status of 5 gives false, and any other value,
        /// including the default 0, gives true. It raises no change event of its own, so a binding
        /// does not learn of a new value when Status changes.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                if (Status == 5)
                    return false;
                return true;
            }   
            
        }

        /// <summary>
        /// Assigning raises a ChatDetailsList change even when the same collection instance is set
        /// again, because no equality check is made.
        /// </summary>
        public ObservableCollection<ChatGroupModel> ChatDetailsList
        {
            get => chatDeatilsList;
            set
            {
                chatDeatilsList = value;
                OnPropertyChanged("ChatDetailsList");
            }
        }
        
        
        /// <summary>
        /// Returns true only when the value changed. onChanged runs after the field is written and
        /// before PropertyChanged fires, so handlers see the new value. For example, setting Badge
        /// from 3 to 3 returns false and raises nothing.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
