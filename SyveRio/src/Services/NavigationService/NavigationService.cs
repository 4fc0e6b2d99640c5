/*
 * Keeps its own history of the pages pushed through NavigateTo and GoTo, oldest first, next to the
 * navigation stack of the current shell or main page. NavigateTo and GoTo add a page to history
 * and hand it to Show, which pushes it and then removes any pages it replaces. GoBack, RemovePage
 * and ClearHistory take entries off history and the stack together. The route methods go through
 * Shell and leave history alone, and modal pages are never recorded.
 */
using Microsoft.Extensions.DependencyInjection;
using SyveRio.Helpers;

namespace SyveRio.Services.NavigationService
{
    /// <summary>
    /// Pushes pages on the current shell's stack and keeps the history of the pages it pushed:
    /// ClearHistory takes those pages off the stack, RefreshPages rebuilds the shell.
    /// </summary>
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Filled by Configure; a repeated key replaces the earlier type.
        /// </summary>
        readonly Dictionary<string, Type> pages = new Dictionary<string, Type>();
        readonly List<Page> history = new List<Page>();

        /// <summary>
        /// Null when there is neither a shell nor a main page, so callers use ?. and then do
        /// nothing.
        /// </summary>
        static INavigation Navigation => Shell.Current?.Navigation ?? Application.Current?.MainPage?.Navigation;

        public int Count => history.Count;

        /// <summary>
        /// The last page pushed through this service comes first, then the shell's current page,
        /// then the main page.
        /// </summary>
        public Page CurrentPage => history.LastOrDefault() ?? Shell.Current?.CurrentPage ?? Application.Current?.MainPage;

        public void Configure(string key, Type pageType)
        {
            pages[key] = pageType;
        }

        public void GoBack(bool modal = false)
        {
            // Modal pages never enter history, so only the modal stack is popped.
            if (modal)
            {
                Navigation?.PopModalAsync();
                return;
            }

            if (history.Count > 0)
            {
                history.RemoveAt(history.Count - 1);
            }
            Navigation?.PopAsync();
        }

        public Task<bool> Confirm(string title, string message, string accept, string cancel)
        {
            return CurrentPage.DisplayAlertAsync(title, message, accept, cancel);
        }

        public void Alert(string title, string message, string accept)
        {
            CurrentPage.DisplayAlertAsync(title, message, accept);
        }

        public void NavigateTo(Type pageType, HistoryBehavior historyBehavior = HistoryBehavior.Default, params object[] parameters)
        {
            var page = CreatePage(pageType, parameters);
            // A copy, taken only for ClearHistory. With history [A, B], navigating to C leaves
            // history as [C], and Show later removes A and B from the stack.
            var earlier = historyBehavior == HistoryBehavior.ClearHistory ? history.ToList() : new List<Page>();
            history.RemoveAll(earlier.Contains);
            history.Add(page);
            Show(page, earlier);
        }

        public void NavigateToModal(Type type)
        {
            Navigation?.PushModalAsync(CreatePage(type, Array.Empty<object>()));
        }

        public void GoTo(Page page)
        {
            history.Add(page);
            Show(page, new List<Page>());
        }

        public void RemovePage(int index)
        {
            var page = history[index];
            history.RemoveAt(index);
            // A page already gone from the stack, such as one the user popped, is only dropped
            // from history.
            if (Navigation?.NavigationStack.Contains(page) == true)
            {
                Navigation.RemovePage(page);
            }
        }

        public void ClearHistory()
        {
            // Removes from the end, so each index stays valid as the list shrinks.
            while (history.Count > 0)
            {
                RemovePage(history.Count - 1);
            }
        }

        public void RefreshPages()
        {
            // A new AppShell replaces every stack, so the recorded pages no longer belong to one.
            history.Clear();
            Application.Current.MainPage = new AppShell();
        }

        public Task GoToAsync(string route)
        {
            return Shell.Current.GoToAsync(route);
        }

        public Task NavigateToAsync(string route, IDictionary<string, object>? parameters = null)
        {
            return parameters is null ? Shell.Current.GoToAsync(route) : Shell.Current.GoToAsync(route, parameters);
        }

        /// <summary>
        /// Pages are built through the app's services when it has them, so injected constructors work.
        /// </summary>
        static Page CreatePage(Type type, object[] parameters)
        {
            // Without a handler there are no services, and the page type then needs a public
            // constructor that matches parameters exactly. ActivatorUtilities fills the remaining
            // constructor arguments from services.
            var services = Application.Current?.Handler?.MauiContext?.Services;
            return (Page)(services is null
                ? Activator.CreateInstance(type, parameters)
                : ActivatorUtilities.CreateInstance(services, type, parameters));
        }

        /// <summary>
        /// Pushes the page, then takes the pages it replaces off the stack.
        /// </summary>
        static async void Show(Page page, List<Page> replaced)
        {
            if (Navigation is not INavigation navigation)
            {
                return;
            }

            await navigation.PushAsync(page);
            // Runs after the push completes, so the new page is on screen before the replaced
            // pages below it are removed. Pages no longer on the stack are skipped.
            foreach (var old in replaced.Where(navigation.NavigationStack.Contains))
            {
                navigation.RemovePage(old);
            }
        }
    }
}
