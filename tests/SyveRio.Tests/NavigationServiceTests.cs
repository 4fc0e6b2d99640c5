/*
 * Checks that NavigationService keeps its own page history when no MAUI Application is running.
 * Opening pages adds entries, RemovePage drops one by index, a ClearHistory navigation leaves only
 * the new page and GoBack pops the last one.
 */
using Microsoft.Maui.Controls;
using SyveRio.Helpers;
using SyveRio.Services.NavigationService;
using Xunit;

namespace SyveRio.Tests;

public class NavigationServiceTests
{
    [Fact]
    public void History_follows_the_pages_opened_and_ClearHistory_starts_it_anew()
    {
        // Without a running app the service keeps its history alone.
        var running = Application.Current;
        // The running app is put back in the finally block, so later tests still find it.
        Application.Current = null;
        try
        {
            INavigationService service = new NavigationService();
            service.NavigateTo(typeof(ContentPage));
            var second = new ContentPage();
            service.GoTo(second);
            Assert.Equal(2, service.Count);
            Assert.Same(second, service.CurrentPage);

            // Index 0 is the first page opened, so removing it leaves the second page as both the
            // only entry and the current one.
            service.RemovePage(0);
            Assert.Equal(1, service.Count);
            Assert.Same(second, service.CurrentPage);

            service.NavigateTo(typeof(ContentPage), HistoryBehavior.ClearHistory);
            Assert.Equal(1, service.Count);
            Assert.NotSame(second, service.CurrentPage);

            service.GoBack();
            Assert.Equal(0, service.Count);
        }
        finally
        {
            Application.Current = running;
        }
    }
}
