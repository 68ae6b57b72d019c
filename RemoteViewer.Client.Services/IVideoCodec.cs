namespace RemoteViewer.Client.Services;

/// <summary>
/// H.264 encoder seam, so each platform can provide its own backend without touching
/// the session plumbing.
/// </summary>
public interface IVideoEncoder : IDisposable
{
    /// <summary>Encoder backend label for diagnostics.</summary>
    string EncoderName { get; }
    /// <summary>True when the encoder was created/configured with intra-refresh active.</summary>
    bool IntraRefresh { get; }
    /// <summary>
    /// True when this (already-constructed) encoder already matches the requested
    /// w/h/fps/bitrateKbps/intraRefresh — i.e. an incoming encode request can reuse it as-is
    /// instead of rebuilding.
    /// </summary>
    bool Matches(int w, int h, int fps, int bitrateKbps, bool intraRefresh);
    /// <summary>Force the next encoded frame to be an IDR keyframe.</summary>
    void RequestKeyframe();
    /// <summary>BGRA32 top-down frame -> H.264 Annex-B access unit. keyframe=true for IDR/SPS/PPS.</summary>
    byte[] Encode(byte[] bgra, out bool keyframe);
}

/// <summary>
/// Width and Height describe the latest decoded frame, so they are meaningful only after a non-null
/// Decode.
/// </summary>
public interface IVideoDecoder : IDisposable
{
    /// <summary>Width of the most recently decoded frame.</summary>
    int Width { get; }
    /// <summary>Height of the most recently decoded frame.</summary>
    int Height { get; }
    /// <summary>True if the decoder suspects reference corruption or failed to configure.</summary>
    bool CorruptionSuspected { get; }
    /// <summary>Annex-B H.264 (SPS/PPS/IDR[/P…]) -> BGRA32 top-down, or null if it can't decode.</summary>
    byte[]? Decode(byte[] annexB);
}

/// <summary>
/// Factory/availability seam for the platform H.264 backend.
/// </summary>
public interface IVideoCodecProvider
{
    /// <summary>True when H.264 is usable in this process.</summary>
    bool Available { get; }
    /// <summary>Backend load error if <see cref="Available"/> is false.</summary>
    string? LoadError { get; }
    /// <summary>Create an encoder for a w×h stream at <paramref name="fps"/>, capped at <paramref name="bitrateKbps"/>.</summary>
    IVideoEncoder CreateEncoder(int w, int h, int fps, int bitrateKbps, bool intraRefresh);
    /// <summary>Create a decoder.</summary>
    IVideoDecoder CreateDecoder();
}
