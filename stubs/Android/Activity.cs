// Stand-in for the Android host (Android.App, Android.Content.PM, the resource designer): only what the
// app's activity and resources use, so the app builds and runs on the desktop.
namespace Android.App
{
    /// <summary>An app screen; the launcher creates it and calls <see cref="OnCreate"/>, as Android does.</summary>
    public abstract class Activity
    {
        protected virtual void OnCreate() { }

        internal void Launch() => OnCreate();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string? Label { get; set; }
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        UiMode = 0x200,
        ScreenSize = 0x400
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    /// <summary>Resource ids; the app ships no resources of its own.</summary>
    public class ResourceConstant
    {
    }
}
