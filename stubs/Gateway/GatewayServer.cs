// Stand-in for the WebSocket gateway server (DiscoveryConfig.GatewayWsUrl), which can't be had here.
// dotnet run --project stubs/Gateway -- --urls http://127.0.0.1:8080
// ws://HOST:PORT/ws?room=R&role=ROLE&name=NAME joins room R. Each socket gets a short id and a text
// welcome {"type":"welcome","self":ID,"peers":[{"id","role","name"},...]}; the others get
// {"type":"peer-joined","peer":{...}} and, when it closes, {"type":"peer-left","id":ID}. Every binary
// message goes unchanged to every other socket of the same room.
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;

namespace RemoteViewer.Gateway;

public static class GatewayServer
{
    private sealed record Peer(string Id, string Role, string Name, WebSocket Socket)
    {
        public readonly SemaphoreSlim SendGate = new(1, 1);
    }

    private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, Peer>> Rooms = new();
    private static int _nextId;

    public static async Task Main(string[] args) => await Create(args).RunAsync();

    public static WebApplication Create(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        app.UseWebSockets();
        app.Map("/ws", async ctx =>
        {
            if (!ctx.WebSockets.IsWebSocketRequest) { ctx.Response.StatusCode = 400; return; }
            string room = ctx.Request.Query["room"].ToString();
            var peer = new Peer(Interlocked.Increment(ref _nextId).ToString("x"),
                ctx.Request.Query["role"].ToString(), ctx.Request.Query["name"].ToString(),
                await ctx.WebSockets.AcceptWebSocketAsync());
            await Serve(room, peer);
        });
        return app;
    }

    private static object Describe(Peer p) => new { id = p.Id, role = p.Role, name = p.Name };

    private static async Task Serve(string roomName, Peer self)
    {
        var room = Rooms.GetOrAdd(roomName, _ => new());
        var others = room.Values.ToList();
        room[self.Id] = self;
        await SendText(self, new { type = "welcome", self = self.Id, peers = others.Select(Describe) });
        foreach (var p in others) await SendText(p, new { type = "peer-joined", peer = Describe(self) });
        try
        {
            var buf = new byte[65536];
            using var acc = new MemoryStream();
            while (self.Socket.State == WebSocketState.Open)
            {
                acc.SetLength(0);
                WebSocketReceiveResult res;
                do
                {
                    res = await self.Socket.ReceiveAsync(buf, CancellationToken.None);
                    if (res.MessageType == WebSocketMessageType.Close) return;
                    acc.Write(buf, 0, res.Count);
                } while (!res.EndOfMessage);
                if (res.MessageType != WebSocketMessageType.Binary) continue;
                byte[] msg = acc.ToArray();
                foreach (var p in room.Values)
                    if (p != self) await Send(p, msg, WebSocketMessageType.Binary);
            }
        }
        catch (WebSocketException) { }
        finally
        {
            room.TryRemove(self.Id, out _);
            foreach (var p in room.Values) await SendText(p, new { type = "peer-left", id = self.Id });
            try { await self.Socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "bye", CancellationToken.None); } catch { }
        }
    }

    private static Task SendText(Peer p, object message) =>
        Send(p, Encoding.UTF8.GetBytes(JsonSerializer.Serialize(message)), WebSocketMessageType.Text);

    private static async Task Send(Peer p, byte[] data, WebSocketMessageType type)
    {
        await p.SendGate.WaitAsync();
        try { await p.Socket.SendAsync(data, type, true, CancellationToken.None); }
        catch { /* the peer's own loop notices the broken socket */ }
        finally { p.SendGate.Release(); }
    }
}
