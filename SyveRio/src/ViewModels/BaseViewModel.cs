/*
 * Base class for view models: it provides property change notification, a busy flag that shows a
 * modal loading page, a layout direction taken from the language setting, and connectivity toasts.
 * Derived setters call SetProperty, which stores the value, runs an optional callback and then
 * raises PropertyChanged. Each instance hooks the static connectivity event and unhooks it in its
 * finalizer. Any change short of full internet clears IsBusy on the main thread, and every change
 * shows a toast.
 */
using System;
using System.Collections.Generic;
using SyveRio.Helpers;
using SyveRio.Services.NavigationService;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using AiForms.Dialogs;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using SyveRio.Services;
using SyveRio.Views.Contents;
using SyveRio.Views.Dialogs;

namespace SyveRio.ViewModels
{
    public class BaseViewModel: INotifyPropertyChanged
    {

        private bool isrunning;
        protected readonly INavigationService NavigationService;

        private bool isNotConnected;
        public bool IsNotConnected
        {
            get => isNotConnected;
            set { SetProperty(ref isNotConnected, value); }
        }
        public bool IsConnected
        {
            get;set;
        }

        private FlowDirection _flowDirection;
        /// <summary>
        /// This is resolved from DependencyService as each instance is created; LoginCommand in the
        /// shell view model navigates through it.
        /// </summary>
        protected INavigationService navigationService = DependencyService.Get<INavigationService>();

        /// <summary>
        /// Holds the access state at construction and is refreshed on each connectivity event.
        /// </summary>
        private NetworkAccess accessType = Connectivity.Current.NetworkAccess;
        private readonly EventHandler<ConnectivityChangedEventArgs> connectivityChanged;
        public BaseViewModel()
        {
            // Only Arabic gives right-to-left; every other language gets left-to-right.
            FlowDirections = Settings.Language ==  SyveRio.Shared.LanguageType.Arabic
                ? FlowDirection.RightToLeft
                : FlowDirection.LeftToRight;
            // Every instance subscribes to this static event, so one connectivity change raises a
            // toast from each live view model. The handler holds the instance weakly, so the event
            // does not keep it alive and the finalizer can remove the handler.
            var self = new WeakReference<BaseViewModel>(this);
            connectivityChanged = (s, e) => { if (self.TryGetTarget(out var vm)) vm.Connectivity_ConnectivityChanged(s, e); };
            Connectivity.ConnectivityChanged += connectivityChanged;
        }
        string title = string.Empty;
        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        public FlowDirection FlowDirections
        {
            get => _flowDirection;
            set => SetProperty(ref _flowDirection, value);
        }

        private bool isBusy;

        public bool IsBusy
        {
            get => isBusy;

            set
            {
                // The async callback is run as a plain Action, so the setter returns before the
                // modal pages are pushed or popped. Setting true first pops every modal, then
                // pushes one LoadingIndicatorPage unless busy was cleared meanwhile, so only one
                // overlay is on the stack. Setting false pops the overlay, and leaves a dialog
                // shown over it.
                SetProperty(ref isBusy, value, onChanged: async () =>
                {
                    if (isBusy)
                    {
                        if (Shell.Current.Navigation.ModalStack.Count > 0)
                        {
                            while (Shell.Current.Navigation.ModalStack.Count > 0)
                                await Shell.Current.Navigation.PopModalAsync();
                        }
                        if (isBusy)
                            await Shell.Current.Navigation.PushModalAsync(new LoadingIndicatorPage());
                    }
                    else
                    {
                        // LastOrDefault yields null on an empty stack, which ends the loop, and
                        // several stacked loading pages are all removed.
                        while (Shell.Current.Navigation.ModalStack.LastOrDefault() is LoadingIndicatorPage)
                            await Shell.Current.Navigation.PopModalAsync();
                    }
                });
            }
        }

        /// <summary>
        /// Removal must pass the same delegate instance kept in connectivityChanged; a newly built
        /// lambda would not match, and the static event would keep the old handler.
        /// </summary>
        ~BaseViewModel()
        {
            Connectivity.ConnectivityChanged -= connectivityChanged;
        }

        /// <summary>
        /// Limited and lost access both clear IsBusy, posted to the main thread because its setter
        /// changes Shell's modal stack; a restored connection only shows a toast. Example: a drop
        /// to NetworkAccess.None or Local takes the second branch and shows the lost-connectivity
        /// message.
        /// </summary>
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            accessType = Connectivity.Current.NetworkAccess;
            if (e.NetworkAccess == NetworkAccess.ConstrainedInternet)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
                Toast.Instance.Show<ToastPage>(new { Message = "Internet access is available but is limited.", IntervalTime = 4500 });                
            }
            else if (e.NetworkAccess != NetworkAccess.Internet)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
                Toast.Instance.Show<ToastPage>(new { Message = "Whoops! application lost the connectivity", IntervalTime = 4500 });              
            }
            else if (e.NetworkAccess == NetworkAccess.Internet)
            {
                Toast.Instance.Show<ToastPage>(new { Message = "Application is connected again to the internet", IntervalTime = 4500 });
            }
        }

        /// <summary>
        /// This is null when the main page is not an AppShell.
        /// </summary>
        public AppShell AppShell => Application.Current.MainPage as AppShell;

        /// <summary>
        /// Compares with the default equality comparer; on a match nothing runs and false is
        /// returned. Otherwise the field is written and onChanged runs before PropertyChanged, so
        /// the callback already sees the new value, and true is returned. Example: setting IsBusy
        /// to true twice pushes one loading page, because the second call returns early.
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

        /// <summary>
        /// The same, for callers that give onChanged before the property name.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, Action changed,
            [CallerMemberName] string propertyName = "")
        {
            // Forwards to the first overload, so equality check, callback order and result are the
            // same.
            return SetProperty(ref backingStore, value, propertyName, changed);
        }

        /// <summary>
        /// Works like SetProperty but has no callback and returns nothing.
        /// </summary>
        protected void SetObservableProperty<T>(ref T field, T value,
       [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            OnPropertyChanged(propertyName);
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event on the calling thread, and does nothing when no handler is attached.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
