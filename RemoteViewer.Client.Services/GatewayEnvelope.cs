using System.Text;

namespace RemoteViewer.Client.Services;

/// <summary>
/// Binary gateway message: [1 byte id length n][n bytes UTF-8 peer id][frame].
/// The id is the sender's own id on the way out and the sender's id on the way in.
/// </summary>
public static class GatewayEnvelope
{
    public static byte[] Wrap(string id, byte[] frame)
    {
        byte[] idBytes = Encoding.UTF8.GetBytes(id ?? "");
        if (idBytes.Length > 255) throw new ArgumentException("peer id longer than 255 bytes", nameof(id));
        var env = new byte[1 + idBytes.Length + frame.Length];
        env[0] = (byte)idBytes.Length;
        idBytes.CopyTo(env, 1);
        frame.CopyTo(env, 1 + idBytes.Length);
        return env;
    }

    /// <summary>False when <paramref name="raw"/> is empty or shorter than its id.</summary>
    public static bool TryUnwrap(byte[] raw, out string id, out byte[] frame)
    {
        id = "";
        frame = Array.Empty<byte>();
        if (raw == null || raw.Length == 0 || raw.Length < 1 + raw[0]) return false;
        int n = raw[0];
        id = Encoding.UTF8.GetString(raw, 1, n);
        frame = raw[(1 + n)..];
        return true;
    }
}
