/*
 * Video codec provider for the Android viewer. It always reports itself available with no load
 * error, creates a MediaCodecH264Decoder for each decoder request, and rejects every encoder
 * request with NotSupportedException.
 */
using RemoteViewer.Client.Services;

namespace RemoteViewer.Mobile.Services;

internal sealed class AndroidVideoCodecProvider : IVideoCodecProvider
{
    public static readonly AndroidVideoCodecProvider Instance = new();

    public bool Available => true;
    public string? LoadError => null;

    public IVideoEncoder CreateEncoder(int w, int h, int fps, int bitrateKbps, bool intraRefresh)
    {
        throw new NotSupportedException("Android viewer does not encode H.264 (viewer-only).");
    }

    public IVideoDecoder CreateDecoder() => new MediaCodecH264Decoder();
}
