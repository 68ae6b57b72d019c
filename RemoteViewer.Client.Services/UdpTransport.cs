using System.Buffers;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace RemoteViewer.Client.Services;

/// <summary>
/// Peer-to-peer datagram transport.
///
/// Wire format, every datagram:
///   [4] magic  [1] type  [4] peerSession  ...
/// The peerSession cookie: the receiver drops every datagram that is not addressed to its own session,
/// so the sender states who it thinks it is talking to.
///
/// Data: [9..13) msgSeq u32, [13..15) frag u16, [15..17) total u16, [17] inter-coded flag, [18..) chunk.
/// A message that is missing a fragment when it times out is discarded whole — a partial message is no message.
/// Chunk size 1200 keeps every datagram below a typical 1500-byte MTU after the IP and UDP headers.
/// </summary>
internal sealed class UdpTransport : IDisposable
{
    public const int MaxPayload = 1200;
    private const int HeaderData = 18;   // magic4 + type1 + peer4 + seq4 + frag2 + total2 + flags1
    private const int HeaderFec = 19;
    private const uint Magic = 0x31555652; // "RVU1"
    private const byte TypeProbe = 0, TypeProbeAck = 1, TypeData = 2, TypeFec = 3, TypeNack = 4;
    private const int MaxMessage = 16_000_000;

    // Test/measurement hook: RV_UDP_LOSS=5 drops 5% of outgoing datagrams inside RawSend.
    // Off by default (parsed once: this is a per-packet path).
    //
    // RV_UDP_FEC: per-message XOR repair. On unless set to 0, false or off.
    private static readonly int _lossPct = int.TryParse(Environment.GetEnvironmentVariable("RV_UDP_LOSS"), out var l) && l > 0 && l <= 100 ? l : 0;
    private static readonly bool _fec = Environment.GetEnvironmentVariable("RV_UDP_FEC") is not { } fec
        || fec != "0" && !fec.Equals("false", StringComparison.OrdinalIgnoreCase) && !fec.Equals("off", StringComparison.OrdinalIgnoreCase);

    public uint MySession { get; }
    public int LocalPort { get; }

    private readonly Socket _sock;
    private readonly CancellationTokenSource _cts = new();
    private uint _txSeq;

    public event Action<IPEndPoint, byte[]>? MessageReceived;
    /// <summary>Fires when a probe ack comes back — the path is proven.</summary>
    public event Action<IPEndPoint>? PathConfirmed;
    public event Action<string>? Log;

    public Func<IPEndPoint, uint> ProbeSessionFor; // host: principal session for this source
    public Func<byte, int, bool>? DropForTest;

    public long PacketsSent;
    public long PacketsReceived;
    public long PacketsDropped;
    public long MessagesDelivered;
    public long MessagesLost;
    public long MessagesRecovered;
    public long PacketsLossInjected;
    public long PacketsSendFailed;

    private readonly System.Collections.Concurrent.ConcurrentDictionary<string, Pending> _pending = new();

    // ---- reflexive discovery -----------------------------------------------
    //   BIND  : { magic:uint32 | nonce:uint64 }                               client->introducer, 12 bytes
    //   BINDR : { magic:uint32(echo) | nonce:uint64 | ip:4 | port:u16 }       introducer->client, 18 bytes
    private const uint BindMagic = 0x31425652; // "RVB1" — client asks "what is my public ip:port?"

    private readonly System.Collections.Concurrent.ConcurrentDictionary<ulong, TaskCompletionSource<IPEndPoint>> _bindWaiters = new();

    /// <summary>
    /// Discover where this socket appears as seen from outside, by asking the introducer
    /// what it observes.
    /// </summary>
    public async Task<IPEndPoint?> DiscoverReflexiveAsync(IPEndPoint introducerUdp, int timeoutMs = 1500)
    {
        var nonce = BitConverter.ToUInt64(RandomNumberGenerator.GetBytes(8));
        var req = new byte[12];
        BitConverter.TryWriteBytes(req.AsSpan(0), BindMagic);
        BitConverter.TryWriteBytes(req.AsSpan(4), nonce);
        // Without RunContinuationsAsynchronously, the caller's continuation could run inline on
        // the receive loop when TrySetResult fires there.
        var tcs = new TaskCompletionSource<IPEndPoint>(TaskCreationOptions.RunContinuationsAsynchronously);
        _bindWaiters[nonce] = tcs;
        try
        {
            // Send a few times — UDP is lossy.
            for (var i = 0; i < 3; i++)
            {
                RawSend(req, req.Length, introducerUdp);
                // Each of the three attempts waits a third of the timeout, so 1500 ms gives 500 ms
                // per send. All three sends carry one nonce, so a reply to an earlier send still
                // completes the waiter.
                if (await Task.WhenAny(tcs.Task, Task.Delay(timeoutMs / 3)) == tcs.Task)
                    return await tcs.Task;
            }
            return null;
        }
        finally
        {
            // The waiter is removed however the call ends, so a reply after the timeout finds no
            // waiter and is dropped.
            _bindWaiters.TryRemove(nonce, out _);
        }
    }

    /// <returns>False when this is not a bind response at all and normal processing should run.</returns>
    private bool TryHandleBindResponse(byte[] buf, int n)
    {
        if (n != HeaderData || BitConverter.ToUInt32(buf, 0) != BindMagic) return false;
        var nonce = BitConverter.ToUInt64(buf, 4);
        if (_bindWaiters.TryRemove(nonce, out var tcs))
        {
            var ip = new IPAddress(new[] { buf[12], buf[13], buf[14], buf[15] });
            int port = buf[16] | (buf[17] << 8);   // little-endian: msg[16]=low byte, msg[17]=high
            tcs.TrySetResult(new IPEndPoint(ip, port));
        }
        return true;
    }

    public UdpTransport(IPAddress bindIp, int port, uint mySession)
    {
        MySession = mySession;
        _sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        // ReuseAddress takes effect only when set before Bind. These option calls are best-effort,
        // and a failure leaves the OS default.
        try { _sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true); } catch { }
        try { _sock.ReceiveBufferSize = 4 << 20; } catch { }
        try { _sock.SendBufferSize = 1 << 20; } catch { }
        // Windows: do not let UDP "port unreachable" ICMP kill the receive loop
        if (OperatingSystem.IsWindows())
            try { _sock.IOControl(unchecked((int)0x9800_000C), new byte[]{0,0,0,0}, null); } catch { }
        _sock.Bind(new IPEndPoint(bindIp, port));
        LocalPort = ((IPEndPoint)_sock.LocalEndPoint!).Port;
        _ = Task.Run(ReceiveLoop);
        _ = Task.Run(ReapLoop);
    }

    /// <summary>Keepalive + path probe. Also what punches the local NAT binding open.</summary>
    public void SendProbe(IPEndPoint to, uint peerSession, ulong nonce)
    {
        var b = new byte[5 + 4 + 8];
        WriteHeader(b, TypeProbe, peerSession);
        BitConverter.TryWriteBytes(b.AsSpan(9), nonce);
        RawSend(b, b.Length, to);
    }

    /// <summary>Send one message, fragmenting as needed. Returns the message seq.</summary>
    public uint Send(IPEndPoint to, uint peerSession, byte[] message, bool interCoded)
    {
        var seq = Interlocked.Increment(ref _txSeq);
        int chunk = (message.Length + MaxPayload - 1) / MaxPayload;
        // An empty message still goes out as one header-only datagram of 18 bytes, so the receiver
        // gets an empty message.
        if (chunk == 0) chunk = 1;
        if (chunk > 0xFFFF) throw new ArgumentException("message needs too many fragments", nameof(message));
        for (int f = 0; f < chunk; f++)
        {
            int off = f * MaxPayload;
            int len = Math.Min(MaxPayload, message.Length - off);
            // Rent may return a larger array, but only HeaderData + len bytes are sent. SendTo is
            // synchronous, so the buffer can be returned right after.
            var p = ArrayPool<byte>.Shared.Rent(HeaderData + len);
            try
            {
                WriteHeader(p, TypeData, peerSession);
                BitConverter.TryWriteBytes(p.AsSpan(9), seq);
                BitConverter.TryWriteBytes(p.AsSpan(13), (ushort)f);
                BitConverter.TryWriteBytes(p.AsSpan(15), (ushort)chunk);
                p[17] = interCoded ? (byte)1 : (byte)0;
                Buffer.BlockCopy(message, off, p, HeaderData, len);
                RawSend(p, HeaderData + len, to);
            }
            finally { ArrayPool<byte>.Shared.Return(p); }
        }
        // One XOR parity fragment follows every multi-fragment message unless RV_UDP_FEC turns it off.
        if (_fec && chunk >= 2) SendFec(to, peerSession, seq, message, chunk);
        return seq;
    }

    /// <summary>
    /// XOR of all fragments, each zero-padded to MaxPayload. With exactly one fragment missing
    /// the receiver can rebuild it.
    /// </summary>
    private void SendFec(IPEndPoint to, uint peerSession, uint seq, byte[] message, int count)
    {
        var xor = ArrayPool<byte>.Shared.Rent(MaxPayload);
        var p = ArrayPool<byte>.Shared.Rent(HeaderFec + MaxPayload);
        try
        {
            // Rented arrays keep old contents, so the accumulator must start at zero for the XOR
            // to be correct.
            Array.Clear(xor, 0, MaxPayload);
            for (int f = 0; f < count; f++)
            {
                int off = f * MaxPayload;
                int len = Math.Min(MaxPayload, message.Length - off);
                for (int i = 0; i < len; i++) xor[i] ^= message[off + i];
            }
            WriteHeader(p, TypeFec, peerSession);
            BitConverter.TryWriteBytes(p.AsSpan(9), seq);
            BitConverter.TryWriteBytes(p.AsSpan(13), (ushort)count);
            // This 4-byte int at offset 15 is why HeaderFec is one byte longer than HeaderData.
            BitConverter.TryWriteBytes(p.AsSpan(15), message.Length); // total length, so the last chunk is exact
            Buffer.BlockCopy(xor, 0, p, HeaderFec, MaxPayload);
            RawSend(p, HeaderFec + MaxPayload, to);
        }
        finally { ArrayPool<byte>.Shared.Return(xor); ArrayPool<byte>.Shared.Return(p); }
    }

    private void WriteHeader(byte[] p, byte type, uint peerSession)
    {
        BitConverter.TryWriteBytes(p.AsSpan(0), Magic);
        p[4] = type;
        BitConverter.TryWriteBytes(p.AsSpan(5), peerSession);
    }

    private void RawSend(byte[] p, int len, IPEndPoint to)
    {
        // Injected losses happen before sending and count only as PacketsLossInjected.
        if (_lossPct > 0 && Random.Shared.Next(100) < _lossPct)
        {
            Interlocked.Increment(ref PacketsLossInjected);
            return;
        }
        try
        {
            _sock.SendTo(p, len, SocketFlags.None, to);
            Interlocked.Increment(ref PacketsSent);
        }
        catch (Exception e)
        {
            // Publish the reason a send failed instead of swallowing it.
            Interlocked.Increment(ref PacketsSendFailed);
            _lastSendError = e is SocketException se ? se.SocketErrorCode.ToString() : e.GetType().Name;
        }
    }
    private volatile string? _lastSendError;
    public string? LastSendError => _lastSendError;

    // ---------------- receive side ----------------

    private async Task ReceiveLoop()
    {
        // 2048 bytes holds the largest datagram sent here, the 1219-byte parity datagram.
        var buf = new byte[2048];
        var any = new IPEndPoint(IPAddress.Any, 0);
        while (!_cts.IsCancellationRequested)
        {
            SocketReceiveFromResult r;
            try { r = await _sock.ReceiveFromAsync(buf, SocketFlags.None, any, _cts.Token); }
            catch (OperationCanceledException) { break; }
            catch { continue; }
            // Nine bytes is the shared header. Shorter datagrams are not counted as received.
            if (r.ReceivedBytes < 9) continue;
            Interlocked.Increment(ref PacketsReceived);
            // A bind response has its own magic and is exactly 18 bytes. It must be checked before
            // Handle, which would drop it on the magic test. Responses with unknown nonces are
            // still consumed here.
            if (TryHandleBindResponse(buf, r.ReceivedBytes)) continue;
            // Handle runs synchronously and the buffer is reused for the next receive, so anything
            // kept from a datagram is copied out first. Subscribers to MessageReceived and
            // PathConfirmed also run on this loop and delay receiving while they run.
            try { Handle(buf, r.ReceivedBytes, (IPEndPoint)r.RemoteEndPoint); } catch { }
        }
    }

    private void Handle(byte[] buf, int n, IPEndPoint from)
    {
        if (BitConverter.ToUInt32(buf, 0) != Magic) return;
        if (BitConverter.ToUInt32(buf, 5) != MySession) return; // someone else's cookie
        // DropForTest receives the type, plus the fragment index for data or -1 otherwise. It is
        // consulted only for datagrams of at least 18 bytes, so 17-byte probes and acks always
        // pass.
        if (DropForTest is { } drop && n >= HeaderData && drop(buf[4], buf[4] == TypeData ? BitConverter.ToUInt16(buf, 13) : -1)) return;
        switch (buf[4])
        {
            case TypeProbe:
            {
                if (n < 17) break;
                // The cookie must be the SOURCE's session, not ours.
                var peer = ProbeSessionFor?.Invoke(from) ?? 0;
                // If ProbeSessionFor is unset or returns 0, the source is unknown and gets no ack.
                if (peer == 0) break; // unknown source: no ack
                var ack = new byte[17];
                WriteHeader(ack, TypeProbeAck, peer);
                Buffer.BlockCopy(buf, 9, ack, 9, 8);
                RawSend(ack, ack.Length, from);
                break;
            }
            case TypeProbeAck:
                PathConfirmed?.Invoke(from); // the cookie already proved the peer
                break;
            case TypeData:
                if (n < HeaderData) break;
                HandleData(buf, n, from);
                break;
            case TypeFec:
                if (n < HeaderFec + MaxPayload) break;
                HandleFec(buf, from);
                break;
        }
    }

    private void HandleData(byte[] buf, int n, IPEndPoint from)
    {
        var seq = BitConverter.ToUInt32(buf, 9);
        var frag = BitConverter.ToUInt16(buf, 13);
        var total = BitConverter.ToUInt16(buf, 15);
        bool inter = buf[17] != 0;
        if (total == 0 || frag >= total) return;
        // total is at most 65 535, so this product cannot overflow int. With MaxMessage at 16 000
        // 000, the receiver accepts at most 13 333 fragments, fewer than the 65 535 that Send
        // allows.
        int cap = total * MaxPayload;
        if (cap > MaxMessage) return; // memory-exhaustion guard
        int chunk = n - HeaderData;
        var key = $"{from}|{seq}";
        // Single-fragment messages skip _pending and are delivered at once, so every duplicate
        // copy of one is delivered again.
        if (total == 1)
        {
            var whole = new byte[chunk];
            Buffer.BlockCopy(buf, HeaderData, whole, 0, chunk);
            Interlocked.Increment(ref MessagesDelivered);
            MessageReceived?.Invoke(from, whole);
            return;
        }
        // Whichever datagram arrives first, data or parity, fixes the fragment count for this key.
        // Later datagrams with a different count are dropped.
        var p = _pending.GetOrAdd(key, _ => new Pending { Frags = new byte[total][], Count = total, InterCoded = inter });
        byte[]? assembled;
        lock (p)
        {
            if (p.Done) return;
            if (p.Count != total || frag >= p.Frags.Length) return; // a packet that LIES about its own layout is hostile, not lost
            // Duplicate fragments are ignored, so Have counts distinct fragments and reaches Count
            // only when every slot is filled.
            if (p.Frags[frag] != null) return;
            var data = new byte[chunk];
            Buffer.BlockCopy(buf, HeaderData, data, 0, chunk);
            p.Frags[frag] = data;
            p.Have++;
            assembled = TryComplete(p);
        }
        // Delivery runs outside the lock, so subscribers never hold the entry's lock. Done is set
        // under the lock, so only one caller gets the assembled bytes.
        if (assembled != null) Deliver(from, assembled);
    }

    /// <summary>Rebuild from XOR parity if exactly one fragment is missing.</summary>
    private byte[]? TryComplete(Pending p)
    {
        if (p.Done) return null;
        // Recovery needs exactly one gap, the parity datagram and its total length. Parity can
        // arrive before or after the data, so both HandleData and HandleFec call this.
        if (p.Have == p.Count - 1 && p.Fec != null && p.TotalLen > 0)
        {
            int missing = -1;
            for (int i = 0; i < p.Count; i++) if (p.Frags[i] == null) { missing = i; break; }
            if (missing >= 0)
            {
                var rec = new byte[MaxPayload];
                Buffer.BlockCopy(p.Fec, 0, rec, 0, MaxPayload);
                foreach (var f in p.Frags) if (f != null) for (int i = 0; i < f.Length; i++) rec[i] ^= f[i];
                // A rebuilt fragment takes its length from the total length in the parity
                // datagram, because the XOR also covers the zero padding. For 10 752 bytes in 9
                // fragments, a missing fragment 8 gets 10 752 − 8 × 1200 = 1152 bytes, and a
                // missing fragment 2 gets the full 1200. A length of zero or less leaves the
                // message incomplete until it is reaped.
                int len = Math.Min(MaxPayload, p.TotalLen - missing * MaxPayload);
                if (len > 0 && len <= MaxPayload)
                {
                    var chunk = new byte[len];
                    Buffer.BlockCopy(rec, 0, chunk, 0, len);
                    p.Frags[missing] = chunk;
                    p.Have++;
                    Interlocked.Increment(ref MessagesRecovered);
                }
            }
        }
        if (p.Have != p.Count) return null;
        int total = 0;
        foreach (var f in p.Frags) total += f.Length;
        var whole = new byte[total];
        int o = 0;
        foreach (var f in p.Frags) { Buffer.BlockCopy(f, 0, whole, o, f.Length); o += f.Length; }
        // Done stays set while the entry is still in _pending. Late duplicates or a late parity
        // datagram therefore cannot deliver the message a second time.
        p.Done = true;
        return whole;
    }

    private void HandleFec(byte[] buf, IPEndPoint from)
    {
        var seq = BitConverter.ToUInt32(buf, 9);
        var count = BitConverter.ToUInt16(buf, 13);
        var total = BitConverter.ToInt32(buf, 15);
        // The sender never sends parity for a single fragment, so a count below two is rejected.
        if (count < 2 || total <= 0 || total > MaxMessage) return;
        var key = $"{from}|{seq}";
        var p = _pending.GetOrAdd(key, _ => new Pending { Frags = new byte[count][], Count = count });
        byte[]? whole = null;
        lock (p)
        {
            if (p.Done) return;
            if (p.Count != count) return;
            // A second parity datagram is ignored, so Fec and TotalLen are set only once.
            if (p.Fec != null) return;
            var parity = new byte[MaxPayload];
            Buffer.BlockCopy(buf, HeaderFec, parity, 0, MaxPayload);
            p.Fec = parity;
            p.TotalLen = total;
            whole = TryComplete(p);
        }
        if (whole != null) Deliver(from, whole);
    }

    private void Deliver(IPEndPoint from, byte[] msg)
    {
        Interlocked.Increment(ref MessagesDelivered);
        MessageReceived?.Invoke(from, msg);
    }

    private async Task ReapLoop()
    {
        while (!_cts.IsCancellationRequested)
        {
            try { await Task.Delay(200, _cts.Token); } catch { break; }
            var cutoff = DateTime.UtcNow.AddMilliseconds(-300);
            foreach (var kv in _pending)
            {
                // An entry is removed once its first datagram is 300 ms old. With the 200 ms pass
                // interval, a message has between 300 and 500 ms to complete. Completed entries
                // are removed silently, and only unfinished ones count as lost.
                if (kv.Value.First > cutoff || !_pending.TryRemove(kv.Key, out var p)) continue;
                // A message that never completed in time is lost; the fragments
                // that did arrive are dropped with it. Done is read and set under the entry's lock,
                // so a last fragment arriving now cannot deliver a message counted as lost.
                bool done;
                lock (p) { done = p.Done; p.Done = true; }
                if (!done)
                {
                    Interlocked.Increment(ref MessagesLost);
                    Interlocked.Add(ref PacketsDropped, p.Have);
                    // FrameLost fires only for messages marked inter-coded.
                    if (p.InterCoded) FrameLost?.Invoke();
                }
            }
        }
    }

    public event Action? FrameLost;

    public void Dispose()
    {
        // Cancelling first lets both loops see the cancellation, and closing the socket then ends
        // a pending receive.
        try { _cts.Cancel(); } catch { }
        try { _sock.Close(); } catch { }
        _cts.Dispose();
    }

    /// <summary>Run at host startup: fail loudly here, not mysteriously on the headset.</summary>
    public static string SelfTest()
    {
        using var host = new UdpTransport(IPAddress.Loopback, 0, 0xC0FF_EE01u);
        using var viewer = new UdpTransport(IPAddress.Loopback, 0, 0xC0FF_EE02u);
        var hostEp = new IPEndPoint(IPAddress.Loopback, host.LocalPort);
        var viewerEp = new IPEndPoint(IPAddress.Loopback, viewer.LocalPort);
        host.ProbeSessionFor = _ => 0xC0FF_EE02u;
        viewer.ProbeSessionFor = _ => 0xC0FF_EE01u;
        var confirmed = new ManualResetEventSlim();
        host.PathConfirmed += ep => confirmed.Set();
        // The viewer's ack carries the host session from its ProbeSessionFor, which fires
        // PathConfirmed on the host.
        host.SendProbe(viewerEp, 0xC0FF_EE02u, nonce: 0x1234_5678_9ABC_DEF0);
        bool pathOk = confirmed.Wait(2000);

        var received = new System.Collections.Concurrent.BlockingCollection<byte[]>();
        viewer.MessageReceived += (_, m) => received.Add(m);
        // 1 byte, one fragment; 10 752 B, 9 fragments; 200 000 B, 167 fragments
        var sizes = new[] { 1, 10_752, 200_000 };
        var results = new List<string>();
        bool allExact = true;
        foreach (var size in sizes)
        {
            var data = new byte[size]; new Random(size).NextBytes(data);
            host.Send(viewerEp, 0xC0FF_EE02u, data, true);
            if (!received.TryTake(out var back, 3000)) { results.Add($"{size}B=TIMEOUT"); allExact = false; continue; }
            bool exact = back.Length == data.Length && back.AsSpan().SequenceEqual(data);
            if (!exact) allExact = false;
            results.Add($"{size}B({(size + MaxPayload - 1) / MaxPayload}frag)={(exact ? "exact" : "CORRUPT")}");
        }
        // A datagram addressed to another session must be rejected.
        host.Send(viewerEp, 0xC0FF_11FEu, new byte[64], false);
        // The message is addressed to a session the viewer does not own, so nothing should arrive
        // within 500 ms.
        bool foreign = received.TryTake(out _, 500);
        // FEC: drop fragment 2 of a 9-fragment message once; parity must rebuild it exactly.
        bool fecOk = false, fecExact = false;
        {
            var data = new byte[10_752]; new Random(99).NextBytes(data);
            long recBefore = viewer.MessagesRecovered;
            int dropped = 0;
            viewer.DropForTest = (type, fragIdx) => {
                // Only the first copy of fragment 2 is dropped. Parity must rebuild it, so
                // MessagesRecovered rises by exactly one.
                if (type == TypeData && fragIdx == 2) return Interlocked.Increment(ref dropped) == 1;
                return false;
            };
            host.Send(viewerEp, 0xC0FF_EE02u, data, true);
            bool got = received.TryTake(out var back, 3000);
            viewer.DropForTest = null;
            fecOk = got && viewer.MessagesRecovered == recBefore + 1;
            fecExact = got && back.Length == data.Length && back.AsSpan().SequenceEqual(data);
        }
        bool ok = pathOk && allExact && !foreign && fecOk && fecExact;
        return $"UdpTransport self-test: path={(pathOk ? "confirmed" : "FAILED")} " +
               $"roundtrip[{string.Join(" ", results)}] foreignSessionRejected={!foreign} " +
               $"fecRebuiltLostFragment={fecOk} fecExact={fecExact} => {(ok ? "OK" : "FAIL")}";
    }

    /// <summary>
    /// Every field except First is accessed under a lock on the instance. TotalLen is set only from
    /// parity.
    /// </summary>
    private sealed class Pending
    {
        public int Have;
        public int Count;
        public bool InterCoded;
        public byte[]? Fec;
        public int TotalLen;
        public bool Done;
        public byte[][] Frags = Array.Empty<byte[]>();
        public DateTime First = DateTime.UtcNow;
    }
}
