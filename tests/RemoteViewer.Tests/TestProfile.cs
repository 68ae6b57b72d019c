using System.Runtime.CompilerServices;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RemoteViewer.Tests;

/// <summary>Points the profile folder (ApplicationData = XDG_CONFIG_HOME) at a temporary one before any test runs.</summary>
internal static class TestProfile
{
    public static string ConfigHome { get; private set; } = "";
    public static string AppDir => Path.Combine(ConfigHome, "RemoteViewer");

    [ModuleInitializer]
    internal static void Init()
    {
        ConfigHome = Path.Combine(Path.GetTempPath(), "rv-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(ConfigHome);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
    }
}
