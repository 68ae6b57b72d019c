namespace RemoteViewer.Client.Services;

/// <summary>Where the app keeps its per-user files.</summary>
public static class AppPaths
{
    /// <summary>
    /// The roaming profile folder (ApplicationData/RemoteViewer, the one SessionSecurity uses).
    /// Nothing is created here; writers create the folder themselves.
    /// </summary>
    public static string RoamingDir() =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RemoteViewer");
}
