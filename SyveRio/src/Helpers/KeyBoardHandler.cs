/*
 * Hides the Shell tab bar while an input has focus and shows it again when focus leaves, through
 * two bindable commands. Each command sets the same flag on two pages: the page shown by the
 * current Shell section and the last page on the main page's navigation stack.
 */
using System.Linq;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;


namespace SyveRio.Helpers
{   
    public class KeyBoardHandler
    {
        /// <summary>
        /// Each read of this property builds a new Command instance.
        /// </summary>
        public ICommand InputFocusedCommand =>
            new Command(() =>
            {
                var currentPage = (Shell.Current?.CurrentItem?.CurrentItem as IShellSectionController)?.PresentedPage;
                var topPage = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();

                if (currentPage != null)
                    Shell.SetTabBarIsVisible(currentPage, false);
                if (topPage != null)
                    Shell.SetTabBarIsVisible(topPage, false);
            });

        public ICommand InputUnFocusedCommand =>
            new Command(() =>
            {
                var currentPage = (Shell.Current?.CurrentItem?.CurrentItem as IShellSectionController)?.PresentedPage;
                var topPage = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();

                if (currentPage != null)
                    Shell.SetTabBarIsVisible(currentPage, true);
                if (topPage != null)
                    Shell.SetTabBarIsVisible(topPage, true);
            });
    }
}
