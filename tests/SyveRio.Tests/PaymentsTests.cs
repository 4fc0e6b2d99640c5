/*
 * Drives the app as the signed-in user sara through payment cards, the payment gateway, balance
 * top-ups, invoices and payment history. Each test starts with OpenAsync on a Services tile, then
 * taps and waits on screen text. It checks results against the server's store, which the tests can
 * also change directly, for example by marking a payment paid or removing a card. GatewayAsync
 * sets the payment source both in the store and in the app's Settings, so that both sides pick the
 * same gateway pages.
 */
using SyveRio.Helpers;
using Xunit;

namespace SyveRio.Tests;

/// <summary>Payments as sara meets them: cards, the gateway (J23), history, balance and invoices.</summary>
public class PaymentsTests : AppTest
{
    /// <summary>
    /// Read straight from the server's store, so asserts compare against what the server holds and
    /// not against what the screen shows.
    /// </summary>
    List<SyveRio.Shared.UserCards> Cards => Store.D.Accounts.First(a => a.UserName == "sara").Cards;

    /// <summary>Past the intro and signed in as sara, on the Services tab's tile <paramref name="tile"/>.</summary>
    async Task<string> OpenAsync(string tile)
    {
        await SignInAsync();
        await TapAsync("Services", "tab");
        await TapAsync(tile);
        // Waiting for an "item:" line means the tile's list has loaded before the caller looks at
        // the screen.
        return await Phone.WaitForAsync(s => s.Contains("item:"));
    }

    /// <summary>Leaves the gateway's page through its link, once the test has (or has not) had the payment taken.</summary>
    async Task<string> ReturnFromGatewayAsync(bool paid)
    {
        await Phone.WaitForAsync(s => s.Contains("Return to the app"));
        // The gateway page was opened for the payment created last, so that is the one to mark
        // paid.
        var payment = Store.D.Payments.Last();
        if (paid)
            Assert.True(Store.MarkPaid(payment.Id));
        await TapAsync("Return to the app", "link");
        return await Phone.WaitForAsync(s => s.Contains("toast: The payment"));
    }

    /// <summary>The hospital's payment pages, 1 Hesabe's or 2 HyperPay's: the server's general settings, and the app's copy of them.</summary>
    async Task GatewayAsync(int paymentSource)
    {
        Store.PaymentSource = paymentSource;
        // Settings is changed on the UI thread through Phone.OnUi, the same way the app itself
        // would change it.
        await Phone.OnUi(() => Settings.PaymentSource = paymentSource);
    }

    [Fact]
    public async Task Cards_are_listed_and_one_is_deleted_only_after_confirming()
    {
        var screen = await OpenAsync("Payment cards");
        Assert.Contains("4242", screen);
        Assert.Contains("1188", screen);

        // Find gives the number of the line that holds the card's digits; the card's delete
        // control is the next numbered element, hence + 1.
        await Phone.RunAsync($"tap {Find(screen, "4242") + 1}");
        await TapAsync("No", "button");
        // Answering No keeps both cards on the server.
        Assert.Equal(2, Cards.Count);

        // A dialog left with the back key deletes nothing, nor later on.
        await Phone.RunAsync($"tap {Find(await Phone.ScreenAsync(), "1188") + 1}");
        // The back key closes the dialog; the next delete then goes through the OK path for the
        // other card.
        await Phone.RunAsync("back");

        await Phone.RunAsync($"tap {Find(await Phone.ScreenAsync(), "4242") + 1}");
        await TapAsync("OK", "button");
        // The list reloads after the delete, so the test waits for 4242 to leave the screen before
        // asserting.
        screen = await Phone.WaitForAsync(s => !s.Contains("4242"));
        Assert.DoesNotContain("4242", screen);
        Assert.Contains("The card was deleted successfully", screen);
        // Only c2 remains, which shows that the deleted 4242 card was c1.
        Assert.Equal("c2", Assert.Single(Cards).Id);
    }

    [Fact]
    public async Task A_card_the_server_did_not_delete_gets_no_success_message()
    {
        var screen = await OpenAsync("Payment cards");
        // Removing c1 from the store before tapping means the server's delete finds no card to
        // remove.
        Cards.RemoveAll(c => c.Id == "c1");

        await Phone.RunAsync($"tap {Find(screen, "4242") + 1}");
        await TapAsync("OK", "button");
        // This wait is expected to time out after 3 seconds; the screen it returns must still lack
        // the success message.
        screen = await Phone.WaitForAsync(s => s.Contains("The card was deleted successfully"), TimeSpan.FromSeconds(3));
        Assert.DoesNotContain("The card was deleted successfully", screen);
        Assert.DoesNotContain(Phone.Handset.Events, e => e.Contains("crashed"));
    }

    [Fact]
    public async Task Without_the_server_a_card_is_neither_deleted_nor_added_and_the_app_says_so()
    {
        var screen = await OpenAsync("Payment cards");
        // The server stops after the list has loaded, so only the delete and the add requests
        // fail.
        await Server.StopAsync();

        await Phone.RunAsync($"tap {Find(screen, "4242") + 1}");
        await TapAsync("OK", "button");
        screen = await Phone.WaitForAsync(s => s.Contains("toast: Something went wrong"));
        Assert.Contains("toast: Something went wrong", screen);
        // The app stays on the card list after the failure.
        Assert.StartsWith("== Payment cards ==", screen);

        screen = await TapAsync("Add a new card");
        Assert.DoesNotContain("Card registration", screen);
        Assert.DoesNotContain(Phone.Handset.Events, e => e.StartsWith("unhandled exception"));
    }

    [Theory]
    [InlineData(2, "/Home/Register?id=")]
    [InlineData(1, "/Hesabe/Register?id=")]
    public async Task A_new_card_is_registered_through_the_gateway_once_it_is_paid(int paymentSource, string page)
    {
        await OpenAsync("Payment cards");
        // The source is set after OpenAsync, so it is in place before "Add a new card" asks for a
        // gateway page.
        await GatewayAsync(paymentSource);
        var screen = await TapAsync("Add a new card");
        screen = await Phone.WaitForAsync(s => s.Contains("Card registration"));
        Assert.Contains(page, screen);
        Assert.Equal("Registration", Store.D.Payments.Last().Kind);

        screen = await ReturnFromGatewayAsync(paid: true);
        Assert.Contains("The payment was completed successfully.", screen);
        // Paying for the registration adds a third card on the server.
        Assert.Equal(3, Cards.Count);
        Assert.Contains(Cards[2].CardNumber, await Phone.WaitForAsync(s => s.Contains(Cards[2].CardNumber)));
    }

    [Fact]
    public async Task Returning_unpaid_from_the_gateway_is_reported_and_adds_nothing()
    {
        await OpenAsync("Payment cards");
        await TapAsync("Add a new card");

        var screen = await ReturnFromGatewayAsync(paid: false);
        Assert.Contains("The payment was not completed.", screen);
        Assert.Contains("Add a new card", screen);
        Assert.Equal(2, Cards.Count);
        // Nothing was marked paid, and the store records the payment as unpaid.
        Assert.False(Store.D.Payments.Last().Paid);
    }

    [Theory]
    [InlineData(2, "/Home/pay?id=")]
    [InlineData(1, "/Hesabe/pay?id=")]
    public async Task Balance_is_topped_up_through_the_gateway(int paymentSource, string page)
    {
        var screen = await OpenAsync("My balance");
        await GatewayAsync(paymentSource);
        // Screen rows join their labels with " | "; here sara's starting balance reads 250.00.
        Assert.Contains("Sara Al-Harbi | My balance | : | 250.00", screen);

        // Sara's amount and Confirm are the first.
        await TypeAsync(1, "100");
        await TapAsync("Confirm", "button");
        screen = await Phone.WaitForAsync(s => s.Contains("100.00 SAR"));
        Assert.Contains(page, screen);

        screen = await ReturnFromGatewayAsync(paid: true);
        // 250.00 plus the 100 typed comes to 350.00 once the top-up is paid.
        screen = await Phone.WaitForAsync(s => s.Contains("350.00"));
        Assert.Contains("Sara Al-Harbi | My balance | : | 350.00", screen);
    }

    [Fact]
    public async Task A_top_up_without_an_amount_is_refused()
    {
        await OpenAsync("My balance");
        // The payment count is read first, so the assert can show that the refused top-up created
        // no payment.
        var before = Store.D.Payments.Count;

        await TapAsync("Confirm", "button");
        var screen = await Phone.WaitForAsync(s => s.Contains("toast: Enter an amount"));
        Assert.Contains("toast: Enter an amount", screen);
        Assert.Equal(before, Store.D.Payments.Count);
    }

    [Fact]
    public async Task Invoices_are_listed_and_one_opens_its_pdf()
    {
        await OpenAsync("My balance");
        await TapAsync("My invoices");
        var screen = await Phone.WaitForAsync(s => s.Contains("Dr. Maha Al-Dosari"));

        await TapAsync("Dr. Maha Al-Dosari");
        // Tapping an invoice opens its PDF address in the browser rather than inside the app.
        Assert.Contains(Phone.Handset.Events, e => e == $"browser: {Url}/api/invoice/pdf/7003");
    }

    [Fact]
    public async Task Payment_history_lists_the_accounts_transactions()
    {
        await OpenAsync("My balance");
        await TapAsync("☰", "menu");
        await TapAsync("Payment history");
        var screen = await Phone.WaitForAsync(s => s.Contains("Transaction no."));
        Assert.Contains("7a1b2c3d-4e5f-4a6b-8c7d-9e0f1a2b3c4d", screen);
        Assert.Contains("Transaction status : Paid", screen);
        // The list must not contain the entry holding 3c2b1a09.
        Assert.DoesNotContain("3c2b1a09", screen);
    }

    [Fact]
    public async Task Payment_history_without_the_server_says_something_went_wrong()
    {
        await OpenAsync("My balance");
        await TapAsync("☰", "menu");
        // The server stops after the menu is open, so only the history request fails.
        await Server.StopAsync();
        await TapAsync("Payment history");
        Assert.Contains("toast: Something went wrong", await Phone.WaitForAsync(s => s.Contains("toast: Something went wrong")));
    }
}
