using Xunit;

namespace SyveRio.Tests;

/// <summary>The start (N1, J57, J58): the intro tour on a version's first launch, then Home.</summary>
public class StartTests : AppTest
{
    [Fact]
    public async Task First_launch_shows_the_intro_tour_and_its_last_step_opens_home()
    {
        var screen = await Phone.ScreenAsync();
        Assert.Contains("== IntroScreenView ==", screen);
        screen = await TapAsync("Next");
        screen = await TapAsync("Next");
        screen = await TapAsync("Start");
        Assert.Contains("tab: [Home]", screen);
    }

    [Fact]
    public async Task A_later_launch_opens_home_with_the_servers_news_for_a_guest()
    {
        await HomeAsync();
        await StartPhoneAsync();
        var screen = await Phone.WaitForAsync(s => s.Contains("item:"));
        Assert.DoesNotContain("IntroScreenView", screen);
        Assert.Contains("tab: [Home]", screen);
        Assert.Contains(Store.D.News.First(n => n.ContentTypeId == 1).Title, screen);
        // Home leaves out the news of content types 2 and 7.
        Assert.DoesNotContain(Store.D.News.First(n => n.ContentTypeId == 2).Title, screen);
    }
}
