/*
 * Turns a screen delta into its little-endian wire bytes and parses those bytes back into a delta.
 * Parsing rejects input that is truncated, that has a negative count or length, or that has bytes
 * left over after the last tile.
 */
using System.Buffers.Binary;

namespace RemoteViewer.Client.Services;

/// <summary>
/// The changed tiles of a W by H screen. Wire form, all int32 little-endian:
/// [W][H][count] then per tile [X][Y][W][H][jpeg length][jpeg].
/// </summary>
public sealed record ScreenDelta(int W, int H, DeltaTile[] Tiles)
{
    public byte[] ToBytes()
    {
        using var ms = new MemoryStream();
        // A single 4-byte scratch buffer is reused for every int that Put writes.
        var n = new byte[4];
        void Put(int v) { BinaryPrimitives.WriteInt32LittleEndian(n, v); ms.Write(n); }
        Put(W); Put(H); Put(Tiles.Length);
        foreach (var t in Tiles)
        {
            Put(t.X); Put(t.Y); Put(t.W); Put(t.H);
            Put(t.Jpeg.Length); ms.Write(t.Jpeg);
        }
        return ms.ToArray();
    }

    /// <summary>Null when the bytes are malformed.</summary>
    public static ScreenDelta? FromBytes(byte[] b)
    {
        int off = 0;
        // Reads the int at off and moves off past it. It returns false when fewer than 4 bytes
        // remain, so a short input stops the parse instead of throwing.
        bool Get(out int v)
        {
            v = 0;
            if (off + 4 > b.Length) return false;
            v = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(off));
            off += 4;
            return true;
        }
        if (b == null || !Get(out int w) || !Get(out int h) || !Get(out int count) || count < 0) return null;
        var tiles = new List<DeltaTile>();
        for (int i = 0; i < count; i++)
        {
            // Writing the check as len > b.Length - off, rather than off + len > b.Length, keeps a
            // huge len from overflowing. The list grows only as tiles actually parse, so a large
            // count in a short buffer fails early instead of allocating.
            if (!Get(out int x) || !Get(out int y) || !Get(out int tw) || !Get(out int th) || !Get(out int len)
                || len < 0 || len > b.Length - off) return null;
            tiles.Add(new DeltaTile { X = x, Y = y, W = tw, H = th, Jpeg = b[off..(off + len)] });
            off += len;
        }
        // Trailing bytes make the whole delta invalid. For example, a 12-byte header with count 0
        // parses only when b is exactly 12 bytes long.
        return off == b.Length ? new ScreenDelta(w, h, tiles.ToArray()) : null;
    }
}
