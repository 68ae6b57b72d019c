/*
 * Drives WsPeerChannel against an in-process gateway through the Peer helper, which turns one
 * channel's Welcome, PeerJoined and PeerLeft callbacks into text lines on a blocking queue and its
 * frames into (sender, bytes) pairs, so a test can wait for events in order. The first test checks
 * room separation, join counts, frames both ways, leave notices and that a closed channel stops
 * using CPU. The second checks that connecting to a closed port fails without raising Closed.
 */
using System.Collections.Concurrent;
using RemoteViewer.Client.Services;

namespace RemoteViewer.Tests;

// Runs alone, so the CPU reading at the end sees no other test's work.
[CollectionDefinition(nameof(GatewayTests), DisableParallelization = true)]
[Collection(nameof(GatewayTests))]
public class GatewayTests
{
    private sealed class Peer
    {
        public readonly WsPeerChannel Channel;
        public readonly BlockingCollection<string> Events = new();
        public readonly BlockingCollection<(string From, byte[] Frame)> Frames = new();
        /// <summary>
        /// Empty until the Welcome callback stores the id the gateway assigned, so checks that
        /// compare against it must come after Next has returned that welcome.
        /// </summary>
        public string Id = "";

        public Peer(string url, string room, string role, string name)
        {
            Channel = new WsPeerChannel(url, room, role, name);
            Channel.Welcome += id => { Id = id; Events.Add("welcome " + id); };
            Channel.PeerJoined += (id, r, n) => Events.Add($"joined {id} {r} {n}");
            Channel.PeerLeft += id => Events.Add("left " + id);
            Channel.FrameReceived += (id, f) => Frames.Add((id, f));
        }

        /// <summary>
        /// Waits up to 5000 ms for the next queued event and fails the test if none comes, so a
        /// missing notice fails instead of hanging.
        /// </summary>
        public string Next()
        {
            Assert.True(Events.TryTake(out var e, 5000), "no gateway event");
            return e!;
        }
    }

    [Fact]
    public async Task Two_channels_in_a_room_see_each_other_and_exchange_frames()
    {
        await using var gw = await TestGateway.StartAsync();
        var host = new Peer(gw.WsUrl, "office", "host", "PC1");
        Assert.True(await host.Channel.ConnectAsync());
        Assert.StartsWith("welcome ", host.Next());

        var viewer = new Peer(gw.WsUrl, "office", "viewer", "phone");
        var stranger = new Peer(gw.WsUrl, "home", "viewer", "other");
        Assert.True(await viewer.Channel.ConnectAsync());
        Assert.True(await stranger.Channel.ConnectAsync());
        string welcome = viewer.Next();
        Assert.Equal("welcome " + viewer.Id, welcome);
        Assert.Equal($"joined {host.Id} host PC1", viewer.Next());
        Assert.Equal(1, viewer.Channel.PeersAtJoin);
        Assert.Equal($"joined {viewer.Id} viewer phone", host.Next());
        Assert.Equal(0, stranger.Channel.PeersAtJoin);

        Assert.True(host.Channel.SendRaw(new byte[] { 1, 2, 3 }));
        Assert.True(viewer.Frames.TryTake(out var atViewer, 5000));
        Assert.Equal(host.Id, atViewer.From);
        Assert.Equal(new byte[] { 1, 2, 3 }, atViewer.Frame);
        // 300,000 bytes with only the last byte set, so the equality check shows the whole frame
        // arrived, tail included.
        var big = new byte[300_000];
        big[^1] = 9;
        Assert.True(viewer.Channel.SendRaw(big, priority: true));
        Assert.True(host.Frames.TryTake(out var atHost, 5000));
        Assert.Equal(viewer.Id, atHost.From);
        Assert.Equal(big, atHost.Frame);

        viewer.Channel.Close();
        Assert.Equal("left " + viewer.Id, host.Next());
        Assert.False(viewer.Channel.SendRaw(new byte[] { 4 }));
        Assert.Empty(stranger.Frames);
        Assert.Single(stranger.Events);   // its own welcome only
        host.Channel.Dispose();
        stranger.Channel.Dispose();

        // The closed viewer's send loop has ended: it keeps no core busy.
        var cpu = System.Diagnostics.Process.GetCurrentProcess().TotalProcessorTime;
        // Over 500 ms of wall time the process must use under 250 ms of CPU, which one spinning
        // core would exceed.
        Thread.Sleep(500);
        Assert.True(System.Diagnostics.Process.GetCurrentProcess().TotalProcessorTime - cpu < TimeSpan.FromMilliseconds(250));
    }

    [Fact]
    public async Task Connect_fails_where_nothing_listens()
    {
        // Binding port 0 yields a free port; stopping the listener leaves that port with nothing
        // listening.
        var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        l.Start();
        int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        var closed = false;
        var ch = new WsPeerChannel($"ws://127.0.0.1:{port}/ws", "office", "viewer");
        ch.Closed += () => closed = true;
        Assert.False(await ch.ConnectAsync());
        Assert.False(closed);
    }
}
