/*
 * Unit tests that call the client services directly, with no window: the language table, saved
 * window bounds, session security rules, Wake-on-LAN packets, peer encryption, the TCP frame
 * channel, and the gateway envelope and screen delta codecs. Each test first checks a normal round
 * trip, then feeds bad input and expects the rejection path: null, false, an exception or a closed
 * channel. The Loc and WindowGeometry tests read back files under TestProfile.AppDir.
 */
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using RemoteViewer.Client.Services;
using TcpHolePunching.Messages;

namespace RemoteViewer.Tests;

public class ClientServicesTests
{
    [Fact]
    public void Loc_switches_language_persists_it_and_falls_back()
    {
        // Counts Changed events. Switching to "ko" raises one and the "fr" fallback to "en" raises
        // a second, so the total is 2. This assumes the language was not already "ko" when the
        // test began. The handler is removed in finally because Loc is static and would keep it
        // for later tests.
        int changed = 0;
        Action onChanged = () => changed++;
        Loc.Changed += onChanged;
        try
        {
            Loc.Current = "ko";
            Assert.Equal("연결 관리", Loc.T("Connection"));
            Assert.Equal("PC1에 연결 중…", Loc.T("StConnecting", "PC1"));
            // The chosen code is stored in language.txt, so the choice persists and the fallback
            // to "en" overwrites it.
            Assert.Equal("ko", File.ReadAllText(Path.Combine(TestProfile.AppDir, "language.txt")));

            // An unsupported code switches to English; a missing key comes back as itself.
            Loc.Current = "fr";
            Assert.Equal("en", Loc.Current);
            Assert.Equal("Connection", Loc.T("Connection"));
            Assert.Equal("NoSuchKey", Loc.T("NoSuchKey"));
            Assert.Equal("en", File.ReadAllText(Path.Combine(TestProfile.AppDir, "language.txt")));

            Loc.Current = "en";   // no change, no event
            Assert.Equal(2, changed);
        }
        finally { Loc.Changed -= onChanged; }
    }

    [Fact]
    public void WindowGeometry_saves_and_loads_back_and_a_malformed_file_gives_null()
    {
        var b = new WindowGeometry.Bounds(1280, 720, 10, 20, true);
        WindowGeometry.Save(b);
        Assert.Equal(b, WindowGeometry.Load());

        // Overwrites the file Save just wrote with broken JSON, so Load must return null instead
        // of throwing.
        File.WriteAllText(Path.Combine(TestProfile.AppDir, "rv-remotewin.json"), "{not json");
        Assert.Null(WindowGeometry.Load());
    }

    [Fact]
    public void SessionSecurity_allow_list_one_time_code_and_audit_log()
    {
        var sec = new SessionSecurity();
        // Every name passes until UseAllowList is turned on. The entries " Alice ;bob\n\n" must
        // then match "alice " and "BOB", so entries are split on ';' and newlines, trimmed, blank
        // ones dropped, and compared without case.
        Assert.True(sec.IsAllowed("anyone"));
        sec.UseAllowList = true;
        sec.SetAllowList(" Alice ;bob\n\n");
        Assert.True(sec.IsAllowed("alice "));
        Assert.True(sec.IsAllowed("BOB"));
        Assert.False(sec.IsAllowed("mallory"));

        // Before RequireOneTimeCode, the password itself is the secret. After it, the six-digit
        // code replaces the password. With no code active, the result matches nothing.
        Assert.Equal("pw", sec.EffectiveSecret("pw"));
        sec.RequireOneTimeCode = true;
        Assert.NotEqual("pw", sec.EffectiveSecret("pw"));   // no code active: nothing matches
        string code = sec.GenerateCode();
        Assert.Matches("^[0-9]{6}$", code);
        Assert.Equal(code, sec.CurrentCode);
        Assert.Equal(code, sec.EffectiveSecret("pw"));
        sec.ClearCode();
        Assert.Null(sec.CurrentCode);

        string? logged = null;
        sec.Logged += l => logged = l;
        // An audit line ends with tab-separated kind and text, and RecentAudit(1) returns that
        // newest line. With AuditLogEnabled off, nothing is recorded.
        sec.Audit("login", "PC1 accepted");
        Assert.EndsWith("\tlogin\tPC1 accepted", logged);
        Assert.Equal(logged, sec.RecentAudit(1).Single());
        sec.AuditLogEnabled = false;
        sec.Audit("login", "not written");
        Assert.DoesNotContain(sec.RecentAudit(), l => l.Contains("not written"));
    }

    [Fact]
    public void WolSender_builds_the_magic_packet_and_sends_it()
    {
        byte[] pkt = WolSender.BuildMagicPacket("aa-bb-cc-dd-ee-ff")!;
        // 102 bytes is six 0xFF bytes followed by the six-byte MAC sixteen times, so bytes 96 to
        // 101 are the MAC. Dash, colon and unseparated forms are accepted. Three octets, or text
        // that is not a MAC, fail.
        Assert.Equal(102, pkt.Length);
        Assert.All(pkt[..6], b => Assert.Equal(0xFF, b));
        Assert.Equal(new byte[] { 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF }, pkt[96..]);
        Assert.Null(WolSender.BuildMagicPacket("AA:BB:CC"));
        Assert.False(WolSender.Send("not a mac", "127.0.0.1"));

        using var rx = new UdpClient(new IPEndPoint(IPAddress.Loopback, 9));
        Assert.True(WolSender.Send("AA:BB:CC:DD:EE:FF", "127.0.0.1"));
        IPEndPoint? from = null;
        Assert.Equal(WolSender.BuildMagicPacket("AABBCCDDEEFF"), rx.Receive(ref from));
    }

    [Fact]
    public void PeerCrypto_round_trips_and_rejects_tampering_and_missing_keys()
    {
        Assert.StartsWith("OK:", PeerCrypto.SelfTest());
        var key = new byte[32];
        var a = new PeerCrypto(); a.SetSessionKey(key);
        var b = new PeerCrypto(); b.SetSessionKey(key);
        byte[] blob = a.Encrypt(new byte[] { 1, 2, 3 });
        // Encryption adds 28 bytes to the payload. A blob cut to 20 bytes, or a decrypt without a
        // key, gives null. Encrypting without a key, or setting a key of any length other than 32,
        // throws.
        Assert.Equal(3 + 28, blob.Length);
        Assert.Equal(new byte[] { 1, 2, 3 }, b.Decrypt(blob));
        Assert.Null(b.Decrypt(blob[..20]));
        Assert.Null(new PeerCrypto().Decrypt(blob));
        Assert.Throws<InvalidOperationException>(() => new PeerCrypto().Encrypt(new byte[1]));
        Assert.Throws<ArgumentException>(() => a.SetSessionKey(new byte[16]));
    }

    private static (Socket, Socket) SocketPair()
    {
        // Port 0 lets the OS choose a free port. Disposing the listener after AcceptSocket leaves
        // the accepted pair connected.
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        client.Connect((IPEndPoint)listener.LocalEndpoint);
        return (client, listener.AcceptSocket());
    }

    [Fact]
    public void PeerChannel_delivers_whole_frames_and_a_corrupt_prefix_ends_it()
    {
        var (a, b) = SocketPair();
        var got = new BlockingCollection<byte[]>();
        var closed = new ManualResetEventSlim();
        var rx = new PeerChannel(b);
        var tx = new PeerChannel(a);

        byte[] frame = new ScreenImageDataMessage { sMessage = "KEY", bData = "a"u8.ToArray() }.GetBytes();
        // A 200,000-byte payload must arrive as one frame, byte for byte equal to what was sent.
        byte[] big = new ScreenImageDataMessage { sMessage = "JPEG", bData = new byte[200_000] }.GetBytes();
        Assert.True(tx.SendRaw(frame));
        // Sends the first frame before any handler is attached or Start is called, so the test
        // checks that bytes waiting in the socket are not lost.
        Thread.Sleep(200);   // the first frame is there before anyone listens
        rx.FrameReceived += got.Add;
        rx.Closed += closed.Set;
        rx.Start();
        Assert.True(tx.SendRaw(big));
        Assert.True(got.TryTake(out var f1, 5000));
        Assert.Equal(frame, f1);
        Assert.Equal("KEY", ScreenImageDataMessage.FromBytes(f1)!.sMessage);
        Assert.True(got.TryTake(out var f2, 5000));
        Assert.Equal(big, f2);

        // A length prefix of 3 is less than the 8 bytes the prefix fields alone take up. The
        // channel must close without delivering anything.
        var corrupt = new byte[8];
        BinaryPrimitives.WriteInt32LittleEndian(corrupt, 3);
        Assert.True(tx.SendRaw(corrupt));
        Assert.True(closed.Wait(5000));
        Assert.Empty(got);
        tx.Close();
        rx.Close();
    }

    [Fact]
    public void Envelope_and_delta_reject_malformed_bytes()
    {
        // An empty buffer, and a three-byte buffer starting with 3, must both be refused.
        Assert.True(GatewayEnvelope.TryUnwrap(GatewayEnvelope.Wrap("ab", new byte[] { 7 }), out var id, out var frame));
        Assert.Equal("ab", id);
        Assert.Equal(new byte[] { 7 }, frame);
        Assert.False(GatewayEnvelope.TryUnwrap(Array.Empty<byte>(), out _, out _));
        Assert.False(GatewayEnvelope.TryUnwrap(new byte[] { 3, (byte)'a', (byte)'b' }, out _, out _));

        // One 64×64 tile at X 64 covers the right half of a 128×64 screen. The round trip must
        // keep the size, the position and the JPEG bytes. Dropping the last byte, or keeping only
        // the first 8, gives null.
        var d = new ScreenDelta(128, 64, new[] { new DeltaTile { X = 64, Y = 0, W = 64, H = 64, Jpeg = new byte[] { 1, 2 } } });
        byte[] bytes = d.ToBytes();
        var back = ScreenDelta.FromBytes(bytes)!;
        Assert.Equal((128, 64, 64), (back.W, back.H, back.Tiles.Single().X));
        Assert.Equal(new byte[] { 1, 2 }, back.Tiles.Single().Jpeg);
        Assert.Null(ScreenDelta.FromBytes(bytes[..^1]));
        Assert.Null(ScreenDelta.FromBytes(bytes[..8]));
    }
}
