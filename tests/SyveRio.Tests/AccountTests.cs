/*
 * Each test drives the app through the phone host's text screen, tapping and typing much as a
 * person would, and then reads the rendered screen or the server's Store to check the result.
 * Navigation in the app runs asynchronously, so after a step that moves to another page the tests
 * wait on a screen predicate instead of reading the screen straight away. The helpers here
 * (OpenLoginAsync, MenuAsync, VerifyAsync, FillRegistrationAsync) chain those steps in the order
 * the app's pages come. Store.Texts holds the SMS codes the server sent, in order, and
 * Store.D.Accounts holds the server-side accounts. Server.StopAsync makes the next request go
 * unanswered, so the failure path can be tested.
 */
using Xunit;

namespace SyveRio.Tests;

/// <summary>
/// The account jobs: sign in by password, fingerprint, or mobile and ID with the SMS code; register; recover the
/// account; sign out; change the user name and the password; and a guest brought back to the page he asked for.
/// </summary>
public class AccountTests : AppTest
{
    /// <summary>Passes the intro and opens the login page from the side menu.</summary>
    async Task<string> OpenLoginAsync()
    {
        await HomeAsync();
        await TapAsync("☰");
        return await TapAsync("Login", "button");
    }

    async Task<string> MenuAsync()
    {
        // The wait makes sure the app has returned to the Home tab after a sign-in or sign-out, so
        // the tap reaches the new page's menu button rather than the page being left.
        await Phone.WaitForAsync(s => s.Contains("tab: [Home]") && s.Contains("☰"));
        return await TapAsync("☰");
    }

    /// <summary>Types the SMS code the server sent last, then taps Next.</summary>
    async Task<string> VerifyAsync(string code = null)
    {
        await Phone.WaitForAsync(s => s.Contains("== Verify code =="));
        // With no code given, the last SMS the server recorded is used, which is the one just
        // sent; a test passes its own code to try a wrong one.
        await TypeAsync(1, code ?? Store.Texts.Last().Code);
        await TapAsync("Next", "button");
        // The wait ends either when the page leaves Verify code or when a toast appears, so it
        // returns both when the code is accepted and when it is refused.
        return await Phone.WaitForAsync(s => !s.StartsWith("== Verify code") || s.Contains("toast:"));
    }

    [Fact]
    public async Task Signing_in_shows_the_name_and_file_number_in_the_menu_and_signing_out_returns_to_guest()
    {
        await SignInAsync();

        var menu = await MenuAsync();
        Assert.Contains("label: sara", menu);
        Assert.Contains("label: 100101", menu);

        await TapAsync("Logout", "button");
        menu = await MenuAsync();
        Assert.Contains("button: Login", menu);
        Assert.DoesNotContain("label: sara", menu);
    }

    [Fact]
    public async Task A_wrong_password_or_empty_fields_keep_the_guest_on_the_login_page()
    {
        await OpenLoginAsync();
        await LoginAsync("sara", "wrong");
        var screen = await Phone.WaitForAsync(s => s.Contains("toast:"));
        Assert.Contains("== Login ==", screen);
        Assert.Contains("toast: Invalid user name or password", screen);

        // Both fields are cleared before the tap so that both required-field messages show
        // together.
        await TypeAsync(1, "");
        await TypeAsync(2, "");
        screen = await TapAsync("Sign in", "button");
        Assert.Contains("User name is required", screen);
        Assert.Contains("Password is required", screen);
    }

    [Fact]
    public async Task A_guest_sent_to_login_from_the_medical_file_is_brought_back_to_it()
    {
        await HomeAsync();
        await TapAsync("Medical file", "tap");
        await LoginAsync();

        var screen = await Phone.WaitForAsync(s => s.Contains("== Medical file =="));
        Assert.Contains("== Medical file ==", screen);
    }

    [Fact]
    public async Task A_guest_sent_to_login_from_a_medical_file_tile_gets_that_page_with_its_data()
    {
        await HomeAsync();
        var screen = await TapAsync("Medical file", "tab");
        await Phone.RunAsync($"tap {Find(screen, "My appointments", "item") + 1}");
        await LoginAsync();

        screen = await Phone.WaitForAsync(s => s.Contains("Dr. Reem Al-Shehri"));
        Assert.Contains("== My appointments ==", screen);
        Assert.Contains("Dr. Reem Al-Shehri", screen);
    }

    [Fact]
    public async Task Signing_in_by_mobile_and_ID_takes_the_SMS_code_and_refuses_a_wrong_one()
    {
        await OpenLoginAsync();
        await TapAsync("Login with mobile and ID", "button");
        await TypeAsync(1, "0551234567");
        await TypeAsync(2, "1012345672");
        await TapAsync("Next", "button");

        // This picks a code that surely differs from the one sent: if the last code is "1000" it
        // types "1001", otherwise "1000".
        var screen = await VerifyAsync(Store.Texts.Last().Code == "1000" ? "1001" : "1000");
        Assert.Contains("toast: Activation code is incorrect", screen);

        await VerifyAsync();
        Assert.Contains("label: sara", await MenuAsync());
    }

    [Fact]
    public async Task The_fingerprint_signs_in_with_the_token_kept_at_the_first_mobile_and_ID_sign_in()
    {
        await OpenLoginAsync();
        // The unlabeled tap target opens the fingerprint prompt, and "answer OK" accepts it. On
        // this first use no token is kept yet, so the app goes on to the mobile number entry.
        await TapAsync("", "tap");
        await Phone.RunAsync("answer OK");
        await Phone.WaitForAsync(s => s.Contains("Enter your mobile number"));
        await TypeAsync(1, "0551234567");
        await TypeAsync(2, "1012345672");
        await TapAsync("Next", "button");
        await VerifyAsync();
        await MenuAsync();
        await TapAsync("Logout", "button");

        await TapAsync("☰");
        await TapAsync("Login", "button");
        // The SMS count is taken before the second fingerprint sign-in, and the equal count
        // afterwards shows that no new code was sent.
        var sent = Store.Texts.Count;
        await TapAsync("", "tap");
        await Phone.RunAsync("answer OK");

        Assert.Contains("label: sara", await MenuAsync());
        Assert.Equal(sent, Store.Texts.Count);
    }

    /// <summary>Passes the identity check and the SMS code as a new patient and fills the Register page; returns it as first shown.</summary>
    async Task<string> FillRegistrationAsync()
    {
        await OpenLoginAsync();
        await TapAsync("Register");
        await TypeAsync(1, "0501234567");
        await TypeAsync(2, "1055555518");
        await TapAsync("Next", "button");
        await VerifyAsync();
        // The screen is captured before any typing, so the caller sees the fields the app filled
        // in itself.
        var shown = await Phone.WaitForAsync(s => s.Contains("== Register =="));
        await TypeAsync(2, "Nora");
        await TypeAsync(3, "Saleh");
        var screen = await Phone.ScreenAsync();
        // The date field is found by its kind on the current screen rather than by a fixed field
        // number.
        await Phone.RunAsync($"type {Find(screen, "", "date")} 1990-05-01");
        await TypeAsync(5, "nora");
        await TypeAsync(6, "nora@mail.com");
        await TypeAsync(7, "Nora@2026");
        await TypeAsync(8, "Nora@2026");
        return shown;
    }

    [Fact]
    public async Task A_new_patient_registers_after_the_identity_check_and_the_SMS_code()
    {
        var shown = await FillRegistrationAsync();
        // The identity number 1055555518 must appear as a filled entry directly before the User
        // name label, which shows that the checked ID was carried over onto the Register page.
        Assert.Matches(@"entry: : 1055555518\s+\d+ label:\s+User name", shown);
        await TapAsync("Register", "button");

        Assert.Contains("label: nora", await MenuAsync());
        Assert.Contains(Store.D.Accounts, a => a.UserName == "nora" && a.Password == "Nora@2026");
    }

    [Fact]
    public async Task A_registration_the_server_does_not_answer_is_told_on_the_Register_page()
    {
        await FillRegistrationAsync();
        // The server is stopped only after the form is filled, so the earlier steps still work and
        // only the Register request goes unanswered.
        await Server.StopAsync();
        await TapAsync("Register", "button");

        var screen = await Phone.WaitForAsync(s => s.Contains("toast:"));
        Assert.StartsWith("== Register ==", screen);
        Assert.Contains("toast:", screen);
    }

    [Fact]
    public async Task The_account_holder_recovers_his_user_name_and_sets_a_new_password()
    {
        await OpenLoginAsync();
        await TapAsync("Forgot user name or password?", "button");
        await TypeAsync(1, "0551234567");
        await TypeAsync(2, "1012345672");
        await TapAsync("Next", "button");
        await VerifyAsync();
        var screen = await Phone.WaitForAsync(s => s.Contains("== Register =="));
        // Recovery reuses the Register page with the account's user name already filled in; only
        // the e-mail and the new password are typed.
        Assert.Contains("entry: : sara", screen);

        await TypeAsync(6, "sara@mail.com");
        await TypeAsync(7, "Back@2026");
        await TypeAsync(8, "Back@2026");
        await TapAsync("Register", "button");

        Assert.Contains("label: sara", await MenuAsync());
        Assert.Equal("Back@2026", Store.D.Accounts.Single(a => a.UserName == "sara").Password);
    }

    [Fact]
    public async Task Changing_the_user_name_checks_the_password_and_that_the_name_is_free()
    {
        await SignInAsync();
        await MenuAsync();
        await TapAsync("Change user name", "menu");

        await TypeAsync(1, "wrong");
        await TypeAsync(2, "sarah");
        await TapAsync("Change user name", "button");
        Assert.Contains("toast: Password is incorrect", await Phone.WaitForAsync(s => s.Contains("toast:")));

        await TypeAsync(1, "Sara@2026");
        await TypeAsync(2, "omar");
        await TapAsync("Change user name", "button");
        // The wait looks for "already exists" rather than any toast, because the earlier "Password
        // is incorrect" toast may still be showing.
        Assert.Contains("toast: User name already exists", await Phone.WaitForAsync(s => s.Contains("already exists")));

        // Field 1 still holds the correct password from the previous attempt, so only the name is
        // typed again.
        await TypeAsync(2, "sarah");
        await TapAsync("Change user name", "button");
        Assert.Contains("label: sarah", await MenuAsync());
        Assert.Contains(Store.D.Accounts, a => a.UserName == "sarah");
    }

    [Fact]
    public async Task Changing_the_password_needs_the_current_one_and_a_matching_confirmation()
    {
        await SignInAsync();
        await MenuAsync();
        await TapAsync("Change password", "menu");

        await TypeAsync(1, "Sara@2026");
        await TypeAsync(2, "New@2026");
        await TypeAsync(3, "Other");
        // The mismatch message is read straight from the screen the tap returns, with no wait for
        // a toast.
        Assert.Contains("Confirm password does not match", await TapAsync("Change password", "button"));

        await TypeAsync(3, "New@2026");
        await TapAsync("Change password", "button");
        await MenuAsync();
        Assert.Equal("New@2026", Store.D.Accounts.Single(a => a.UserName == "sara").Password);
    }

    [Fact]
    public async Task Changing_the_password_or_the_user_name_while_the_server_does_not_answer_says_so()
    {
        await SignInAsync();
        await MenuAsync();
        await TapAsync("Change password", "menu");
        await TypeAsync(1, "Sara@2026");
        await TypeAsync(2, "New@2026");
        await TypeAsync(3, "New@2026");
        await Server.StopAsync();
        await TapAsync("Change password", "button");
        var screen = await Phone.WaitForAsync(s => s.Contains("toast:"));
        Assert.StartsWith("== Change password ==", screen);
        Assert.Contains("toast:", screen);

        await MenuAsync();
        await TapAsync("Change user name", "menu");
        await TypeAsync(1, "Sara@2026");
        await TypeAsync(2, "sarah");
        await TapAsync("Change user name", "button");
        // The page title is part of the predicate, so the toast left over from the Change password
        // page cannot end the wait early.
        screen = await Phone.WaitForAsync(s => s.StartsWith("== Change user name ==") && s.Contains("toast:"));
        Assert.StartsWith("== Change user name ==", screen);
        Assert.Contains("toast:", screen);
    }
}
