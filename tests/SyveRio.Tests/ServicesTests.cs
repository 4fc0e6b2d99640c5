/*
 * Exercises the Services and More features from Home: child vaccines by branch, pharmacy search,
 * home health care requests, notifications, news and about us. Each test starts on Home through
 * InitializeAsync and signs in only where the feature needs it. Outside effects such as browser,
 * mail, map and dialer launches are checked through Opened, which gathers the handset's recorded
 * events. Requests the app sends are checked in the server's Store.
 */
using SyveRio.Helpers;
using SyveRio.Shared;
using Xunit;

namespace SyveRio.Tests;

/// <summary>
/// Services and information: child vaccines, pharmacy, home health care, notifications, news and about us.
/// </summary>
public class ServicesTests : AppTest
{
    /// <summary>
    /// Each test starts on Home, past the intro.
    /// </summary>
    public override async Task InitializeAsync()
    {
        await base.InitializeAsync();
        await HomeAsync();
    }

    /// <summary>
    /// The events are joined into one string, so Contains can match text inside any single event.
    /// </summary>
    string Opened => string.Join("\n", Phone.Handset.Events);

    [Fact]
    public async Task Child_vaccines_of_the_chosen_branch_show_each_schedule_with_its_days()
    {
        await TapAsync("Services", "tab");
        await TapAsync("Child vaccines");
        await TapAsync("King Abdullah branch");
        var screen = await Phone.WaitForAsync(s => s.Contains("Hepatitis B"));
        Assert.Contains("12 months", screen);
        // Schedule rows show the day, the start time and the end time, joined by " | ".
        Assert.Contains("Wednesday | 08:00 AM | 12:00 PM", screen);

        await TapAsync("12 months");
        screen = await Phone.WaitForAsync(s => s.Contains("MMR"));
        Assert.Contains("MMR | ✓", screen);
        Assert.Contains("Thursday | 10:00 AM | 02:00 PM", screen);
        // Choosing 12 months replaces the list rather than adding to it, so Hepatitis B is gone.
        Assert.DoesNotContain("Hepatitis B", screen);
    }

    [Fact]
    public async Task Closing_the_branch_picker_goes_back_to_the_services()
    {
        await TapAsync("Services", "tab");
        await TapAsync("Child vaccines");
        // The first numbered element on the branch picker closes it.
        await Phone.RunAsync("tap 1");
        Assert.Contains("tab: [Services]", await Phone.WaitForAsync(s => s.Contains("Pharmacy")));
    }

    [Fact]
    public async Task Pharmacy_search_shows_each_branch_availability_or_that_nothing_was_found()
    {
        await TapAsync("Services", "tab");
        await TapAsync("Pharmacy");
        await TypeAsync(1, "paracetamol");
        await TapAsync("Find a medicine");
        var screen = await Phone.WaitForAsync(s => s.Contains("Paracetamol 500 mg tablet"));
        Assert.Contains("King Fahad branch | Location: | Main pharmacy, ground floor | ✓", screen);
        Assert.Contains("King Abdullah branch | Location: | Outpatient pharmacy | ✗", screen);

        // The second search replaces the earlier results, leaving no paracetamol rows on screen.
        await TypeAsync(1, "no such medicine");
        await TapAsync("Find a medicine");
        screen = await Phone.WaitForAsync(s => s.Contains("No information available"));
        Assert.DoesNotContain("Paracetamol", screen);
    }

    [Fact]
    public async Task Home_health_care_request_reaches_the_hospital_once_every_field_is_filled()
    {
        await TapAsync("Home health care");
        // Confirm with nothing filled must show one message for each required field and send
        // nothing.
        var screen = await TapAsync("Confirm", "button");
        Assert.Contains("Visit purpose is required", screen);
        Assert.Contains("Mobile number is required", screen);
        Assert.Contains("Message is required", screen);
        Assert.DoesNotContain("home visit request has been received", screen);
        Assert.Empty(Store.Requests.OfType<HomeVisitModel>());

        // Find with empty text and the kind "picker" gives the visit purpose picker's number;
        // typing into a picker chooses the named entry.
        await Phone.RunAsync($"type {Find(screen, "", "picker")} Physiotherapy");
        await TypeAsync(1, "0500000001");
        await TypeAsync(2, "Please come in the morning");
        await TapAsync("Confirm", "button");
        await Phone.WaitForAsync(s => s.Contains("home visit request has been received"));
        var request = Assert.Single(Store.Requests.OfType<HomeVisitModel>());
        // Choosing Physiotherapy is sent as purpose Type 2.
        Assert.Equal((2, "0500000001", "Please come in the morning"), (request.Type, request.MobileNo, request.Message));
    }

    [Fact]
    public async Task Home_health_care_opens_at_once_over_a_slow_network_and_its_purposes_follow()
    {
        // The task completes once the slowed server has answered; it is still running while the
        // page opens.
        var answering = SlowServerAsync(3);
        var screen = await TapAsync("Home health care");
        Assert.Contains("== Home health care ==", screen);
        // The page was on screen before the server answered, so its opening does not wait for the
        // purposes.
        Assert.False(answering.IsCompleted);
        await answering;
        // The purposes that arrive later can still be picked.
        await PickAsync(1, "Physiotherapy");
    }

    [Fact]
    public async Task Notifications_are_listed_the_badge_clears_and_one_opens_its_link()
    {
        await SignInAsync();
        // Two unread items are set first, so the reset to 0 on opening is visible.
        await Phone.OnUi(() => Settings.ShowBadges = 2);
        await TapAsync("Notifications");
        var screen = await Phone.WaitForAsync(s => s.Contains("healthy fasting"));
        Assert.Contains("Your appointment with Dr. Reem Al-Shehri", screen);
        Assert.Equal(0, await Phone.OnUi(() => Settings.ShowBadges));

        await TapAsync("healthy fasting", "item");
        // A notification that has a link opens that link in the browser.
        Assert.Contains("https://news.example/fasting", Opened);
    }

    [Fact]
    public async Task A_notification_without_a_link_opens_the_page_of_its_type()
    {
        await SignInAsync();
        await TapAsync("Notifications");
        await Phone.WaitForAsync(s => s.Contains("New lab results"));
        await TapAsync("New lab results", "item");
        var screen = await Phone.WaitForAsync(s => !s.Contains("== Notifications =="));
        // With no link, the lab results notification leads to the Laboratory page.
        Assert.Contains("Laboratory", screen);
    }

    [Fact]
    public async Task A_guest_asking_for_notifications_is_sent_to_sign_in()
    {
        await TapAsync("☰", "menu");
        var screen = await TapAsync("Notifications");
        // A guest gets the Login page instead of the list.
        Assert.Contains("== Login ==", screen);
    }

    [Fact]
    public async Task News_are_listed_and_one_opens_in_the_browser()
    {
        await TapAsync("More", "tab");
        await TapAsync("News");
        await Phone.WaitForAsync(s => s.Contains("Holiday working hours"));
        await TapAsync("Flu vaccine available", "item");
        // Tapping a news item opens its image address in the browser.
        Assert.Contains("https://news.example/flu.jpg", Opened);
    }

    [Fact]
    public async Task News_without_the_server_says_something_went_wrong()
    {
        await TapAsync("More", "tab");
        // The server stops after the More tab is shown, so only the news request fails.
        await Server.StopAsync();
        await TapAsync("News");
        Assert.Contains("toast: Something went wrong", await Phone.WaitForAsync(s => s.Contains("toast: Something went wrong")));
    }

    [Fact]
    public async Task About_us_opens_mail_social_links_branch_maps_and_the_dialer()
    {
        await TapAsync("☰", "menu");
        await TapAsync("About us");
        await TapAsync("info@clinic.example");
        await TapAsync("facebook");
        await TapAsync("SyveRio - King Abdullah branch", "tap");
        await TapAsync("011 000 0001", "tap");
        Assert.Contains("email: to info@clinic.example", Opened);
        Assert.Contains("browser: https://www.facebook.com/ExampleMedicalCenter/", Opened);
        Assert.Contains("map: 24.7715623,46.7689316 SyveRio - King Abdullah branch", Opened);
        Assert.Contains("dialer: 011 000 0001", Opened);
    }
}
