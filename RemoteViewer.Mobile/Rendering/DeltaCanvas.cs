using System;
using System.IO;
using RemoteViewer.Client.Services;
using SkiaSharp;

namespace RemoteViewer.Mobile.Rendering;

/// <summary>
/// The screen that DELTA messages update: a tightly packed BGRA canvas (Width * 4 bytes a row),
/// made anew when the screen size changes, with each tile's JPEG decoded into its place.
/// </summary>
public sealed class DeltaCanvas
{
    public int Width { get; private set; }
    public int Height { get; private set; }
    public byte[] Pixels { get; private set; } = Array.Empty<byte>();

    /// <summary>False when the delta has no size or a tile can't be decoded.</summary>
    public bool Apply(ScreenDelta d)
    {
        if (d.W <= 0 || d.H <= 0) return false;
        if (d.W != Width || d.H != Height)
        {
            Width = d.W;
            Height = d.H;
            Pixels = new byte[Width * Height * 4];
        }
        foreach (var t in d.Tiles)
        {
            using var codec = SKCodec.Create(new MemoryStream(t.Jpeg ?? Array.Empty<byte>()));
            if (codec == null) return false;
            int tw = codec.Info.Width, th = codec.Info.Height;
            var r = codec.GetPixels(new SKImageInfo(tw, th, SKColorType.Bgra8888, SKAlphaType.Opaque), out byte[] tile);
            if (r != SKCodecResult.Success && r != SKCodecResult.IncompleteInput) return false;
            // Clipped to the tile's own size and to the canvas.
            int x0 = Math.Max(0, t.X), y0 = Math.Max(0, t.Y);
            int x1 = Math.Min(Math.Min(t.X + tw, t.X + t.W), Width), y1 = Math.Min(Math.Min(t.Y + th, t.Y + t.H), Height);
            if (x1 <= x0) continue;
            for (int y = y0; y < y1; y++)
                Buffer.BlockCopy(tile, ((y - t.Y) * tw + (x0 - t.X)) * 4, Pixels, (y * Width + x0) * 4, (x1 - x0) * 4);
        }
        return true;
    }
}
