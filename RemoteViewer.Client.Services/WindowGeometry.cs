using System.IO;
using System.Text.Json;
namespace RemoteViewer.Client.Services;

/// <summary>
/// Remote-window size/position/maximized memory between sessions
/// (rv-remotewin.json in the roaming app data directory).
/// </summary>
public static class WindowGeometry
{
    /// <summary>
    /// Width, height, left, top and maximized state, serialized with these property names as JSON
    /// keys.
    /// </summary>
    public sealed record Bounds(int W, int H, int X, int Y, bool Max);

    /// <summary>Persisted to the roaming app data directory.</summary>
    private static string PathFor() => Path.Combine(AppPaths.RoamingDir(), "rv-remotewin.json");

    public static Bounds? Load()
    {
        try
        {
            string p = PathFor();
            // A missing, unreadable or malformed file yields null, so the caller must supply
            // default geometry.
            return File.Exists(p) ? JsonSerializer.Deserialize<Bounds>(File.ReadAllText(p)) : null;
        }
        catch { return null; }
    }

    public static void Save(Bounds b)
    {
        try
        {
            string p = PathFor();
            // The roaming directory may not exist on first run.
            Directory.CreateDirectory(Path.GetDirectoryName(p)!);
            File.WriteAllText(p, JsonSerializer.Serialize(b));
        }
        catch { /* best-effort, UI stays up even if this fails */ }
    }
}
