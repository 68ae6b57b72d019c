/*
 * Sets up the Avalonia app: it installs the Android codec and audio backends and applies the
 * Fluent theme. Under a single-view lifetime, it then shows a MainView bound to a new
 * MainViewModel.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Themes.Fluent;
using RemoteViewer.Mobile.ViewModels;
using RemoteViewer.Mobile.Views;

namespace RemoteViewer.Mobile;

public class App : Application
{
    public override void Initialize()
    {
        // Initialize runs before OnFrameworkInitializationCompleted, so the providers are in place
        // before MainViewModel is built.
        RemoteViewer.Mobile.Services.MobileBackends.Install();
        RequestedThemeVariant = Avalonia.Styling.ThemeVariant.Default;
        Styles.Add(new FluentTheme());
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is ISingleViewApplicationLifetime singleView)
        {
            singleView.MainView = new MainView
            {
                DataContext = new MainViewModel()
            };
        }

        base.OnFrameworkInitializationCompleted();
    }
}
