using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace RemoteViewer.Client.Services;

/// <summary>RFC 5389 STUN client. Sends a Binding Request through the supplied UDP
/// socket to a STUN server and returns the XOR‑MAPPED‑ADDRESS (or MAPPED‑ADDRESS as a
/// fallback) — the public endpoint the NAT mapped this socket to.</summary>
internal static class NatProbe
{
    private const uint MagicCookie = 0x2112A442;

    /// <param name="sock">the UDP socket already bound to the relay/STUN port (shared with p2p receive)</param>
    /// <param name="server">STUN server endpoint. e.g. stun.l.google.com:19302</param>
    /// <param name="timeoutMs">total wait</param>
    public static async Task<IPEndPoint?> QueryAsync(Socket sock, IPEndPoint server, int timeoutMs = 2000)
    {
        // A Binding Request is a bare 20-byte header with no attributes, so the length field stays
        // zero.
        var req = new byte[20];
        // type
        req[0] = 0x00; req[1] = 0x01;
        // length
        req[2] = 0x00; req[3] = 0x00;
        // magic cookie
        WriteBe32(req, 4, MagicCookie);
        // transaction id
        var txid = new byte[12];
        // The random transaction id lets the loop tell this reply apart from other traffic on the
        // shared socket.
        RandomNumberGenerator.Fill(txid);
        Buffer.BlockCopy(txid, 0, req, 8, 12);

        try { await sock.SendToAsync(req, SocketFlags.None, server); }
        catch { return null; }

        var buf = new byte[512];
        var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        while (DateTime.UtcNow < deadline)
        {
            // Each receive gets only the time left before the deadline, at least 1 ms, so a stream
            // of unrelated packets cannot stretch the total wait.
            using var cts = new CancellationTokenSource((int)Math.Max(1, (deadline - DateTime.UtcNow).TotalMilliseconds));
            SocketReceiveFromResult r;
            try { r = await sock.ReceiveFromAsync(buf, SocketFlags.None, new IPEndPoint(IPAddress.Any, 0), cts.Token); }
            catch { return null; }

            // Anything shorter than a STUN header, or not a Binding Response with our transaction
            // id, is skipped rather than treated as failure.
            if (r.ReceivedBytes < 20) continue;
            if (buf[0] != 0x01 || buf[1] != 0x01) continue; // only Binding Response
            // verify txid
            bool match = true;
            for (int i = 0; i < 12; i++) if (buf[8 + i] != txid[i]) { match = false; break; }
            if (!match) continue;

            var ep = Parse(buf, r.ReceivedBytes);
            if (ep != null) return ep;
        }
        return null;
    }

    private static IPEndPoint? Parse(byte[] buf, int n)
    {
        // The header's attribute length bounds the walk, clamped to the bytes actually received.
        int attrsLen = (buf[2] << 8) | buf[3];
        int off = 20;
        int end = Math.Min(n, 20 + attrsLen);
        IPEndPoint? fallback = null;
        while (off + 4 <= end)
        {
            int type = (buf[off] << 8) | buf[off + 1];
            int len = (buf[off + 2] << 8) | buf[off + 3];
            int val = off + 4;
            // An attribute that claims more bytes than remain ends the parse, so a truncated
            // packet never reads past the buffer.
            if (val + len > end) break;

            // Only IPv4 (family 0x01) with at least 8 value bytes is decoded; XOR-MAPPED-ADDRESS
            // wins at once, and the first plain MAPPED-ADDRESS is kept in case none appears.
            if ((type == 0x0020 || type == 0x0001) && len >= 8 && buf[val + 1] == 0x01) // IPv4
            {
                int port = (buf[val + 2] << 8) | buf[val + 3];
                var ipb = new byte[4]; Buffer.BlockCopy(buf, val + 4, ipb, 0, 4);
                if (type == 0x0020)
                {
                    port ^= 0x2112; // XOR with top 16 bits of magic cookie (0x2112)
                    // XOR with full magic cookie for the 4 IP bytes
                    for (int i = 0; i < 4; i++) ipb[i] ^= (byte)(MagicCookie >> (24 - 8 * i));
                    return new IPEndPoint(new IPAddress(ipb), port);
                }
                if (fallback == null) fallback = new IPEndPoint(new IPAddress(ipb), port);
            }
            // Values are padded to a 4-byte boundary, e.g. a length of 5 advances 8 bytes.
            off = val + ((len + 3) & ~3);
        }
        return fallback;
    }

    private static void WriteBe32(byte[] b, int off, uint v)
    {
        b[off] = (byte)(v >> 24);
        b[off + 1] = (byte)(v >> 16);
        b[off + 2] = (byte)(v >> 8);
        b[off + 3] = (byte)v;
    }

    public sealed record Result(IPEndPoint Reflexive, string Server);
}
