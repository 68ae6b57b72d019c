/*
 * Android launcher activity that hosts the Avalonia App and adds the Inter font to its app
 * builder.
 */
using Android.App;
using Android.Content.PM;
using Avalonia;
using Avalonia.Android;

namespace RemoteViewer.Mobile;

/// <summary>
/// Listing these configuration changes makes Android deliver rotation, resize, UI-mode and keyboard
/// changes to the running activity rather than recreating it.
/// </summary>
[Activity(
    Label = "RemoteViewer",
    Theme = "@style/Theme.AppCompat.Light.NoActionBar",
    MainLauncher = true,
    ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize |
                           ConfigChanges.UiMode | ConfigChanges.Keyboard |
                           ConfigChanges.KeyboardHidden)]
public class MainActivity : AvaloniaMainActivity<App>
{
    protected override AppBuilder CustomizeAppBuilder(AppBuilder builder)
    {
        return base.CustomizeAppBuilder(builder)
            .WithInterFont();
    }
}
