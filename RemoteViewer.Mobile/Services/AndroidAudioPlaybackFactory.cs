/*
 * Shared factory that hands each caller a new AudioTrack-based player for the requested sample
 * rate and channel count.
 */
using RemoteViewer.Client.Services;

namespace RemoteViewer.Mobile.Services;

internal sealed class AndroidAudioPlaybackFactory : IAudioPlaybackFactory
{
    public static readonly AndroidAudioPlaybackFactory Instance = new();

    public IAudioPlayback Create(int rate, int channels)
    {
        return new AndroidAudioPlayback(rate, channels);
    }
}
