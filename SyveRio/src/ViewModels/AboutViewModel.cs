/*
 * Backs an about screen: the constructor fills two fixed lists of AboutUsModel entries from
 * Display resource strings, and bound commands open a map, the phone dialer, an email draft or web
 * pages. Items holds three entries with Ids 1 to 3, which match the values SearchLocation tests
 * for. A view can therefore pass an entry's Id to pick its coordinates. The commands share no
 * state. Failures in the back and map commands are discarded, while the contact and social
 * commands show the exception message in an alert.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services;
using SyveRio.Views;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SyveRio.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        /// <summary>
        /// FillWhyUs writes itemsWhyUs directly, so filling it raises no change notification; this
        /// happens in the constructor, before a binding can read the property.
        /// </summary>
        private ObservableCollection<AboutUsModel> items;
        private ObservableCollection<AboutUsModel> itemsWhyUs;
        public ObservableCollection<AboutUsModel> Items
        {
            get => items;
            set
            {
                items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public ObservableCollection<AboutUsModel> ItemsWhyUs
        {
            get => itemsWhyUs;
            set
            {
                itemsWhyUs = value;
                OnPropertyChanged(nameof(ItemsWhyUs));
            }
        }

        /// <summary>
        /// Both lists are filled here, so bound views see them once the BindingContext is set.
        /// </summary>
        public AboutViewModel()
        {
            FillData();
            FillWhyUs();
        }

        /// <summary>
        /// Opens the Shell flyout menu instead of navigating back. Each read of this
        /// expression-bodied property, like the other commands, builds a new Command. Any
        /// exception, for example from a null Shell.Current, is dropped.
        /// </summary>
        public ICommand BackButtonCommand => new Command(() =>
        {
            try
            {
                Shell.Current.FlyoutIsPresented = true;
            }
            catch (Exception ex)
            {
            }
        });

        private void FillWhyUs()
        {
            try
            {
                // Six fixed entries with Ids 1 to 6, each pairing a heading with its text from the
                // Display resources.
                itemsWhyUs = new ObservableCollection<AboutUsModel>
                {
                    new AboutUsModel
                    {
                        Id = 1,
                        Name = Display.QUALIFIEDDOCTORS,
                        Description = Display.QualifiedDoctorsContent,
                    },
                    new AboutUsModel
                    {
                        Id = 2,
                        Name = Display.EMERGENCYSUPPORT,
                        Description = Display.EmergencySupportContent,
                    },
                    new AboutUsModel
                    {
                        Id = 3,
                        Name = Display.Yearsofexperience,
                        Description = Display.YearsofexperienceContent,
                    },
                    new AboutUsModel
                    {
                        Id = 4,
                        Name = Display.HappyPatients,
                        Description = Display.HappyPatientsContent,
                    },
                    new AboutUsModel
                    {
                        Id = 5,
                        Name = Display.HoursService,
                        Description = Display.HoursServiceContent,
                    },
                    new AboutUsModel
                    {
                        Id = 6,
                        Name = Display.HospitalRooms,
                        Description = Display.HospitalRoomsContent,
                    }
                };
            }
            catch (Exception ex)
            {

            }
        }

        private void FillData()
        {
            try
            {
                // Image holds an embedded resource path; the third entry sets no Description, so
                // its bound text stays null.
                Items = new ObservableCollection<AboutUsModel>
                {
                    new AboutUsModel
                    {
                        Id = 1,
                        Name = Display.SELLEZOKingFahad,
                        Image = "SyveRio.Resources.Images.smcone.png",
                        Description = Display.ContectTelphone
                    },
                    new AboutUsModel
                    {
                        Id = 2,
                        Name = Display.SELLEZOKingAbdullah,
                        Image = "SyveRio.Resources.Images.twosmc.png",
                        Description = Display.ContectTelphoneAbudall
                    },
                    new AboutUsModel
                    {
                        Id = 3,
                        Name = Display.SELLEZONorthernRingRoad,
                        Image = "SyveRio.Resources.Images.smcthree.png",
                    }
                };
            }
            catch (Exception ex)
            {

            }
        }
        public ICommand SearchLocation => new Command<object>(async args =>
        {
            try
            {
                double latitud = 0;
                double longitud = 0;
                string placeName = "";
                // args is compared as a boxed value: an int 1 or 2 selects the first two
                // coordinate sets, and anything else, including the string "1", falls to the
                // third. A null args throws here and is silently caught.
                if (args.Equals(1))
                {
                    latitud = 24.6804176;
                    longitud = 46.6874501;
                    placeName = Display.SELLEZOKingFahad;
                }
                else if (args.Equals(2))
                {
                    latitud = 24.7715623;
                    longitud = 46.7689316;
                    placeName = Display.SELLEZOKingAbdullah;
                }
                else
                {
                    latitud = 24.781492597241513;
                    longitud = 46.69372059696185;
                    placeName = Display.SELLEZONorthernRingRoad;
                }
                // If the device can open the comgooglemaps scheme, the query is sent as
                // q=latitude,longitude(name). For example, args 2 puts the second coordinate pair
                // and its label in that query. Otherwise it falls back to the platform map app.
                bool googlemaps = await Microsoft.Maui.ApplicationModel.Launcher.CanOpenAsync("comgooglemaps://");
                if (googlemaps)
                    await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync($"comgooglemaps://?q={latitud},{longitud}({placeName})");
                else
                    await Microsoft.Maui.ApplicationModel.Map.OpenAsync(latitud, longitud, new Microsoft.Maui.ApplicationModel.MapLaunchOptions { Name = placeName });
            }
            catch (Exception e)
            {
            }
        });

        /// <summary>
        /// args becomes the number via ToString; a null args or a device without dialer support
        /// ends in an alert.
        /// </summary>
        public ICommand Call => new Command<object>(async args =>
        {
            try
            {
                Microsoft.Maui.ApplicationModel.Communication.PhoneDialer.Open(args.ToString());
            }
            catch (Exception ex)
            {
                await Shell.Current.DisplayAlert("Error", ex.Message, "Cancel");
            }
        });

        public ICommand Email => new Command<object>(async args =>
        {
            try
            {
                // Composes a message to one fixed recipient with no subject or body.
                await Microsoft.Maui.ApplicationModel.Communication.Email.Default.ComposeAsync(new Microsoft.Maui.ApplicationModel.Communication.EmailMessage { To = new() { "info@clinic.example" } });
            }
            catch (Exception ex)
            {
                await Shell.Current.DisplayAlert("Error", ex.Message, "Cancel");
            }
        });

        public ICommand Facebook => new Command<object>(async args =>
        {
            try
            {
                // Opens the page through Browser.OpenAsync; errors such as no available browser
                // become an alert.
                await Browser.OpenAsync("https://www.facebook.com/ExampleMedicalCenter/");
            }
            catch (Exception ex)
            {
                await Shell.Current.DisplayAlert("Error", ex.Message, "Cancel");
            }
        });

        public ICommand Instagram => new Command<object>(async args =>
        {
            try
            {
                // Same pattern as the command above, for another page.
                await Browser.OpenAsync("https://www.instagram.com/ExampleMedicalCenter/");
            }
            catch (Exception ex)
            {
                await Shell.Current.DisplayAlert("Error", ex.Message, "Cancel");
            }
        });

        public ICommand Twitter => new Command<object>(async args =>
        {
            try
            {
                // Same pattern again, for a third page.
                await Browser.OpenAsync("https://twitter.com/ExampleMedicalCenter");
            }
            catch (Exception ex)
            {
                await Shell.Current.DisplayAlert("Error", ex.Message, "Cancel");
            }
        });
    }
}
