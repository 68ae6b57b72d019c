/*
 * Points the shared HostIntegration codec and audio slots at the Android singletons;
 * App.Initialize calls this at startup.
 */
using RemoteViewer.Client.Services;

namespace RemoteViewer.Mobile.Services;

public static class MobileBackends
{
    public static void Install()
    {
        HostIntegration.Codec = AndroidVideoCodecProvider.Instance;
        HostIntegration.Audio = AndroidAudioPlaybackFactory.Instance;
    }
}
