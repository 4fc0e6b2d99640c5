/*
 * Tests sick leaves in sara's medical file. MedicalFileTest signs in and taps an item on the
 * Medical file tab; one test instead starts as a guest and signs in on the way. It checks
 * filtering by family member, sharing a leave as a PDF, and submitting a request only after
 * confirming.
 */
using Xunit;

namespace SyveRio.Tests;

/// <summary>A test that starts on an item of sara's medical file.</summary>
public abstract class MedicalFileTest : AppTest
{
    /// <summary>Past the intro, signed in as sara, on the medical file's item <paramref name="item"/>.</summary>
    protected async Task<string> OpenAsync(string item)
    {
        await SignInAsync();
        await TapAsync("Medical file", "tab");
        // The item's tap target is the element after the line where its text is found.
        return await Phone.RunAsync($"tap {Find(await Phone.ScreenAsync(), item) + 1}");
    }
}

public class SickLeaveTests : MedicalFileTest
{
    [Fact]
    public async Task FamilySickLeavesFilterByMemberAndShareOneAsPdf()
    {
        // A guest taps Sick leave, signs in, and is back on it with the family to filter by.
        await HomeAsync();
        await TapAsync("Medical file", "tab");
        // As a guest the tap leads to sign-in; LoginAsync then returns the app to the sick leaves.
        await Phone.RunAsync($"tap {Find(await Phone.ScreenAsync(), "Sick leave") + 1}");
        await LoginAsync();
        var screen = await Phone.WaitForAsync(s => s.Contains("Dr. Maha Al-Dosari"));
        Assert.Contains("Dr. Ahmed Al-Saleh", screen);

        await TapAsync("Sara", "item");
        // Filtering by Sara hides the family member Khalid's leaves.
        screen = await Phone.WaitForAsync(s => !s.Contains("Khalid Al-Harbi"));
        Assert.DoesNotContain("Khalid Al-Harbi", screen);
        var card = Find(screen, "Dr. Ahmed Al-Saleh");
        await Phone.RunAsync($"tap {card + 1}");

        // The share event is polled off the UI thread up to 100 times, 50 ms apart (about 5
        // seconds), and Single requires exactly one share.
        var shared = await Task.Run(async () =>
        {
            for (var i = 0; i < 100 && !Phone.Handset.Events.Any(e => e.StartsWith("share: ")); i++)
                await Task.Delay(50);
            return Phone.Handset.Events.Single(e => e.StartsWith("share: "))["share: ".Length..];
        });
        // The shared file begins with the PDF signature and names visit 501.
        Assert.StartsWith("%PDF", File.ReadAllText(shared));
        Assert.Contains("Sick leave 501", File.ReadAllText(shared));
    }

    [Fact]
    public async Task RequestSubmissionAfterConfirmingShowsTheCardSubmitted()
    {
        await OpenAsync("Sick leave");
        var screen = await Phone.WaitForAsync(s => s.Contains("King Abdullah"));
        // The King Abdullah leave offers no request button.
        Assert.DoesNotContain("King Abdullah | Request", screen);
        await TapAsync("Sara", "item");
        screen = await Phone.WaitForAsync(s => !s.Contains("Khalid Al-Harbi"));
        Assert.Contains("King Fahad | Request a sick leave", screen);
        // The request button is two elements after the doctor's line.
        var request = Find(screen, "Dr. Ahmed Al-Saleh") + 2;

        await Phone.RunAsync($"tap {request}");
        // Answering No must leave Submitted at 0 in the store.
        await Phone.RunAsync($"answer {SyveRio.Resources.Display.No}");
        lock (Store.Lock)
            Assert.Equal((byte)0, Store.D.SickLeaves.Single(s => s.VisitId == "501").Submitted);
        await Phone.RunAsync($"tap {request}");
        // Confirming sets Submitted to 1 and takes the request button off the card.
        await Phone.RunAsync($"answer {SyveRio.Resources.Display.Confirm}");
        screen = await Phone.WaitForAsync(s => s.Contains("toast"));
        Assert.Contains("toast: The sick leave was sent", screen);
        Assert.DoesNotContain("Request a sick leave", screen);
        lock (Store.Lock)
            Assert.Equal((byte)1, Store.D.SickLeaves.Single(s => s.VisitId == "501").Submitted);
    }
}
