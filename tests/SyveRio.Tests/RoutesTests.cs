using System.Collections;
using System.Reflection;
using Microsoft.Maui.Controls;
using Xunit;

namespace SyveRio.Tests;

/// <summary>Every route that App.xaml.cs and MauiProgram.cs register opens its page from the phone, signed in.</summary>
public class RoutesTests : AppTest
{
    [Fact]
    public async Task Each_registered_route_opens_its_page()
    {
        await SignInAsync();
        var routes = (IDictionary)typeof(Routing).GetField("s_routes", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
        var failed = new List<string>();
        foreach (var route in routes.Keys.Cast<string>().ToList())
        {
            var type = (Type)routes[route]!.GetType().GetField("_type", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(routes[route])!;
            try
            {
                // The chat's details open with the chat the list hands on, as ChatOnlineViewModel does.
                var query = new Dictionary<string, object> { { "chat", new SyveRio.Models.ChatOnlineModel() } };
                await await Phone.OnUi(() => Shell.Current.GoToAsync(route, query));
                await Phone.IdleAsync();
                // A page may open a modal over it (the child vaccines ask for a branch first).
                var page = await Phone.OnUi(() => Shell.Current.Navigation.NavigationStack.Last());
                if (page?.GetType() != type)
                    failed.Add($"{route}: {page?.GetType().Name}");
                while (await Phone.OnUi(() => Shell.Current.Navigation.ModalStack.Count) > 0)
                    await await Phone.OnUi(() => Shell.Current.Navigation.PopModalAsync(false));
                await await Phone.OnUi(() => Shell.Current.Navigation.PopToRootAsync(false));
            }
            catch (Exception ex)
            {
                failed.Add($"{route}: {ex}");
            }
        }
        Assert.True(failed.Count == 0, string.Join("\n", failed));
    }
}
