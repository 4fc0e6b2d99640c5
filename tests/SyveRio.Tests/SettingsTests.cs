/*
 * Covers the Settings page switches and the handling of push messages: posted notifications, the
 * badge kept in Settings and in BadgeCounterService, and tapping a notification. Every test starts
 * on Home. ToggleAsync taps a switch by its order on the screen.
 */
using System.Text.RegularExpressions;
using SyveRio.Helpers;
using SyveRio.Services.BadgeCounterService;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Xunit;

namespace SyveRio.Tests;

/// <summary>
/// Settings and the app's background work: theme, push messages and their badge.
/// </summary>
public class SettingsTests : AppTest
{
    public override async Task InitializeAsync()
    {
        await base.InitializeAsync();
        await HomeAsync();
    }

    /// <summary>Taps the n-th switch on screen (1-based).</summary>
    async Task<string> ToggleAsync(int n)
    {
        // Matches screen lines such as "12 switch:" and keeps their element numbers in screen
        // order, so n = 2 taps the second switch.
        var numbers = Regex.Matches(await Phone.ScreenAsync(), @"^\s*(\d+) switch:", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
        return await Phone.RunAsync($"tap {numbers[n - 1]}");
    }

    [Fact]
    public async Task The_theme_switch_turns_the_app_dark()
    {
        await TapAsync("More", "tab");
        await TapAsync("Settings");
        await ToggleAsync(2);
        Assert.Equal("dark", Settings.ThemeName);
        Assert.Equal(AppTheme.Dark, Application.Current.UserAppTheme);
    }

    [Fact]
    public async Task A_push_message_posts_one_notification_and_raises_the_badge_once()
    {
        await Phone.RunAsync("push title=Lab body=Results_ready notification_type=1 internal_key=7");
        Assert.Contains("notification 1: Lab: Results ready", await Phone.WaitForAsync(s => s.Contains("notification 1:")));
        // The app's setting and the badge counter move together.
        Assert.Equal(1, Settings.ShowBadges);
        Assert.Equal(1, BadgeCounterService.Count);

        // A second push without a type or key leaves the badge at 1.
        await Phone.RunAsync("push title=Lab body=Results_ready");
        Assert.Equal(1, Settings.ShowBadges);
    }

    [Fact]
    public async Task A_tapped_push_message_opens_the_page_its_type_leads_to()
    {
        await Phone.RunAsync("push title=Reminder body=Tomorrow notification_type=8 internal_key=3");
        await Phone.WaitForAsync(s => s.Contains("notification 1:"));
        await Phone.RunAsync("notification 1");
        Assert.Contains("== My appointments ==", await Phone.WaitForAsync(s => s.Contains("== My appointments ==")));
        // After the push and the tap on it, both counters read 2.
        Assert.Equal(2, Settings.ShowBadges);
        Assert.Equal(2, BadgeCounterService.Count);
    }

    [Fact]
    public async Task The_reminders_switch_turns_reminders_off()
    {
        Settings.Reminders = true;
        await TapAsync("More", "tab");
        await TapAsync("Settings");
        await ToggleAsync(4);
        // The wait checks the setting rather than the screen, because the switch's effect is
        // stored and not shown.
        await Phone.WaitForAsync(s => !Settings.Reminders);
        Assert.False(Settings.Reminders);
    }
}
