/*
 * Covers the language switch and the work the app does without a user action: general settings
 * fetched at start, caches cleared on sign-out, a toast when the network drops, a screen's view
 * model freed after the user leaves it, and sign-out when the server rejects the session. Expected
 * Arabic labels come from the Display resources for ar-EG, so the tests follow the resource files
 * rather than fixed strings. Several tests reach past the screen text into Settings, the
 * application resources or the garbage collector.
 */
using System.Globalization;
using Microsoft.Maui.Controls;
using SyveRio.Helpers;
using SyveRio.Resources;
using Xunit;

namespace SyveRio.Tests;

/// <summary>
/// The language switch, and the work the app does on its own: the general settings at start, the caches it clears,
/// the message when the phone has no connection, and the sign-out when the server no longer knows the session.
/// </summary>
public class LanguageTests : AppTest
{
    [Fact]
    public async Task Switching_to_Arabic_shows_Arabic_right_to_left_and_reloads_the_specialties_in_Arabic()
    {
        await HomeAsync();
        await TapAsync("Find a doctor");
        await Phone.WaitForAsync(s => s.Contains($"item: {Store.D.Specialties[0].Name}"));
        await TapAsync("More", "tab");
        await TapAsync("Settings");
        // The settings switch has no label, so Find locates it by kind and the tap goes to its
        // index.
        var screen = await Phone.RunAsync($"tap {Find(await Phone.ScreenAsync(), "", "switch")}");

        var arabic = new CultureInfo("ar-EG");
        // The home tab label is read from the resources in Arabic.
        Assert.Contains($"tab: [{Display.ResourceManager.GetString(nameof(Display.Home), arabic)}]", screen);
        Assert.Equal(FlowDirection.RightToLeft, (await Phone.PageAsync()).FlowDirection);
        // The app font resource changes with the language.
        Assert.Equal("Ducowheadlinearbic", await Phone.OnUi(() => Application.Current.Resources["AppFontFamily"]));

        await TapAsync(Display.ResourceManager.GetString(nameof(Display.FindDoctor), arabic));
        // Specialties come back under their Arabic names, which shows the list was fetched again
        // rather than kept.
        screen = await Phone.WaitForAsync(s => s.Contains(Store.D.Specialties[0].ArabicName));
        Assert.Contains($"item: {Store.D.Specialties[0].ArabicName}", screen);
        Assert.DoesNotContain($"item: {Store.D.Specialties[0].Name}", screen);
    }

    [Fact]
    public async Task The_servers_general_settings_reach_the_app_at_each_start()
    {
        // The store starts with payment source 2, and the app picks it up when it starts.
        await Phone.WaitForAsync(_ => Settings.PaymentSource == 2);
        // Changing the value on the server and restarting the phone shows it is fetched again, not
        // kept from the last run.
        Store.PaymentSource = 1;
        await StartPhoneAsync();
        await Phone.WaitForAsync(_ => Settings.PaymentSource == 1);
        Assert.Equal(1, Settings.PaymentSource);
    }

    [Fact]
    public async Task After_sign_out_the_cached_vital_signs_are_not_shown_to_the_guest()
    {
        await SignInAsync();
        await TapAsync("Medical file", "tab");
        await Phone.WaitForAsync(s => s.Contains("item: Sara Al-Harbi |"));
        await TapAsync("More", "tab");
        await TapAsync("Logout");

        await Phone.WaitForAsync(s => s.Contains("tab: [Home]"));
        await TapAsync("Medical file", "tab");
        // The guest's card shows dashes where the cached vital signs were.
        Assert.DoesNotContain("Sara Al-Harbi", await Phone.WaitForAsync(s => s.Contains("item: - | - | -")));
    }

    [Fact]
    public async Task Without_a_connection_the_app_says_it_lost_the_connectivity()
    {
        await HomeAsync();
        // The result of the network command already carries the toast, so no wait is needed.
        var screen = await Phone.RunAsync("network off");
        Assert.Contains("toast: Whoops! application lost the connectivity", screen);
    }

    [Fact]
    public async Task A_screen_once_left_is_not_kept_alive_to_hear_the_connection()
    {
        await HomeAsync();
        await TapAsync("More", "tab");
        await TapAsync("About");
        // A weak reference lets the collector free the view model once nothing else holds it.
        var left = new WeakReference((await Phone.PageAsync()).BindingContext);
        await Phone.RunAsync("back");

        // Collecting, running finalizers and collecting again frees objects released by finalizers
        // before the check.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
        // If the view model is still alive here, something still references it.
        Assert.False(left.IsAlive);
    }

    [Fact]
    public async Task A_session_the_server_no_longer_knows_signs_the_user_out()
    {
        await SignInAsync();
        // Clearing the tokens under the store's lock makes every existing session unknown to the
        // server.
        lock (Store.Lock)
            Store.Tokens.Clear();
        await TapAsync("Medical file", "tab");
        await TapAsync("Home", "tab");

        // News loads on the home tab as it does for a guest, once the app has signed the user out.
        await Phone.WaitForAsync(s => s.Contains(Store.D.News.First(n => n.ContentTypeId == 1).Title));
        Assert.Null(Settings.Token);
        // The side menu offers Login again.
        Assert.Contains("button: Login", await TapAsync("☰", "menu"));
    }
}
