using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Phone;
using SyveRio.Api;
using Xunit;

namespace SyveRio.Tests;

/// <summary>
/// A test as a person meets the app: the server stand-in in-process on 127.0.0.1 with a free port, and the app on
/// the phone stand-in with a fresh data folder, started as Android starts it.
/// </summary>
public abstract class AppTest : IAsyncLifetime
{
    protected WebApplication Server { get; private set; } = null!;
    protected Store Store { get; private set; } = null!;
    protected PhoneHost Phone { get; private set; } = null!;
    protected string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "syverio-test-" + Guid.NewGuid().ToString("N"));
    protected string Url { get; private set; } = null!;

    public virtual async Task InitializeAsync()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();
        Server = await ApiServer.Start(Url);
        Store = Server.Services.GetRequiredService<Store>();
        await StartPhoneAsync();
    }

    /// <summary>Starts the app (again), keeping its data folder, as a phone does after the app was closed.</summary>
    protected async Task StartPhoneAsync()
    {
        Phone?.Dispose();
        Phone = new PhoneHost(typeof(SyveRio.Helpers.Settings).Assembly, DataFolder, Url);
        await Phone.StartAsync();
    }

    public async Task DisposeAsync()
    {
        Phone?.Dispose();
        await Server.DisposeAsync();
        try { Directory.Delete(DataFolder, true); } catch (IOException) { }
    }

    /// <summary>The number of the first element on screen whose line holds <paramref name="text"/>.</summary>
    protected static int Find(string screen, string text, string kind = null)
    {
        foreach (Match m in Regex.Matches(screen, @"^\s*(\d+) (\w+): (.*)$", RegexOptions.Multiline))
            if ((kind == null || m.Groups[2].Value == kind) && m.Groups[3].Value.Contains(text))
                return int.Parse(m.Groups[1].Value);
        throw new Xunit.Sdk.XunitException($"no '{text}' on screen:\n{screen}");
    }

    /// <summary>Taps the first element whose line holds <paramref name="text"/> and returns the screen that follows.</summary>
    protected async Task<string> TapAsync(string text, string kind = null) =>
        await Phone.RunAsync($"tap {Find(await Phone.ScreenAsync(), text, kind)}");

    /// <summary>Types into the n-th entry on screen (1-based among entries).</summary>
    protected async Task<string> TypeAsync(int entry, string text)
    {
        var screen = await Phone.ScreenAsync();
        var numbers = Regex.Matches(screen, @"^\s*(\d+) entry:", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
        return await Phone.RunAsync($"type {numbers[entry - 1]} {text}");
    }
}
