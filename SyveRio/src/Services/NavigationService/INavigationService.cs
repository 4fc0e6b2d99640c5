/*
 * Offers two navigation styles side by side. The first is page-type navigation: pages registered
 * by key through Configure, plain or modal pushes, and history edits by index or clear. The second
 * is route navigation through the Task methods. Confirm is awaitable and returns the choice as a
 * bool, while Alert returns nothing.
 */
using SyveRio.Helpers;

namespace SyveRio.Services.NavigationService
{
    public interface INavigationService
    {
        int Count { get; }

        Page CurrentPage { get; }

        void Configure(string key, Type pageType);

        void GoBack(bool modal = false);

        Task<bool> Confirm(string title, string message, string accept, string cancel);

        void Alert(string title, string message, string accept);

        /// <summary>
        /// HistoryBehavior defaults to HistoryBehavior.Default. The params array lets callers pass
        /// any number of untyped arguments, or none.
        /// </summary>
        void NavigateTo(Type pageType, HistoryBehavior historyBehavior = HistoryBehavior.Default, params object[] parameters);

        void NavigateToModal(Type type);

        void GoTo(Page page);

        void RemovePage(int index);

        void ClearHistory();

        void RefreshPages();

        /// <summary>
        /// Route based navigation.
        /// </summary>
        Task GoToAsync(string route);
        /// <summary>
        /// Route navigation that can carry named values. The dictionary is optional and may be
        /// null.
        /// </summary>
        Task NavigateToAsync(string route, IDictionary<string, object>? parameters = null);
    }
}
