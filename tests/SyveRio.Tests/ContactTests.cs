/*
 * Drives the app through the phone harness to check the contact and support screens from end to
 * end. Each test signs in or starts as a guest, taps and types into controls by their visible text
 * or by their one-based position among entries and pickers, then waits for the rendered screen
 * text to show an expected marker. Assertions read both that screen text and the in-memory server
 * store, to see which requests reached the server and which conversations it recorded. LoadedAsync
 * and Pickers reach into the live MAUI page on the UI thread, because picker lists fill in after
 * the page appears and the screen text alone cannot show when that happens.
 */
using SyveRio.Api;
using Xunit;

namespace SyveRio.Tests;

/// <summary>
/// Contact and support: insurance eligibility, the contact form (suggestions, complaints, a medical
/// report), the contact hub, the conversations and the chat.
/// </summary>
public class ContactTests : AppTest
{
    [Fact]
    public async Task Eligibility_shows_the_policy_of_the_payer_that_covers_the_member_and_the_servers_error_otherwise()
    {
        await SignInAsync();
        await TapAsync("Services", "tab");
        await TapAsync("Check eligibility");
        // Waiting for the second picker's list first means the required-field messages below come
        // from a form whose lists have arrived.
        await LoadedAsync(2);
        // Submitting the empty form shows required-field labels for insurance and branch.
        var screen = await TapAsync("Check eligibility", "button");
        Assert.Contains("Insurance is required", screen);
        Assert.Contains("Select a branch is required", screen);

        // Pickers are addressed by position: 1 is the patient, 2 the insurer and 3 the branch, as
        // the picked values show.
        await PickAsync(1, "Sara Al-Harbi");
        await PickAsync(2, "Tawuniya");
        await PickAsync(3, "SyveRio - King Fahad branch");
        screen = await TapAsync("Check eligibility", "button");
        // The refusal arrives as a toast, so the wait is on the toast marker rather than on a
        // change of page.
        screen = await Phone.WaitForAsync(s => s.Contains("toast:"));
        // The first insurer holds no active policy for this patient in the store, and the server's
        // error text reaches the user.
        Assert.Contains("toast: No active policy with Tawuniya for this patient", screen);

        // Only the insurer changes; the patient and the branch keep their earlier picks.
        await PickAsync(2, "Bupa Arabia");
        await TapAsync("Check eligibility", "button");
        screen = await Phone.WaitForAsync(s => s.Contains("BP-44120"));
        // Each label, separator and value renders as its own pipe-joined item in the screen text.
        Assert.Contains("eligible | Policy number | : | BP-44120 | Insurance company | : | Bupa Arabia", screen);
    }

    [Fact]
    public async Task A_signed_in_patient_sends_a_complaint_and_finds_it_among_the_conversations()
    {
        await SignInAsync();
        await TapAsync("Contact us");
        await TapAsync("New message");
        // When the user is signed in, the name entry arrives prefilled from the account.
        var screen = await LoadedAsync(2);
        Assert.Contains("entry: : Sara", screen);
        await PickAsync(1, "Complaint");
        await PickAsync(2, "Waiting time");
        await TypeAsync(3, "sara@example.com");
        await TypeAsync(4, "I waited two hours at the dermatology clinic.");
        await TapAsync("Confirm");

        screen = await Phone.WaitForAsync(s => s.Contains("Complaint Waiting time"));
        // Each dot matches one single-character cell around the status, and the subject joins the
        // nature and the type with a space.
        Assert.Matches(@"Under process \| . \| Complaint Waiting time \| I waited two hours at the dermatology clinic\.", screen);
        Assert.Contains("toast: Thank you for sending your message", screen);
        // The store's last chat is the new conversation, and it belongs to account 1.
        var chat = Store.D.Chats.Last();
        Assert.Equal((1, "Complaint Waiting time"), (chat.AccountId, chat.Subject));
    }

    [Fact]
    public async Task The_contact_form_asks_for_each_field_and_a_valid_email_and_a_guest_gives_name_and_contact()
    {
        await HomeAsync();
        await TapAsync("Contact us");
        await TapAsync("New message");
        await LoadedAsync(2);
        // A guest sees all six fields, and confirming the empty form lists each of them as
        // required.
        var screen = await TapAsync("Confirm");
        foreach (var field in new[] { "User name", "Mobile number", "Email", "Message", "Request nature", "Request type" })
            Assert.Contains($"label: {field} is required", screen);

        await TypeAsync(1, "Omar Saeed");
        await TypeAsync(2, "0559876543");
        // An address without an at sign passes the required check but fails the format check.
        await TypeAsync(3, "omar.example.com");
        await PickAsync(1, "Suggestion");
        await PickAsync(2, "Services");
        await TypeAsync(4, "Please add evening clinics.");
        screen = await TapAsync("Confirm");
        Assert.Contains("label: Invalid e-mail address.", screen);
        // Validation stops the form on the phone, so no contact request reaches the server.
        Assert.Empty(Store.Requests.OfType<ApiServer.ContactUs>());

        await TypeAsync(3, "omar@example.com");
        screen = await TapAsync("Confirm");
        screen = await Phone.WaitForAsync(s => s.Contains("toast:"));
        // After sending, the app is back on the page titled with its name.
        Assert.Contains("== SyveRio ==", screen);
        var request = Assert.Single(Store.Requests.OfType<ApiServer.ContactUs>());
        // The request carries the name and mobile as typed, and the picked nature and type as ids.
        Assert.Equal(("Omar Saeed", "0559876543", 16, 161), (request.Name, request.MobileNumber, request.ContactNatureId, request.ContactUsTypeId));
    }

    [Fact]
    public async Task The_request_report_tile_opens_the_form_on_the_medical_report_nature()
    {
        await HomeAsync();
        await TapAsync("Services", "tab");
        // Over a slow network too, the form opens on the nature once the natures arrive.
        _ = SlowServerAsync(5);
        var screen = await TapAsync("Request a medical report");
        // The medical report nature appears in the nature picker only once the natures arrive, so
        // the wait outlasts the slow server.
        screen = await Phone.WaitForAsync(s => s.Contains("picker: : Request medical report"));
        Assert.Contains("picker: : Request medical report", screen);
        var page = await Phone.PageAsync();
        // The nature picker is locked on this nature; it is read on the UI thread because MAUI
        // controls belong to that thread.
        Assert.False(await Phone.OnUi(() => Pickers(page)[0].IsEnabled));

        await TypeAsync(1, "Omar Saeed");
        await TypeAsync(2, "0559876543");
        await TypeAsync(3, "omar@example.com");
        // Only the type is picked, while picker 1 stays disabled with its preset nature.
        await PickAsync(2, "Radiology report");
        await TypeAsync(4, "The report of my last scan, please.");
        await TapAsync("Confirm");
        await Phone.WaitForAsync(s => s.Contains("toast:"));
        var request = Assert.Single(Store.Requests.OfType<ApiServer.ContactUs>());
        // The preset nature and the picked type reach the server as ids.
        Assert.Equal((18, 182), (request.ContactNatureId, request.ContactUsTypeId));
    }

    [Fact]
    public async Task The_contact_hub_prefills_the_form_and_shows_my_messages_only_when_signed_in()
    {
        await HomeAsync();
        var screen = await TapAsync("Contact us");
        Assert.DoesNotContain("My messages", screen);
        // Each hub tile opens the form with its nature already selected.
        await TapAsync("Medical checkups");
        Assert.Contains("picker: : Medical check-ups", await Phone.WaitForAsync(s => s.Contains("picker: : Medical check-ups")));

        // Two backs leave the form and then the hub before signing in.
        await Phone.RunAsync("back");
        await Phone.RunAsync("back");
        await SignInAsync();
        await TapAsync("Contact us");
        await TapAsync("Update information");
        screen = await Phone.WaitForAsync(s => s.Contains("picker: : Update my information"));
        Assert.Contains("picker: : Update my information", screen);
        await Phone.RunAsync("back");
        screen = await TapAsync("My messages");
        // The list shows the signed-in account's conversations that are already in the store.
        Assert.Contains("Report for my insurer", await Phone.WaitForAsync(s => s.Contains("Report for my insurer")));
    }

    [Fact]
    public async Task My_conversations_mark_the_closed_ones()
    {
        await SignInAsync();
        await TapAsync("Contact us");
        await TapAsync("My messages");
        var screen = await Phone.WaitForAsync(s => s.Contains("Long wait"));
        // Each list item shows a status and a subject between single-character cells; one
        // conversation is open and one is closed.
        Assert.Matches(@"item: . \| Under process \| . \| Report for my insurer", screen);
        Assert.Matches(@"item: . \| Closed \| . \| Long wait at the clinic", screen);
    }

    [Fact]
    public async Task A_reply_is_stored_and_shown_and_a_closed_conversation_takes_none()
    {
        await SignInAsync();
        await TapAsync("Contact us");
        await TapAsync("My messages");
        await Phone.WaitForAsync(s => s.Contains("Long wait"));
        await TapAsync("Report for my insurer", "tap");
        await Phone.WaitForAsync(s => s.Contains("entry:"));
        await TypeAsync(1, "Thank you, which day exactly?");
        // The send button has no text, so it is found by its kind with an empty label.
        await TapAsync("", "button");
        var screen = await Phone.WaitForAsync(s => s.Contains("which day exactly?"));
        // The sent text appears as a new item in the chat.
        Assert.Contains("item: S | Thank you, which day exactly?", screen);
        // The reply is kept on conversation 1 in the store, so it is more than a display.
        Assert.Equal("Thank you, which day exactly?", Store.D.Chats.Single(c => c.ContactUsId == 1).Messages.Last().Message);

        await Phone.RunAsync("back");
        await TapAsync("Long wait at the clinic", "tap");
        screen = await Phone.WaitForAsync(s => s.Contains("schedule has been adjusted"));
        // A closed conversation shows its status and no entry, so nothing can be sent on it.
        Assert.Contains("label: Closed", screen);
        Assert.DoesNotContain("entry:", screen);
    }

    /// <summary>Waits until the n-th picker has its list: the lists load in the background and reset the pickers when they arrive.</summary>
    async Task<string> LoadedAsync(int picker)
    {
        // The page is taken once, and the predicate queries its pickers on each poll.
        var page = await Phone.PageAsync();
        // The screen argument is ignored; each check blocks on a UI-thread read of the item count.
        // The number is one-based, so 1 reads the first picker.
        return await Phone.WaitForAsync(_ => Phone.OnUi(() => Pickers(page)[picker - 1].Items.Count > 0).Result);
    }

    /// <summary>
    /// LoadedAsync indexes this visual-tree list one-based.
    /// </summary>
    static List<Microsoft.Maui.Controls.Picker> Pickers(Microsoft.Maui.Controls.Page page) =>
        ((Microsoft.Maui.IVisualTreeElement)page).GetVisualTreeDescendants().OfType<Microsoft.Maui.Controls.Picker>().ToList();
}
