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

    /// <summary>The server answers nothing for <paramref name="seconds"/>, as over a slow network; the task ends when it answers again.</summary>
    protected Task SlowServerAsync(double seconds)
    {
        var held = new ManualResetEventSlim();
        var answering = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        new Thread(() =>
        {
            lock (Store.Lock)
            {
                held.Set();
                Thread.Sleep(TimeSpan.FromSeconds(seconds));
            }
            answering.SetResult();
        }).Start();
        held.Wait();
        return answering.Task;
    }

    /// <summary>The number of the first element on screen, a list item's own controls too, whose line holds <paramref name="text"/>.</summary>
    protected static int Find(string screen, string text, string kind = null)
    {
        foreach (Match m in Regex.Matches(screen, @"^\s*(\d+)\s+(\w+): (.*)$", RegexOptions.Multiline))
            if ((kind == null || m.Groups[2].Value == kind) && m.Groups[3].Value.Contains(text))
                return int.Parse(m.Groups[1].Value);
        throw new Xunit.Sdk.XunitException($"no '{text}' on screen:\n{screen}");
    }

    /// <summary>The numbers of the elements of <paramref name="kind"/> on screen, in order.</summary>
    static List<string> Numbers(string screen, string kind) =>
        Regex.Matches(screen, $@"^\s*(\d+)\s+{kind}:", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();

    /// <summary>Taps the first element whose line holds <paramref name="text"/> and returns the screen that follows.</summary>
    protected async Task<string> TapAsync(string text, string kind = null) =>
        await Phone.RunAsync($"tap {Find(await Phone.ScreenAsync(), text, kind)}");

    /// <summary>Types into the n-th entry on screen (1-based among entries).</summary>
    protected async Task<string> TypeAsync(int entry, string text) =>
        await Phone.RunAsync($"type {Numbers(await Phone.ScreenAsync(), "entry")[entry - 1]} {text}");

    /// <summary>Picks <paramref name="text"/> in the n-th picker on screen (1-based among pickers), once its list holds it.</summary>
    protected async Task<string> PickAsync(int picker, string text)
    {
        var until = DateTime.UtcNow.AddSeconds(10);
        while (true)
        {
            var screen = await Phone.WaitForAsync(s => Numbers(s, "picker").Count >= picker);
            try { return await Phone.RunAsync($"type {Numbers(screen, "picker")[picker - 1]} {text}"); }
            // The picker's list may still be loading.
            catch (InvalidOperationException) when (DateTime.UtcNow < until) { await Task.Delay(50); }
        }
    }

    /// <summary>Past the intro screens to Home.</summary>
    protected async Task<string> HomeAsync()
    {
        var screen = await Phone.ScreenAsync();
        while (screen.StartsWith("== IntroScreenView"))
            screen = await TapAsync(screen.Contains("button: Start") ? "Start" : "Next", "button");
        return screen;
    }

    /// <summary>Signs in from the side menu's Login and waits for Home, which then shows the patient's name first.</summary>
    protected async Task<string> SignInAsync(string userName = "sara", string password = "Sara@2026")
    {
        await HomeAsync();
        await TapAsync("☰", "menu");
        await TapAsync("Login", "button");
        await LoginAsync(userName, password);
        return await Phone.WaitForAsync(s => Regex.IsMatch(s, @"\A== SyveRio ==\s+1 label: \S"));
    }

    /// <summary>Types the user name and password on the open Login page and taps Sign in.</summary>
    protected async Task<string> LoginAsync(string userName = "sara", string password = "Sara@2026")
    {
        await TypeAsync(1, userName);
        await TypeAsync(2, password);
        return await TapAsync("Sign in", "button");
    }
}
