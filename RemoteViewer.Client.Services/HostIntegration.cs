namespace RemoteViewer.Client.Services;

/// <summary>Process-wide platform backends, installed by the host app at start-up.</summary>
public static class HostIntegration
{
    /// <summary>H.264 backend, or null when the platform has none.</summary>
    public static IVideoCodecProvider? Codec { get; set; }
    /// <summary>Audio playback backend, or null when the platform has none.</summary>
    public static IAudioPlaybackFactory? Audio { get; set; }
}
