/*
 * Represents one tappable tile with a name, image, badge count and target page, plus a command
 * that carries out the navigation. The badge notifies bound views through SetProperty, which
 * raises PropertyChanged only when the value changes. When the command runs, it routes by the
 * tile's IdItem: some ids navigate directly, and the rest need a logged-in user or are sent to the
 * login route first. The navigation service is resolved from DependencyService when the instance
 * is created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Services.NavigationService;

namespace SyveRio.Models
{
    public class ItemsDisplay : INotifyPropertyChanged
    {
        public int IdItem { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public string Source { get; set; } 
        
        public bool Show { get; set; }
        public FlowDirection? FlowDirections { get; set; }

        int badge;

        public int Badge
        {
            get { return badge; }
            set { SetProperty(ref badge, value); }
        }


        public PageNames NavigatePage { get; set; }

        public object NavigationArgs { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T backingStore, T value,
          [CallerMemberName]string propertyName = "",
          Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Each read builds a new Command. The parameter must be an ItemsDisplay or nothing
        /// happens, and any exception thrown while navigating is caught and ignored.
        /// </summary>
        public Command ImageCommand
        {
            get
            {
                return new Command(async (item) =>
                {
                    if (item is ItemsDisplay quick)
                    {
                        try
                        {
                            // Ids 4 to 8 skip the login check; for example, IdItem 6 goes straight
                            // to the route named by NavigatePage.ToString().
                            if (quick.IdItem is 4 or 5 or 6 or 7 or 8)
                            {
                                if (quick.NavigationArgs is not null)
                                {
                                    await Shell.Current.GoToAsync(quick.NavigatePage.ToString());
                                    // The NavigationArgs message is sent only after the awaited
                                    // route change has finished.
                                    WeakReferenceMessenger.Default.Send(new NavigationArgs(NavigationArgs));
                                }
                                else
                                {
                                    await Shell.Current.GoToAsync(quick.NavigatePage.ToString());                              
                                }
                            }
                            else
                            {
                                // Any other id, such as 2 or 9, needs Settings.IsLoggedIn. Without
                                // it the user is sent to the login route, and a ShellNavigateBack
                                // message carries the page to return to.
                                if (Settings.IsLoggedIn)
                                {
                                    await Shell.Current.GoToAsync(quick.NavigatePage.ToString());
                                }
                                else
                                {
                                    await Shell.Current.GoToAsync("login");
                                    WeakReferenceMessenger.Default.Send(new ShellNavigateBack(NavigatePage));
                                }
                            }

                        }
                        catch (Exception)
                        {

                        }
                    }
                });
            }
        }
        protected INavigationService navigationService = DependencyService.Get<INavigationService>();
    }
}
