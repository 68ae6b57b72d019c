// Stand-in for the outside TcpHolePunching library, which no package registry serves:
// only the members the project calls.
using System.Buffers.Binary;
using System.Text;

namespace TcpHolePunching.Messages;

/// <summary>
/// A named message with a binary payload. Its bytes are one length-prefixed frame:
/// [int32 LE total length, prefix included][int32 LE byte length of sMessage][sMessage UTF-8][bData].
/// </summary>
public class ScreenImageDataMessage
{
    public string sMessage { get; set; } = "";
    public byte[] bData { get; set; } = Array.Empty<byte>();

    public byte[] GetBytes()
    {
        byte[] name = Encoding.UTF8.GetBytes(sMessage ?? "");
        byte[] data = bData ?? Array.Empty<byte>();
        var frame = new byte[8 + name.Length + data.Length];
        BinaryPrimitives.WriteInt32LittleEndian(frame, frame.Length);
        BinaryPrimitives.WriteInt32LittleEndian(frame.AsSpan(4), name.Length);
        name.CopyTo(frame, 8);
        data.CopyTo(frame, 8 + name.Length);
        return frame;
    }

    /// <summary>Reads one frame made by <see cref="GetBytes"/>; null when it is malformed.</summary>
    public static ScreenImageDataMessage? FromBytes(byte[] frame)
    {
        if (frame == null || frame.Length < 8) return null;
        int total = BinaryPrimitives.ReadInt32LittleEndian(frame);
        int nameLen = BinaryPrimitives.ReadInt32LittleEndian(frame.AsSpan(4));
        if (total != frame.Length || nameLen < 0 || nameLen > frame.Length - 8) return null;
        return new ScreenImageDataMessage
        {
            sMessage = Encoding.UTF8.GetString(frame, 8, nameLen),
            bData = frame[(8 + nameLen)..]
        };
    }
}
