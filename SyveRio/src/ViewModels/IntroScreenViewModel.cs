/*
 * Runs a three-page onboarding carousel. The constructor fills IntroScreens with three localized
 * screens, the view binds Position to the carousel, and NextCommand either moves Position forward
 * or, on the last page, replaces the main page with AppShell. Position's setter keeps ButtonText
 * in step with the page, so the button reads Start exactly when pressing it will leave the intro.
 */
using SyveRio.Models;
using SyveRio.Views;
using SyveRio.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace SyveRio.ViewModels
{
    public class IntroScreenViewModel : BaseViewModel
    {
        /// <summary>
        /// String holding text for next / start button.
        /// </summary>
        private string _buttonText = Resources.Display.Next;

        /// <summary>
        /// Gets/sets collection of IntroScreen.
        /// </summary>
        public ObservableCollection<IntroScreenModel> IntroScreens { get; set; } = new ObservableCollection<IntroScreenModel>();

        /// <summary>
        /// Gets/sets value of current selected intro screen index.
        /// </summary>
        private int _position;
        public int Position
        {
            get => _position;
            // The callback passed to SetProperty picks the label from the new value. With three
            // screens, Position 2 gives Start, while 0 and 1 give Next.
            set => SetProperty(ref _position, value, () =>
            {
                if (value == IntroScreens.Count - 1)
                {
                    ButtonText = Resources.Display.Start;
                }
                else
                {
                    ButtonText = Resources.Display.Next;
                }
            });
        }

        /// <summary>
        /// Gets/sets string holding text for next / start button.
        /// </summary>
        public string ButtonText
        {
            get => _buttonText;
            set => SetProperty(ref _buttonText, value);
        }

        /// <summary>
        /// The order of these adds is the carousel order. The count of three is what makes index 2
        /// the last page, both for the Position setter and for NextCommand.
        /// </summary>
        public IntroScreenViewModel()
        {
            IntroScreens.Add(new IntroScreenModel
            {
                IntroTitle = Resources.Display.TheSymboloftrust,
                IntroDescription = Resources.Display.TheSymboloftrust1,
                IntroImage = "smcserviceswithcolorlight"
            });
            IntroScreens.Add(new IntroScreenModel
            {
                IntroTitle = Resources.Display.EMERGENCYSUPPORT,
                IntroDescription = Resources.Display.EMERGENCYSUPPORT1,
                IntroImage = "emergencyintro"
            });
            IntroScreens.Add(new IntroScreenModel
            {
                IntroTitle = Resources.Display.QUALIFIEDDOCTORS,
                IntroDescription = Resources.Display.QUALIFIEDDOCTORS1,
                IntroImage = "qualified"
            });
        }

        public ICommand NextCommand => new Command(async () =>
        {
            try
            {
                // The test uses >= rather than ==, so a Position at or past the last index ends
                // the intro. Any earlier index moves one page forward, which also updates
                // ButtonText through the Position setter.
                if (Position >= IntroScreens.Count - 1)
                {
                    Application.Current.MainPage = new AppShell();
                }
                else
                {
                    Position += 1;
                }
            }
            catch (Exception exc)
            {

            }
        });
    }
}
