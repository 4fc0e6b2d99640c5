/*
 * Represents one quick-help tile with a name, image, target page and optional navigation argument,
 * and exposes a command that navigates for it. The command routes by IdItem: some ids open their
 * page without a login check, and the rest need Settings.IsLoggedIn or go to the login route.
 * After each route change it may send a messenger message carrying the navigation argument. Each
 * instance creates its own PaymentAPIService and resolves a navigation service from
 * DependencyService.
 */
using System;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Services.NavigationService;
using SyveRio.Services.PaymentService;

namespace SyveRio.Models
{
    public class QuickHelp

    {
        PaymentAPIService paymentService = new PaymentAPIService();
        public int IdItem { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public string Source { get; set; } 
        
        public bool Show { get; set; }
        public FlowDirection? FlowDirections { get; set; }

        public PageNames NavigatePage { get; set; }
        public object NavigationArgs { get; set; }
 

        public Command ImageCommand
        {
            get
            {
                // A new Command is built on every read. Parameters that are not QuickHelp are
                // ignored, and exceptions are caught and dropped.
                return new Command(async (item) =>
                {
                    if (item is QuickHelp quick)
                    { 
                        try
                        {
                                // Ids 9 to 14, 16 and 17 skip the login check, so IdItem 15 takes
                                // the logged-in path.
                                if (quick.IdItem is 9 or 10 or 11 or 12 or 13 or 14 or 16 or 17)
                                {
                                    if (quick.NavigationArgs is not null)
                                    {
                                        await Shell.Current.GoToAsync(quick.NavigatePage.ToString());
                                        WeakReferenceMessenger.Default.Send(new NavigationArgs(NavigationArgs));
                                    }
                                    else
                                    {
                                        await Shell.Current.GoToAsync(quick.NavigatePage.ToString());
                                    } 
                                }
                                else
                                {
                                    if (Settings.IsLoggedIn)
                                    {
                                            // Equals(18) is true only for a boxed int 18; a boxed
                                            // long 18 or the string "18" fails. This case sends a
                                            // fixed tuple of 18, 0 and an empty string rather than
                                            // the stored argument.
                                            if (quick.NavigationArgs != null && quick.NavigationArgs.Equals(18))
                                            {
                                                await Shell.Current.GoToAsync(quick.NavigatePage.ToString());
                                                WeakReferenceMessenger.Default.Send(new NavigationArgs(new Tuple<int, int, string>(18, 0, "")));

                                            }
                                            else if (quick.NavigationArgs is 20 or 21 or 22 or 23)
                                            {
                                                await Shell.Current.GoToAsync(quick.NavigatePage.ToString());
                                                WeakReferenceMessenger.Default.Send(new NavigationArgs(NavigationArgs));
                                            }
                                            else
                                            {
                                                await Shell.Current.GoToAsync(quick.NavigatePage.ToString());
                                                WeakReferenceMessenger.Default.Send(new NavigationArgs(NavigationArgs));
                                            }
                                    }
                                    else
                                    {
                                        // Logged-out users land on the login route, and
                                        // ShellNavigateBack carries the page to open afterwards.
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
