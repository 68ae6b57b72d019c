using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace RemoteViewer.Client.Services;

/// <summary>
/// Wake-on-LAN magic packet: <c>6×0xFF + 16×MAC(6B)</c> total 102B → UDP broadcast/unicast.
/// Must also be enabled on the remote machine's NIC/BIOS. Best-effort send, no exceptions
/// (can't get through across routers/subnets).
/// </summary>
public static class WolSender
{
    /// <summary>Turns "AA-BB-CC-DD-EE-FF"/"AA:BB:.."/"AABBCCDDEEFF" into a magic packet, null if invalid (not 12 hex).</summary>
    public static byte[]? BuildMagicPacket(string? mac)
    {
        // Every non-hex character is stripped, so any separator style is accepted as long as 12
        // hex digits remain.
        string hex = Regex.Replace(mac ?? "", "[^0-9A-Fa-f]", "");
        if (hex.Length != 12) return null;
        byte[] m = new byte[6];
        for (int i = 0; i < 6; i++) m[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
        // 6 sync bytes plus 16 copies of the 6-byte MAC gives 102 bytes.
        byte[] pkt = new byte[6 + 16 * 6];
        for (int i = 0; i < 6; i++) pkt[i] = 0xFF;
        for (int r = 0; r < 16; r++) Array.Copy(m, 0, pkt, 6 + r * 6, 6);
        return pkt;
    }

    /// <summary>UDP broadcast (:9) /unicast(targetIp) when targetIp is non-empty. Returns true if sent.</summary>
    public static bool Send(string? mac, string? targetIp = null)
    {
        // An invalid MAC returns false before any socket is opened.
        byte[]? pkt = BuildMagicPacket(mac); if (pkt == null) return false;
        try
        {
            using Socket s = new(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp) { EnableBroadcast = true };
            // An unparsable targetIp throws and is reported as false; only IPv4 addresses fit this
            // socket.
            IPAddress dst = string.IsNullOrWhiteSpace(targetIp) ? IPAddress.Broadcast : IPAddress.Parse(targetIp.Trim());
            s.SendTo(pkt, new IPEndPoint(dst, 9));
            return true;
        }
        catch { return false; }
    }
}
