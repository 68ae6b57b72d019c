/*
 * Turns remote screen frames into Avalonia bitmaps, whether they arrive as JPEG bytes, as deltas
 * folded into a persistent canvas, or as raw BGRA pixels. Each format keeps its own pair of
 * writable bitmaps. The pair is recreated when the frame size changes and used in alternation, so
 * each call writes into the bitmap the previous call of that method did not return. Failures yield
 * null or, for JPEG, a plainly decoded bitmap.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using RemoteViewer.Client.Services;
using SkiaSharp;

namespace RemoteViewer.Mobile.Rendering;

public sealed class RemoteScreenRenderer
{
    /// <summary>
    /// Alternated by _jpegTurn; both are replaced together whenever the decoded width or height
    /// differs from _jpeg0.
    /// </summary>
    private WriteableBitmap? _jpeg0, _jpeg1;
    private bool _jpegTurn;

    public Bitmap? PresentJpeg(byte[] jpeg)
    {
        try
        {
            using var codec = SKCodec.Create(new MemoryStream(jpeg));
            // If Skia cannot open the stream, Avalonia's own decoder gets the bytes and a fresh
            // bitmap is returned instead of a pooled one.
            if (codec == null) return new Bitmap(new MemoryStream(jpeg));
            var w = codec.Info.Width;
            var h = codec.Info.Height;
            if (w <= 0 || h <= 0) return new Bitmap(new MemoryStream(jpeg));
            if (_jpeg0 == null || _jpeg0.PixelSize.Width != w || _jpeg0.PixelSize.Height != h)
            {
                _jpeg0?.Dispose(); _jpeg1?.Dispose();
                _jpeg0 = NewWb(w, h); _jpeg1 = NewWb(w, h);
            }
            var wb = _jpegTurn ? _jpeg1! : _jpeg0!; _jpegTurn = !_jpegTurn;
            using (var fb = wb.Lock())
            {
                // GetPixels writes tightly packed rows of w*4 bytes, so a padded stride, such as
                // 1284 for w=320, falls back to the plain decoder.
                if (fb.RowBytes != w * 4) return new Bitmap(new MemoryStream(jpeg));
                var info = new SKImageInfo(w, h, SKColorType.Bgra8888, SKAlphaType.Opaque);
                var r = codec.GetPixels(info, fb.Address);
                // A truncated JPEG (IncompleteInput) is still presented rather than being replaced
                // by the fallback.
                if (r != SKCodecResult.Success && r != SKCodecResult.IncompleteInput)
                    return new Bitmap(new MemoryStream(jpeg));
            }
            return wb;
        }
        catch
        {
            try { return new Bitmap(new MemoryStream(jpeg)); } catch { return null; }
        }
    }

    private readonly DeltaCanvas _deltaCanvas = new();
    private WriteableBitmap? _delta0, _delta1;
    private bool _deltaTurn;
    private WriteableBitmap? _bgra0, _bgra1;
    private bool _bgraTurn;

    public Bitmap? PresentDelta(ScreenDelta d)
    {
        try
        {
            // The canvas keeps its state across calls; a rejected delta or an empty canvas returns
            // null and leaves both bitmaps untouched.
            if (!_deltaCanvas.Apply(d) || _deltaCanvas.Width <= 0) return null;
            var w = _deltaCanvas.Width; var h = _deltaCanvas.Height;
            if (_delta0 == null || _delta0.PixelSize.Width != w || _delta0.PixelSize.Height != h)
            {
                _delta0?.Dispose(); _delta1?.Dispose();
                _delta0 = NewWb(w, h); _delta1 = NewWb(w, h);
            }
            var wb = _deltaTurn ? _delta1! : _delta0!; _deltaTurn = !_deltaTurn;
            using (var fb = wb.Lock())
            {
                var rowBytes = w * 4;
                // Source rows are packed at w*4 bytes while the destination advances by
                // fb.RowBytes, so any stride padding is skipped.
                for (int y = 0; y < h; y++)
                    Marshal.Copy(_deltaCanvas.Pixels, y * rowBytes, IntPtr.Add(fb.Address, y * fb.RowBytes), rowBytes);
            }
            return wb;
        }
        catch { return null; }
    }

    public Bitmap? PresentBgra(int w, int h, byte[] bgra)
    {
        try
        {
            // For example, w=2 and h=2 need at least 16 bytes; extra trailing bytes are ignored.
            if (w <= 0 || h <= 0 || bgra.Length < w * h * 4) return null;
            if (_bgra0 == null || _bgra0.PixelSize.Width != w || _bgra0.PixelSize.Height != h)
            {
                _bgra0?.Dispose(); _bgra1?.Dispose();
                _bgra0 = NewWb(w, h); _bgra1 = NewWb(w, h);
            }
            var wb = _bgraTurn ? _bgra1! : _bgra0!; _bgraTurn = !_bgraTurn;
            using (var fb = wb.Lock())
            {
                var rowBytes = w * 4;
                for (int y = 0; y < h; y++)
                    Marshal.Copy(bgra, y * rowBytes, IntPtr.Add(fb.Address, y * fb.RowBytes), rowBytes);
            }
            return wb;
        }
        catch { return null; }
    }

    /// <summary>
    /// Bgra8888 with opaque alpha matches the SKImageInfo used for JPEG decoding, so decoded pixels
    /// land directly in the framebuffer.
    /// </summary>
    private static WriteableBitmap NewWb(int w, int h) => new(
        new PixelSize(w, h), new Vector(96, 96), PixelFormat.Bgra8888, AlphaFormat.Opaque);

}
