using Plugin.Firebase.CloudMessaging;
using SyveRio.Helpers;
using Xunit;

namespace SyveRio.Tests;

/// <summary>
/// The app's push work: the device's token registered with the server, and a push message handled by its type.
/// </summary>
public class PushTests : AppTest
{
    /// <summary>Whether the server holds the token, and for which account.</summary>
    (bool, int?) Device(string token)
    {
        lock (Store.Lock)
            return (Store.Devices.TryGetValue(token, out var account), account);
    }

    [Fact]
    public async Task The_token_is_registered_at_start_and_for_the_account_after_sign_in()
    {
        var token = CrossFirebaseCloudMessaging.Token;
        await Phone.WaitForAsync(_ => Device(token).Item1);
        Assert.Equal((true, null), Device(token));
        Assert.Equal(token, Settings.DeviceToken);

        await SignInAsync();
        await Phone.WaitForAsync(_ => Device(token).Item2 == 1);
        Assert.Equal((true, 1), Device(token));
    }

    [Fact]
    public async Task A_chat_push_message_reloads_the_open_conversations()
    {
        await SignInAsync();
        await TapAsync("Contact us");
        await TapAsync("My messages");
        await Phone.WaitForAsync(s => s.Contains("Long wait"));
        lock (Store.Lock)
            Store.D.Chats.Single(c => c.ContactUsId == 2).Subject = "Waiting time answered";

        await Phone.RunAsync("push title=Support body=New_reply notification_type=ChattingNotification internal_key=2");
        var screen = await Phone.WaitForAsync(s => s.Contains("Waiting time answered"));
        Assert.Contains("Waiting time answered", screen);
    }
}
