/*
 * Builds the list of service tiles for the services tab. When the appearing command runs, it
 * copies Settings.IsLoggedIn into Showlogin, and then FillService replaces Items with a new
 * collection of eight QuickHelp entries. Each entry carries a localized name, a theme-based image
 * path, a target page and, for two of them, a navigation argument. Assigning Items raises a change
 * notification, so bound views pick up the whole new collection. Showlogin is the only state
 * shared between the command and the list builder.
 */
using SyveRio.Helpers;
using SyveRio.ViewModels;
using SyveRio.Views;
using SyveRio.Models;
using SyveRio.Shared;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Web;
using System.Windows.Input;

namespace SyveRio.ViewModels
{
    /// <summary>
    /// Services tab view model. The list is rebuilt on every appearance so login state, theme and
    /// language are current.
    /// </summary>
    public class ServicesViewModel : BaseViewModel
    {
        /// <summary>
        /// No constructor assigns this field, so Items stays null until the appearing command first
        /// runs FillService.
        /// </summary>
        private ObservableCollection<QuickHelp> items;
        /// <summary>
        /// Its value is copied into the Show flag of the last two entries. Changing it later
        /// without calling FillService again leaves those two tiles as they were.
        /// </summary>
        private bool showlogin;

        /// <summary>
        /// Showlogin must be set before FillService, because the last two entries copy its value at
        /// build time.
        /// </summary>
        public ICommand OnAppearingCommand => new Command(async () =>
        {
            // Exceptions from reading settings or building the list are caught and dropped. The
            // new collection is only assigned once it is fully built, so a failure leaves Items
            // holding its previous collection, or null on the first run.
            try { 
                // Both branches come down to assigning Settings.IsLoggedIn, and the setter raises
                // a change notification even when the value is unchanged.
                if (Settings.IsLoggedIn)
                {
                    Showlogin = true;
                }
                else
                {
                    Showlogin = false;
                }
                FillService();
            }
            catch (Exception ex)
            {

            }
        });
        public ObservableCollection<QuickHelp> Items
        {
            get => items;
            set
            {
                // There is no equality check, so assigning the same collection instance still
                // raises a notification.
                items = value;
                OnPropertyChanged(nameof(Items));
            }
        }
        public bool Showlogin
        {
            get => showlogin;
            set
            {
                // As with Items, the setter notifies on every assignment, including repeated
                // writes of the same value.
                showlogin = value;
                OnPropertyChanged(nameof(Showlogin));
            }
        }
        /// <summary>
        /// Every entry takes its image path from Settings.ThemeName, so for "dark" the path is
        /// SyveRio.Resources.Images.dark.paymentcards.png. Flow direction follows
        /// Settings.IsArabic. Payment cards and balance are shown only when signed in.
        /// </summary>
        private void FillService()
        {
            // The whole collection is replaced rather than edited in place, so the view gets a
            // single Items change instead of per-item collection events. For example, with
            // Showlogin false, the payment cards and balance entries get Show false, leaving six
            // of the eight entries with Show true.
            Items = new ObservableCollection<QuickHelp> () {
           new QuickHelp {IdItem = 9,
                    Name=Resources.Display.MyDoctor,
                    Image = $"SyveRio.Resources.Images.{Settings.ThemeName}.serachdoctor.png",
                    NavigatePage = PageNames.mydoctor,
                    Show = true,FlowDirections = Settings.IsArabic?FlowDirection.RightToLeft:FlowDirection.LeftToRight
                },
           new QuickHelp {IdItem = 10,
                    Name=Resources.Display.FindDoctor,
                    Image = $"SyveRio.Resources.Images.{Settings.ThemeName}.serachdoctor.png",
                    NavigatePage = PageNames.searchspecialty,
                    Show = true,FlowDirections = Settings.IsArabic?FlowDirection.RightToLeft:FlowDirection.LeftToRight
                },

            new QuickHelp {IdItem = 11, Name=Resources.Display.CheckEligibility,
                    Image = $"SyveRio.Resources.Images.{Settings.ThemeName}.insuranceverification.png",
                    NavigatePage = PageNames.checkEligibility,
                    Show = true,FlowDirections = Settings.IsArabic?FlowDirection.RightToLeft:FlowDirection.LeftToRight
                },
            new QuickHelp {IdItem = 12, Name=Resources.Display.Requestreport,
                    Image = $"SyveRio.Resources.Images.{Settings.ThemeName}.requestmedicalreport.png",
                    NavigatePage = PageNames.complaints,NavigationArgs = 18,
                     Show = true,FlowDirections = Settings.IsArabic?FlowDirection.RightToLeft:FlowDirection.LeftToRight
                },
             new QuickHelp {IdItem = 13, Name=Resources.Display.ChildVaccine,
                    Image = $"SyveRio.Resources.Images.{Settings.ThemeName}.childvaccines.png",
                    NavigatePage = PageNames.medicalchildVaccine,
                    Show = true,FlowDirections = Settings.IsArabic?FlowDirection.RightToLeft:FlowDirection.LeftToRight
                },
              new QuickHelp {IdItem = 14, Name=Resources.Display.Pharmacy,
                    Image = $"SyveRio.Resources.Images.{Settings.ThemeName}.medicationavailability.png",
                    NavigatePage = PageNames.pharmacy,
                    Show = true,FlowDirections = Settings.IsArabic?FlowDirection.RightToLeft:FlowDirection.LeftToRight
                },
            new QuickHelp {IdItem = 15, Name=Resources.Display.PaymentCards,
                    Image = $"SyveRio.Resources.Images.{Settings.ThemeName}.paymentcards.png",
                    NavigationArgs = 3,
                    NavigatePage =PageNames.paymentcards,
                    Show = Showlogin,
                    FlowDirections = Settings.IsArabic?FlowDirection.RightToLeft:FlowDirection.LeftToRight
                }, 
            new QuickHelp {IdItem = 17, Name=Resources.Display.MyBalance,
                    Image = $"SyveRio.Resources.Images.{Settings.ThemeName}.mybalance.png",
                    NavigatePage =PageNames.balance,
                    Show = Showlogin,
                    FlowDirections = Settings.IsArabic?FlowDirection.RightToLeft:FlowDirection.LeftToRight
                }};
        }
    }
}
