// Stand-in for Avalonia.Android's activity and the Android launcher: the app runs on Avalonia's desktop
// platform in a phone-sized window, started the way Android starts it.
using System.Reflection;
using Android.App;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Threading;

namespace Avalonia.Android
{
    public abstract class AvaloniaMainActivity<TApp> : Activity where TApp : Application, new()
    {
        protected virtual AppBuilder CustomizeAppBuilder(AppBuilder builder) => builder;

        protected override void OnCreate()
        {
            var lifetime = SingleViewLifetime.Create();
            CustomizeAppBuilder(AppBuilder.Configure<TApp>().UsePlatformDetect()).SetupWithLifetime(lifetime);
            var window = new Window
            {
                Title = GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? "",
                Width = 412,
                Height = 860,
                Content = lifetime.MainView
            };
            var done = new CancellationTokenSource();
            window.Closed += (_, _) => done.Cancel();
            window.Show();
            Dispatcher.UIThread.MainLoop(done.Token);
        }
    }

    /// <summary>
    /// The single-view lifetime Android gives the app: it keeps the MainView that the app sets.
    /// Avalonia 11 forbids implementing the interface in C#, so it is a DispatchProxy.
    /// </summary>
    public class SingleViewLifetime : DispatchProxy
    {
        private Control? _mainView;

        public static ISingleViewApplicationLifetime Create() =>
            DispatchProxy.Create<ISingleViewApplicationLifetime, SingleViewLifetime>();

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            switch (method?.Name)
            {
                case "get_MainView": return _mainView;
                case "set_MainView": _mainView = (Control?)args![0]; return null;
                default: throw new NotSupportedException(method?.Name);
            }
        }
    }
}

namespace Android.Runtime
{
    internal static class Launcher
    {
        /// <summary>Starts the assembly's MainLauncher activity.</summary>
        [STAThread]
        public static void Main()
        {
            var type = typeof(Launcher).Assembly.GetTypes().First(t =>
                t.GetCustomAttribute<ActivityAttribute>() is { MainLauncher: true });
            ((Activity)Activator.CreateInstance(type)!).Launch();
        }
    }
}
