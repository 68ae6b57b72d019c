namespace RemoteViewer.Client.Services;

/// <summary>
/// Platform audio-player seam — same factory-per-platform pattern as
/// <see cref="IScreenSource"/>.
/// </summary>
public interface IAudioPlayback : IDisposable
{
    /// <summary>
    /// Receives raw PCM at the rate and channel count given to the factory.
    /// </summary>
    void Write(byte[] pcm);
}

/// <summary>
/// Each platform supplies its own factory so callers never construct a player directly.
/// </summary>
public interface IAudioPlaybackFactory
{
    /// <summary>Open PCM playback at the given sample rate and channel count.</summary>
    IAudioPlayback Create(int rate, int channels);
}
