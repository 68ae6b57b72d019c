using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Threading;
using RemoteViewer.Client.Services;
using RemoteViewer.Mobile;
using RemoteViewer.Mobile.ViewModels;
using RemoteViewer.Mobile.Views;
using TcpHolePunching.Messages;

[assembly: Avalonia.Headless.AvaloniaTestApplication(typeof(RemoteViewer.Tests.AppSession))]

namespace RemoteViewer.Tests;

/// <summary>
/// The real App on Avalonia's headless platform (its Initialize installs the backends), and a
/// MainView with its MainViewModel made as App makes them, in a phone-sized window. Avalonia lets
/// no lifetime be set once the app is set up, so each test makes its own view.
/// </summary>
internal sealed class AppSession : IAsyncDisposable
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>().UseSkia()
        .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });

    public Window Window { get; }
    public MainView View { get; }
    public MainViewModel Vm => (MainViewModel)View.DataContext!;
    public TestGateway Gateway { get; }
    public string Server => new Uri(Gateway.WsUrl).Authority;

    private AppSession(TestGateway gateway)
    {
        Gateway = gateway;
        View = new MainView { DataContext = new MainViewModel() };
        Window = new Window { Width = 400, Height = 800, Content = View };
        Window.Show();
    }

    public static async Task<AppSession> StartAsync() => new(await TestGateway.StartAsync());

    /// <summary>A host PC1 in the room office, and the app viewing it.</summary>
    public TestHost? Host { get; private set; }

    public static async Task<AppSession> ViewingAsync()
    {
        var app = await StartAsync();
        app.Host = await TestHost.JoinAsync(app.Gateway, "office", "PC1");
        await app.ConnectAsync(app.Host);
        return app;
    }

    /// <summary>Lists the hosts of the groups and connects to <paramref name="host"/> with its password.</summary>
    public async Task ConnectAsync(TestHost host, string groups = "office")
    {
        Vm.Introducer = Server;
        Vm.Group = groups;
        await Vm.RegisterCommand.ExecuteAsync(null);
        await Until(() => Vm.Hosts.Contains(host.Key));
        Vm.SelectHost(host.Key);
        Vm.Password = TestHost.Secret;
        Vm.ConnectHostCommand.Execute(null);
        await Until(() => Vm.IsViewing);
        Assert.StartsWith("HELLO", await host.NextAsync());
    }

    public static async Task Until(Func<bool> condition, int timeoutMs = 8000)
    {
        var sw = Stopwatch.StartNew();
        while (!condition())
        {
            if (sw.ElapsedMilliseconds > timeoutMs) Assert.Fail("timed out waiting");
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(10);
        }
        Dispatcher.UIThread.RunJobs();
    }

    public async ValueTask DisposeAsync()
    {
        Window.Close();
        Host?.Dispose();
        await Gateway.DisposeAsync();
    }
}

/// <summary>The test joining a gateway room as a remote host: it answers HELLO by the password and records what the app sends.</summary>
internal sealed class TestHost : IDisposable
{
    public const string Secret = "secret";
    private readonly WsPeerChannel _ws;
    private readonly BlockingCollection<string> _received = new();
    private string? _viewer;

    public string Key { get; }

    private TestHost(string url, string group, string name)
    {
        Key = $"{name} ({group})";
        _ws = new WsPeerChannel(url, group, "host", name);
        string self = "";
        _ws.Welcome += id => self = id;
        _ws.FrameReceived += (from, frame) =>
        {
            var msg = ScreenImageDataMessage.FromBytes(frame)!;
            string text = Encoding.UTF8.GetString(msg.bData);
            _received.Add($"{msg.sMessage} {text}".TrimEnd());
            if (msg.sMessage != "HELLO" || !text.StartsWith(self + "\n")) return;
            bool ok = text.Split('\n')[1] == Secret;
            if (ok) _viewer = from;
            Send(ok ? "OK" : "DENY", Encoding.UTF8.GetBytes(from));
        };
    }

    public static async Task<TestHost> JoinAsync(TestGateway gw, string group, string name)
    {
        var host = new TestHost(gw.WsUrl, group, name);
        Assert.True(await host._ws.ConnectAsync());
        return host;
    }

    public string? Viewer => _viewer;

    public void Send(string kind, byte[] data) =>
        _ws.SendRaw(new ScreenImageDataMessage { sMessage = kind, bData = data }.GetBytes());

    public void Send(string kind, string text) => Send(kind, Encoding.UTF8.GetBytes(text));

    /// <summary>The next message from the app, pumping the UI meanwhile.</summary>
    public async Task<string> NextAsync()
    {
        string? m = null;
        await AppSession.Until(() => _received.TryTake(out m));
        return m!;
    }

    public async Task ExpectAsync(params string[] messages)
    {
        foreach (var expected in messages) Assert.Equal(expected, await NextAsync());
    }

    public bool NothingReceived => _received.Count == 0;

    public void Dispose() => _ws.Dispose();
}
