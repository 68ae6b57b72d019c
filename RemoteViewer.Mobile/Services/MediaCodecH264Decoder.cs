/*
 * Decodes H.264 Annex-B access units on Android's MediaCodec and returns the newest decoded frame
 * as BGRA, or null. The constructor creates, configures and starts the codec. If any of those
 * steps throws, CorruptionSuspected is set and the codec stays null, so every later Decode returns
 * null. Each Decode queues one access unit and then drains the output queue. A format change goes
 * through ReadFormat, which sets the size, colour format, stride and slice height that ToBgra then
 * relies on for each output buffer. Dispose stops and releases the codec only once.
 */
using Android.Media;
using RemoteViewer.Client.Services;

namespace RemoteViewer.Mobile.Services;

/// <summary>
/// H.264 Annex-B access units decoded by the device's MediaCodec into BGRA. The decoder
/// gives YUV420 planar or semi-planar output, which is converted here (BT.601, limited range).
/// </summary>
internal sealed class MediaCodecH264Decoder : IVideoDecoder
{
    private const string Mime = "video/avc";
    /// <summary>
    /// The wait is 10 ms, in microseconds as MediaCodec expects.
    /// </summary>
    private const long DequeueTimeoutUs = 10_000;

    private MediaCodec? _codec;
    private readonly MediaCodec.BufferInfo _info = new();
    /// <summary>
    /// Planar is assumed until an output format reports a color-format key.
    /// </summary>
    private int _colorFormat = (int)MediaCodecCapabilities.Formatyuv420planar;
    private int _stride, _sliceHeight;
    private long _ptsUs;

    public int Width { get; private set; }
    public int Height { get; private set; }
    public bool CorruptionSuspected { get; private set; }

    public MediaCodecH264Decoder()
    {
        try
        {
            _codec = MediaCodec.CreateDecoderByType(Mime);
            // The 1280 by 720 given here is not used for output. Width and Height come only from
            // ReadFormat.
            _codec.Configure(MediaFormat.CreateVideoFormat(Mime, 1280, 720), null, null, MediaCodecConfigFlags.None);
            _codec.Start();
        }
        catch
        {
            CorruptionSuspected = true;
            try { _codec?.Release(); } catch { }
            _codec = null;
        }
    }

    public byte[]? Decode(byte[] annexB)
    {
        var codec = _codec;
        if (codec == null || annexB.Length == 0) return null;
        try
        {
            int inIndex = codec.DequeueInputBuffer(DequeueTimeoutUs);
            // When no input buffer is free, this access unit is dropped and nothing is shown.
            if (inIndex < 0) return null;
            var input = codec.GetInputBuffer(inIndex)!;
            input.Clear();
            input.Put(annexB);
            codec.QueueInputBuffer(inIndex, 0, annexB.Length, _ptsUs, MediaCodecBufferFlags.None);
            // Timestamps advance by 33,333 µs a unit, about 30 per second, and only ever increase.
            _ptsUs += 33_333;

            // Drain everything that is ready; the newest frame is the one shown.
            byte[]? latest = null;
            while (true)
            {
                // Only the first dequeue waits. Once a frame is in hand, later polls return at
                // once, so a call blocks for at most about one timeout per wait.
                int outIndex = codec.DequeueOutputBuffer(_info, latest == null ? DequeueTimeoutUs : 0);
                if (outIndex == (int)MediaCodecInfoState.OutputFormatChanged) { ReadFormat(codec.OutputFormat); continue; }
                if (outIndex == (int)MediaCodecInfoState.OutputBuffersChanged) continue;
                if (outIndex < 0) break;
                var output = codec.GetOutputBuffer(outIndex);
                // Frames that arrive before a format has set Width are released without being
                // converted.
                if (output != null && _info.Size > 0 && Width > 0)
                {
                    var yuv = new byte[_info.Size];
                    output.Position(_info.Offset);
                    output.Get(yuv);
                    latest = ToBgra(yuv);
                }
                codec.ReleaseOutputBuffer(outIndex, false);
            }
            return latest;
        }
        catch
        {
            // The codec is kept after a failure; the flag only reports it to the caller.
            CorruptionSuspected = true;
            return null;
        }
    }

    private void ReadFormat(MediaFormat f)
    {
        Width = f.GetInteger(MediaFormat.KeyWidth);
        Height = f.GetInteger(MediaFormat.KeyHeight);
        _colorFormat = f.ContainsKey(MediaFormat.KeyColorFormat) ? f.GetInteger(MediaFormat.KeyColorFormat) : _colorFormat;
        // Stride and slice height are never below the picture size, so the plane offsets computed
        // in ToBgra are never smaller than the picture they hold.
        _stride = f.ContainsKey(MediaFormat.KeyStride) ? Math.Max(Width, f.GetInteger(MediaFormat.KeyStride)) : Width;
        _sliceHeight = f.ContainsKey(MediaFormat.KeySliceHeight) ? Math.Max(Height, f.GetInteger(MediaFormat.KeySliceHeight)) : Height;
    }

    private byte[]? ToBgra(byte[] yuv)
    {
        // The chroma stride is half the luma stride, rounded up; for example, a stride of 1281
        // gives 641.
        int w = Width, h = Height, cStride = (_stride + 1) / 2;
        bool semiPlanar = _colorFormat == (int)MediaCodecCapabilities.Formatyuv420semiplanar;
        // With stride 1280 and slice height 720, U starts at 921600. For planar output, V starts
        // at 921600 + 640 * 360 = 1152000.
        int uPlane = _stride * _sliceHeight;
        int vPlane = uPlane + cStride * ((_sliceHeight + 1) / 2);
        // A buffer too short for the visible rows gives null instead of reading out of range.
        if (yuv.Length < (semiPlanar ? uPlane + _stride * ((h + 1) / 2) : vPlane + cStride * ((h + 1) / 2))) return null;
        var bgra = new byte[w * h * 4];
        for (int y = 0; y < h; y++)
        {
            for (int x = 0; x < w; x++)
            {
                int u, v;
                if (semiPlanar)
                {
                    // In semi-planar output, U and V alternate in one plane, and x & ~1 picks the
                    // U byte of the pair shared by two pixels.
                    int c = uPlane + (y / 2) * _stride + (x & ~1);
                    u = yuv[c]; v = yuv[c + 1];
                }
                else
                {
                    int c = (y / 2) * cStride + x / 2;
                    u = yuv[uPlane + c]; v = yuv[vPlane + c];
                }
                // The BT.601 limited-range coefficients are scaled by 256, and the + 128 rounds.
                // For white (Y 235, U and V 128), luma is 298 * 219 = 65262, and (65262 + 128) >>
                // 8 = 255.
                int luma = 298 * (yuv[y * _stride + x] - 16);
                u -= 128; v -= 128;
                int o = (y * w + x) * 4;
                bgra[o] = Clamp((luma + 516 * u + 128) >> 8);
                bgra[o + 1] = Clamp((luma - 100 * u - 208 * v + 128) >> 8);
                bgra[o + 2] = Clamp((luma + 409 * v + 128) >> 8);
                bgra[o + 3] = 255;
            }
        }
        return bgra;
    }

    private static byte Clamp(int v) => (byte)Math.Clamp(v, 0, 255);

    public void Dispose()
    {
        // The field is cleared before the codec is stopped, so a second Dispose, or a Decode after
        // Dispose, finds null and does nothing.
        var codec = _codec;
        _codec = null;
        if (codec == null) return;
        try { codec.Stop(); } catch { }
        try { codec.Release(); } catch { }
    }
}
