using Microsoft.AspNetCore.Builder;
using RemoteViewer.Gateway;

namespace RemoteViewer.Tests;

/// <summary>The gateway stand-in, run in this process on a free port of 127.0.0.1.</summary>
internal sealed class TestGateway : IAsyncDisposable
{
    private readonly WebApplication _app;
    public string WsUrl { get; }

    private TestGateway(WebApplication app)
    {
        _app = app;
        WsUrl = app.Urls.First().Replace("http://", "ws://") + "/ws";
    }

    public static async Task<TestGateway> StartAsync()
    {
        var app = GatewayServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
        await app.StartAsync();
        return new TestGateway(app);
    }

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync(new CancellationToken(canceled: true));   // drop the sockets still open
        await _app.DisposeAsync();
    }
}
