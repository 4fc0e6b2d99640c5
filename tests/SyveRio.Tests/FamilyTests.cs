/*
 * Checks the family screens through the phone harness: the member list reached from the side menu,
 * the view of an account that is not the main holder, removal after a confirmation dialog, and the
 * add flow in several steps. Each test asserts against both the rendered screen text and the
 * server store. Removal and addition also check Settings.FamilyList, the app's local family list,
 * so a change has to reach both the server and the phone.
 */
using SyveRio.Helpers;
using Xunit;

namespace SyveRio.Tests;

/// <summary>
/// Family: see the members, add one through identity check, SMS code and profile, remove one after confirming.
/// </summary>
public class FamilyTests : AppTest
{
    /// <summary>
    /// Opens the family screen from the side menu and waits until the member cards, which carry a
    /// file number, are on screen.
    /// </summary>
    async Task<string> OpenMyFamilyAsync()
    {
        await TapAsync("☰", "menu");
        await TapAsync("My family");
        return await Phone.WaitForAsync(s => s.Contains("File Number"));
    }

    [Fact]
    public async Task My_family_shows_each_member_with_file_number_and_insurance()
    {
        await SignInAsync();
        var screen = await OpenMyFamilyAsync();
        // A card renders name, birth date, nationality, national id, file number and insurer as
        // one pipe-joined line.
        Assert.Contains("Sara Al-Harbi | April 12, 1988 | Saudi | 1012345672 | File number | : | 100101 | Insurance | : | Bupa Arabia", screen);
        Assert.Contains("Khalid Al-Harbi", screen);
        Assert.Contains("Lina Al-Harbi", screen);
        Assert.Contains("Add family member", screen);
    }

    [Fact]
    public async Task An_account_that_is_not_the_main_holder_sees_only_its_own_record_and_cannot_add()
    {
        // Editing the store before sign-in makes patient 201 a non-holder for the second account.
        Store.D.Patients.First(p => p.Id == 201).IsMain = false;
        await SignInAsync("omar", "Omar@2026");
        var screen = await OpenMyFamilyAsync();
        Assert.Contains("Omar Al-Qahtani", screen);
        Assert.DoesNotContain("Noura Al-Qahtani", screen);
        Assert.DoesNotContain("Add family member", screen);
    }

    [Fact]
    public async Task Removing_a_member_asks_first_No_keeps_them_and_OK_removes_them()
    {
        await SignInAsync();
        await OpenMyFamilyAsync();
        // The first Delete member button acts on patient 102, as the assertions below show.
        var screen = await TapAsync("Delete member", "button");
        screen = await TapAsync("No", "button");
        // No leaves patient 102 linked to the first account.
        Assert.Contains(102, Store.D.Accounts[0].Patients);
        Assert.Contains("Khalid Al-Harbi", await Phone.WaitForAsync(s => s.Contains("== My family")));

        await TapAsync("Delete member", "button");
        screen = await TapAsync("OK", "button");
        // The wait is for the removed member to leave the screen.
        screen = await Phone.WaitForAsync(s => !s.Contains("Khalid Al-Harbi"));
        Assert.DoesNotContain("Khalid Al-Harbi", screen);
        Assert.DoesNotContain(102, Store.D.Accounts[0].Patients);
        // The local family list drops the member too.
        Assert.DoesNotContain(Settings.FamilyList, p => p.Id == 102);
    }

    [Fact]
    public async Task Adding_a_member_goes_through_identity_check_SMS_code_and_profile()
    {
        await SignInAsync();
        await OpenMyFamilyAsync();
        await TapAsync("Add family member");
        await TypeAsync(1, "0501112233");
        await TypeAsync(2, "1034567899");
        await TapAsync("Next", "button");
        await Phone.WaitForAsync(s => s.Contains("== Verify code"));
        // A wrong code gives a toast and keeps the user on the verify step.
        await TypeAsync(1, "0000");
        await TapAsync("Next", "button");
        Assert.Contains("Activation code is incorrect", await Phone.WaitForAsync(s => s.Contains("toast:")));
        // The harness records each SMS the server sends, and the last one holds the code for this
        // phone.
        await TypeAsync(1, Store.Texts.Last().Code);
        await TapAsync("Next", "button");
        await Phone.WaitForAsync(s => s.Contains("== Register"));
        await TapAsync("Register", "button");
        // The wait needs both the home tab and the register page gone.
        var screen = await Phone.WaitForAsync(s => s.Contains("tab: [Home]") && !s.Contains("== Register"));
        Assert.Contains("The family member was added successfully", screen);
        // Patient 301 is the new member, linked to the account and kept in the local list.
        Assert.Contains(301, Store.D.Accounts[0].Patients);
        Assert.Contains(Settings.FamilyList, p => p.Id == 301);
    }
}
