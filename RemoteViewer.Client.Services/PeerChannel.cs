/*
 * Wraps a connected TCP socket in length-prefixed framing. A background loop reads a 4-byte
 * little-endian length that counts itself, then reads the rest of the frame and hands the whole
 * frame, prefix included, to FrameReceived. SendRaw writes frames the caller has already built,
 * unchanged. Close shuts the socket down, which ends the loop and raises Closed.
 */
using System.Net.Sockets;

namespace RemoteViewer.Client.Services;

/// <summary>TCP peer P2P channel (port‑forwarding path). Length‑prefixed framing:
/// int32 little‑endian total frame length (4‑byte prefix + payload).</summary>
public sealed class PeerChannel
{
    private readonly Socket _socket;
    public event Action<byte[]>? FrameReceived;   // full framed message
    public event Action? Closed;
    public const int SendTimeoutMs = 5000;

    public PeerChannel(Socket socket)
    {
        _socket = socket;
        try { _socket.SendTimeout = SendTimeoutMs; } catch { }
    }

    /// <summary>Starts receiving; attach FrameReceived and Closed first, so no frame or close is missed.</summary>
    public void Start() => _ = Task.Run(ReceiveLoop);

    public bool SendRaw(byte[] frame)
    {
        // Sending can block for up to SendTimeoutMs; any failure returns false instead of
        // throwing.
        try { _socket.Send(frame); return true; }
        catch { return false; }
    }

    public void Close()
    {
        try { _socket.Shutdown(SocketShutdown.Both); } catch { }
        try { _socket.Close(); } catch { }
    }

    private void ReceiveLoop()
    {
        try
        {
            while (true)
            {
                var lenBuf = ReadExact(4);
                if (lenBuf == null) break;
                int len = BitConverter.ToInt32(lenBuf, 0);
                // The length counts its own 4 bytes, so a frame of 10 needs 6 more; below 8 or
                // above 16,000,000 ends the loop.
                if (len < 8 || len > 16_000_000) break; // sanity
                var payload = ReadExact(len - 4);
                if (payload == null) break;
                var frame = new byte[len];
                Buffer.BlockCopy(lenBuf, 0, frame, 0, 4);
                Buffer.BlockCopy(payload, 0, frame, 4, len - 4);
                // Handlers run on the receive thread, and one that throws ends the loop through
                // the catch.
                FrameReceived?.Invoke(frame);
            }
        }
        catch { }
        finally { Closed?.Invoke(); }
    }

    private byte[]? ReadExact(int n)
    {
        var buf = new byte[n];
        int got = 0;
        while (got < n)
        {
            int r;
            try { r = _socket.Receive(buf, got, n - got, SocketFlags.None); }
            catch { return null; }
            // A zero-byte read means the peer closed, so null stops the loop.
            if (r <= 0) return null;
            got += r;
        }
        return buf;
    }
}
