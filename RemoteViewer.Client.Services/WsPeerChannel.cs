/*
 * Keeps one outbound WebSocket to a gateway room and exchanges enveloped binary frames and JSON
 * control messages over it. The constructor builds the connect URI, and ConnectAsync opens the
 * socket and then starts one receive loop and one send loop on it. SendRaw wraps each frame with
 * the self id learned from the welcome message and queues it on a priority or a bulk channel,
 * which the send loop drains. The receive loop joins fragmented messages and passes binary ones to
 * FrameReceived and text ones to HandleControl. Close can be called by either loop or by a caller,
 * and its teardown runs once.
 */
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading.Channels;

namespace RemoteViewer.Client.Services;

/// <summary>
/// Gateway peer channel: an outbound WebSocket connection into a shared room on the
/// gateway. Binary messages carry enveloped frames; text messages are gateway control
/// messages (welcome / peer-joined / peer-left / error).
/// </summary>
public sealed class WsPeerChannel : IDisposable
{
    private readonly Uri _uri;
    private ClientWebSocket? _ws;
    /// <summary>
    /// Starts at 0 and becomes 1 on the first Close, via Interlocked.Exchange; SendRaw reads it to
    /// refuse new frames after teardown.
    /// </summary>
    private int _closed;

    /// <summary>Inbound envelopes. Pumped from receive loop — handler is responsible for offloading.</summary>
    public event Action<string, byte[]>? FrameReceived;
    /// <summary>peer-joined (id, role, name).</summary>
    public event Action<string, string, string>? PeerJoined;
    public event Action<string>? PeerLeft;
    /// <summary>Assigned self id.</summary>
    public event Action<string>? Welcome;
    public event Action? Closed;
    public event Action<string>? Log;

    /// <summary>Number of peers already in the room at join time.</summary>
    public int PeersAtJoin { get; private set; }
    public string Role { get; }

    /// <summary>
    /// Shared by both loops and every send and receive call; Close cancels it, which stops
    /// whichever loop is still running.
    /// </summary>
    private readonly CancellationTokenSource _cts = new();
    /// <summary>
    /// Bulk lane; because it is unbounded, TryWrite fails only after Close completes the writer.
    /// SingleReader matches the single send loop.
    /// </summary>
    private readonly Channel<byte[]> _out = Channel.CreateUnbounded<byte[]>(
        new UnboundedChannelOptions { SingleReader = true });
    /// <summary>
    /// Priority lane: same single sender task as <c>_out</c> but drained *first*, so a
    /// small priority frame never gets stuck behind a burst of bulk frames in <c>_out</c>.
    /// </summary>
    private readonly Channel<byte[]> _outHi = Channel.CreateUnbounded<byte[]>(
        new UnboundedChannelOptions { SingleReader = true });
    /// <summary>
    /// Written by the receive loop on welcome and read by SendRaw on caller threads, hence
    /// volatile.
    /// </summary>
    private volatile string _selfId = "";

    public WsPeerChannel(string gatewayWsUrl, string room, string role, string? name = null, string? accessToken = null)
    {
        Role = role;
        string n = name ?? Environment.MachineName;
        char sep = gatewayWsUrl.Contains('?') ? '&' : '?';
        string u = $"{gatewayWsUrl}{sep}room={Uri.EscapeDataString(room)}&role={Uri.EscapeDataString(role)}&name={Uri.EscapeDataString(n)}";
        if (!string.IsNullOrWhiteSpace(accessToken)) u += "&access_token=" + Uri.EscapeDataString(accessToken!);
        _uri = new Uri(u);
    }

    /// <summary>Connect + output/input pumps. false on failure (caller restores UI). Just blocks up to 15s.</summary>
    public async Task<bool> ConnectAsync(CancellationToken external = default)
    {
        ClientWebSocket ws;
        try
        {
            ws = new ClientWebSocket();
            ws.Options.KeepAliveInterval = TimeSpan.FromSeconds(20);
            // The handshake is aborted by external cancellation, by Close, or by the 15-second
            // timeout, whichever comes first.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(external, _cts.Token);
            cts.CancelAfter(TimeSpan.FromSeconds(15));
            Log?.Invoke($"[ws] connecting to {_uri.GetLeftPart(UriPartial.Path)} …");
            await ws.ConnectAsync(_uri, cts.Token).ConfigureAwait(false);
            _ws = ws;
            Log?.Invoke("[ws] connected");
        }
        catch (Exception ex)
        {
            Log?.Invoke("[ws] connect failed: " + ex.Message);
            return false;
        }
        // The loops start only after a successful connect, and each calls Close in its finally, so
        // if one loop ends it cancels the other through _cts.
        _ = Task.Run(() => ReceiveLoopAsync(ws), _cts.Token);
        _ = Task.Run(() => SendLoopAsync(ws), _cts.Token);
        return true;
    }

    public bool SendRaw(byte[] frame) => SendRaw(frame, priority: false);
    /// <summary>
    /// Priority=true puts the frame on the priority lane (<see cref="_outHi"/>) instead of
    /// the bulk lane (<see cref="_out"/>).
    /// </summary>
    public bool SendRaw(byte[] frame, bool priority)
    {
        if (Volatile.Read(ref _closed) != 0) return false;
        // The envelope uses the self id current at queue time, so a frame queued before welcome
        // carries the id held then.
        byte[] env = GatewayEnvelope.Wrap(_selfId, frame);
        return (priority ? _outHi : _out).Writer.TryWrite(env);
    }

    private async Task SendLoopAsync(ClientWebSocket ws)
    {
        try
        {
            while (true)
            {
                bool sent = false;
                // Drain priority lane first, then one frame from the bulk lane.
                while (_outHi.Reader.TryRead(out byte[]? hi))
                {
                    // If the socket is no longer open, returning ends the loop and its finally
                    // calls Close.
                    if (ws.State != WebSocketState.Open) return;
                    await ws.SendAsync(new ArraySegment<byte>(hi), WebSocketMessageType.Binary, true, _cts.Token).ConfigureAwait(false);
                    sent = true;
                }
                if (_out.Reader.TryRead(out byte[]? frame))
                {
                    if (ws.State != WebSocketState.Open) return;
                    await ws.SendAsync(new ArraySegment<byte>(frame), WebSocketMessageType.Binary, true, _cts.Token).ConfigureAwait(false);
                    sent = true;
                }
                // After any send, the loop checks both lanes again without waiting.
                if (sent) continue;
                var waitHi = _outHi.Reader.WaitToReadAsync(_cts.Token);
                var waitOut = _out.Reader.WaitToReadAsync(_cts.Token);
                // Waits until either lane has data; awaiting the finished wait itself makes
                // cancellation from Close surface as OperationCanceledException and end the loop.
                await await Task.WhenAny(waitHi.AsTask(), waitOut.AsTask()).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException) { }
        catch (Exception ex) { Log?.Invoke("[ws] send loop ended: " + ex.Message); }
        finally { Close(); }
    }

    private async Task ReceiveLoopAsync(ClientWebSocket ws)
    {
        // Messages larger than 64 KiB arrive over several ReceiveAsync calls; acc collects them
        // and is reset at the start of each message.
        var buf = new byte[65536];
        using var acc = new MemoryStream();
        try
        {
            while (!_cts.IsCancellationRequested && ws.State == WebSocketState.Open)
            {
                acc.SetLength(0);
                WebSocketReceiveResult res;
                WebSocketMessageType type = WebSocketMessageType.Binary;
                do
                {
                    res = await ws.ReceiveAsync(new ArraySegment<byte>(buf), _cts.Token).ConfigureAwait(false);
                    // A close frame ends receiving, and the finally then tears down the channel.
                    if (res.MessageType == WebSocketMessageType.Close) return;
                    type = res.MessageType;
                    acc.Write(buf, 0, res.Count);
                } while (!res.EndOfMessage);

                if (type == WebSocketMessageType.Binary)
                {
                    byte[] raw = acc.ToArray();
                    // A payload that fails to unwrap is only logged and skipped; the connection
                    // stays up.
                    if (!GatewayEnvelope.TryUnwrap(raw, out string id, out byte[] full))
                    {
                        Log?.Invoke($"[ws] dropped malformed binary payload ({raw.Length}B)");
                        continue;
                    }
                    // The handler runs on the receive loop, so a slow handler delays the next
                    // receive; its exceptions are caught so that receiving continues.
                    try { FrameReceived?.Invoke(id, full); }
                    catch (Exception ex) { Log?.Invoke("[ws] frame handler error: " + ex.Message); }
                }
                else
                {
                    // GetBuffer avoids a copy, and its backing array can be longer than the data,
                    // so decoding is limited to acc.Length.
                    HandleControl(Encoding.UTF8.GetString(acc.GetBuffer(), 0, (int)acc.Length));
                }
            }
        }
        catch (OperationCanceledException) { }
        catch (WebSocketException ex) { Log?.Invoke("[ws] recv ended: " + ex.Message); }
        catch (Exception ex) { Log?.Invoke("[ws] recv error: " + ex.Message); }
        finally { Close(); }
    }

    private void HandleControl(string json)
    {
        try
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            JsonElement r = doc.RootElement;
            if (!r.TryGetProperty("type", out JsonElement t)) return;
            switch (t.GetString())
            {
                case "welcome":
                    // The self id is stored before Welcome fires, so frames sent from a Welcome
                    // handler already carry it.
                    if (r.TryGetProperty("self", out JsonElement self) && self.GetString() is { } sid)
                    {
                        _selfId = sid;
                        Welcome?.Invoke(sid);
                    }
                    if (r.TryGetProperty("peers", out JsonElement pl) && pl.ValueKind == JsonValueKind.Array)
                    {
                        // Counts every array entry, including entries with missing fields; each
                        // entry is reported through PeerJoined, with any missing id, role or name
                        // passed as "".
                        PeersAtJoin = pl.GetArrayLength();
                        foreach (JsonElement p in pl.EnumerateArray())
                        {   // Existing peers are reported through PeerJoined as well.
                            PeerJoined?.Invoke(
                                p.TryGetProperty("id", out JsonElement pid) ? pid.GetString() ?? "" : "",
                                p.TryGetProperty("role", out JsonElement prole) ? prole.GetString() ?? "" : "",
                                p.TryGetProperty("name", out JsonElement pname) ? pname.GetString() ?? "" : "");
                        }
                    }
                    break;
                case "peer-joined":
                    if (r.TryGetProperty("peer", out JsonElement peer))
                        PeerJoined?.Invoke(
                            peer.TryGetProperty("id", out JsonElement pid) ? pid.GetString() ?? "" : "",
                            peer.TryGetProperty("role", out JsonElement prole) ? prole.GetString() ?? "" : "",
                            peer.TryGetProperty("name", out JsonElement pname) ? pname.GetString() ?? "" : "");
                    break;
                case "peer-left":
                    // A peer-left message without a string id is ignored.
                    if (r.TryGetProperty("id", out JsonElement lid) && lid.GetString() is { } leid)
                        PeerLeft?.Invoke(leid);
                    break;
                // Error messages are logged as their raw JSON; unknown types fall through without
                // any effect.
                case "error":
                    Log?.Invoke("[ws] gateway error: " + json);
                    break;
            }
        }
        catch { /* malformed control message → ignore */ }
    }

    public void Close()
    {
        // Only the first caller gets past this point, so repeat calls, including those from both
        // loops' finally blocks, return here and Closed fires only once.
        if (Interlocked.Exchange(ref _closed, 1) != 0) return;
        // Cancelling first makes the pending awaits in both loops throw
        // OperationCanceledException.
        try { _cts.Cancel(); } catch { }
        // Completing the writers makes later TryWrite calls return false.
        _out.Writer.TryComplete();
        _outHi.Writer.TryComplete();
        var ws = _ws;
        if (ws != null)
        {
            // The close handshake runs on a background task so Close does not block; the socket is
            // disposed even if the handshake throws.
            _ = Task.Run(async () =>
            {
                try
                {
                    if (ws.State == WebSocketState.Open)
                        await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "bye", CancellationToken.None).ConfigureAwait(false);
                }
                catch { }
                finally { try { ws.Dispose(); } catch { } }
            });
        }
        try { Closed?.Invoke(); } catch { }
    }

    public void Dispose()
    {
        // Close runs before _cts is disposed because Close cancels that source.
        Close();
        _cts.Dispose();
    }
}
