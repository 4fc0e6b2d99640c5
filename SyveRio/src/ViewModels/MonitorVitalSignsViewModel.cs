/*
 * Supplies the static content of the vital-sign monitoring menu: a localized header and message
 * plus four QuickHelp tiles for blood sugar, blood pressure, weight and height. All four tiles
 * target the same page name and pass their own IdItem as NavigationArgs, so that number is what
 * tells the destination which measurement to track. Everything is built once in the constructor
 * from the Settings language and theme.
 */
using SyveRio.Helpers;
using SyveRio.Messages;
using Microsoft.Maui.ApplicationModel;
using SyveRio.Models;
using SyveRio.Resources;
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;

namespace SyveRio.ViewModels
{
    public class MonitorVitalSignsViewModel : BaseViewModel
    {
        /// <summary>
        /// The setter raises PropertyChanged only when the text actually changes.
        /// </summary>
        public string Message
        {
            get { return message; }
            set
            {
                if (message != value)
                {
                    message = value;
                    OnPropertyChanged(nameof(Message));
                }
            }
        }
        /// <summary>
        /// Starts as an empty string so a binding never reads null before the constructor sets the
        /// localized text.
        /// </summary>
        string message = "";

        public string Header
        {
            get { return header; }
            set
            {
                if (header != value)
                {
                    header = value;
                    OnPropertyChanged(nameof(Header));
                }
            }
        }
        string header = "";

        ObservableCollection<QuickHelp> items;

        /// <summary>
        /// Unlike Message and Header, this setter raises PropertyChanged on every assignment.
        /// </summary>
        public ObservableCollection<QuickHelp> Items
        {
            get => items;
            set
            {
                items = value;
                OnPropertyChanged("Items");
            }
        }

        /// <summary>
        /// IdItem and NavigationArgs carry the same number for each tile, e.g. the weight tile has
        /// 22 in both, and each image path includes the current ThemeName.
        /// </summary>
        void FillService()
        {
            Items = new ObservableCollection<QuickHelp>
            {
                new QuickHelp()
                {
                    IdItem = 20,
                    Name = Display.BloodSugar,
                    Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".diabetes.png",
                    NavigatePage = PageNames.trackmoniterVitalSigns,
                    NavigationArgs = 20
                },
                new QuickHelp()
                {
                    IdItem = 21,
                    Name = Display.BloodPressure,
                    Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".tonometer.png",
                    NavigatePage = PageNames.trackmoniterVitalSigns,
                    NavigationArgs = 21
                },
                new QuickHelp()
                {
                    IdItem = 22,
                    Name = Display.Weight,
                    Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".weighttrack.png",
                    NavigatePage = PageNames.trackmoniterVitalSigns,
                    NavigationArgs = 22
                },
                new QuickHelp()
                {
                    IdItem = 23,
                    Name = Display.Height,
                    Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".heighttrack.png",
                    NavigatePage = PageNames.trackmoniterVitalSigns,
                    NavigationArgs = 23
                }
            };
        }

        /// <summary>
        /// The language is read once here, so a later change to Settings.IsArabic only shows up in
        /// a new instance of this view model.
        /// </summary>
        public MonitorVitalSignsViewModel()
        {
            FillService();

            Header = Settings.IsArabic
                    ? "راقب مؤشراتك الصحية بسهولة!"
                    : "Track Your Health Easily!";

            Message = Settings.IsArabic
               ? "راقب مؤشراتك الحيوية بما في ذلك سكر الدم، وضغط الدم، والوزن، والطول. حافظ على صحتك من خلال تتبع سريع وسهل."
               : "Monitor key vital signs such as blood sugar, blood pressure, weight, and height. Stay on top of your well-being with quick and easy tracking.";
        }
    }
}
