/*
 * Runs the mobile MainView headlessly with a gateway and a scripted host from AppSession and
 * TestHost. Tests set view-model fields, run commands or raise input on the window, then poll with
 * AppSession.Until until the view model or the host's received messages match. Solid JPEGs come
 * from SkiaSharp, and one H.264 frame comes from an external ffmpeg process, which must be on the
 * PATH. Pixel reads the decoded screen back, and Click presses a button by its label.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using Avalonia.VisualTree;
using RemoteViewer.Client.Services;
using RemoteViewer.Mobile.Views;
using SkiaSharp;

namespace RemoteViewer.Tests;

public class MobileAppTests
{
    /// <summary>
    /// Fills a w×h bitmap with one color and encodes it as JPEG at quality 95; tests only check
    /// that pixels are near the color, so JPEG loss does not matter.
    /// </summary>
    private static byte[] Jpeg(int w, int h, SKColor color)
    {
        using var bmp = new SKBitmap(w, h);
        bmp.Erase(color);
        using var img = SKImage.FromBitmap(bmp);
        return img.Encode(SKEncodedImageFormat.Jpeg, 95).ToArray();
    }

    /// <summary>One H.264 access unit of a solid picture, from ffmpeg's libx264.</summary>
    private static byte[] H264(string color)
    {
        // Asks ffmpeg for a single 64x48 frame of the color, encoded with libx264 and written as a
        // raw H.264 stream to standard output.
        var psi = new ProcessStartInfo("ffmpeg", $"-loglevel error -f lavfi -i color=c={color}:s=64x48 -frames:v 1 " +
            "-c:v libx264 -preset ultrafast -tune zerolatency -pix_fmt yuv420p -f h264 pipe:1") { RedirectStandardOutput = true };
        using var p = Process.Start(psi)!;
        using var ms = new MemoryStream();
        // Reads stdout to the end before WaitForExit, so a full pipe cannot stall ffmpeg and the
        // wait.
        p.StandardOutput.BaseStream.CopyTo(ms);
        p.WaitForExit();
        return ms.ToArray();
    }

    /// <summary>(R, G, B) of the shown screen at pixel x, y.</summary>
    private static (int R, int G, int B) Pixel(Bitmap? screen, int x, int y)
    {
        using var fb = ((WriteableBitmap)screen!).Lock();
        // Rows are RowBytes long and pixels 4 bytes, so pixel (10, 10) starts at 10*RowBytes + 40;
        // the shifts take red from bits 16–23, green from 8–15 and blue from 0–7 of that int.
        int v = Marshal.ReadInt32(fb.Address + y * fb.RowBytes + x * 4);
        return ((v >> 16) & 0xFF, (v >> 8) & 0xFF, v & 0xFF);
    }

    /// <summary>
    /// Takes the first button whose Content is exactly the label string and raises Click on it
    /// directly, with no pointer input.
    /// </summary>
    private static void Click(MainView view, string label) =>
        view.GetVisualDescendants().OfType<Button>().First(b => b.Content as string == label)
            .RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

    [AvaloniaFact]
    public async Task Hosts_are_listed_by_group_and_bad_settings_give_messages()
    {
        await using var app = await AppSession.StartAsync();
        var vm = app.Vm;
        // Opening the app searches on the default gateway, which can't be reached here.
        await AppSession.Until(() => vm.Status == $"서버({DiscoveryConfig.GatewayWsUrl})에 연결할 수 없습니다.");
        vm.Introducer = app.Server;
        vm.Group = " , ";
        await vm.RegisterCommand.ExecuteAsync(null);
        Assert.Equal("그룹을 입력하세요.", vm.Status);

        // A port just freed, so this search targets an address where nothing listens.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int deadPort = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        vm.Introducer = $"127.0.0.1:{deadPort}";
        vm.Group = "office";
        await vm.RegisterCommand.ExecuteAsync(null);
        Assert.Equal($"서버(127.0.0.1:{deadPort})에 연결할 수 없습니다.", vm.Status);

        using var pc1 = await TestHost.JoinAsync(app.Gateway, "office", "PC1");
        using var pc2 = await TestHost.JoinAsync(app.Gateway, "home", "PC2");
        using var viewer = new WsPeerChannel(app.Gateway.WsUrl, "office", "viewer", "phone");
        Assert.True(await viewer.ConnectAsync());
        // A search stuck connecting, replaced by a good one, changes nothing when it fails.
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        vm.Introducer = $"127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}";
        var stuck = vm.RegisterCommand.ExecuteAsync(null);
        Assert.True(vm.RegisterCommand.CanExecute(null));   // 호스트 새로고침 stays enabled
        vm.Introducer = app.Server;
        vm.Group = "office, home";
        await vm.RegisterCommand.ExecuteAsync(null);
        await stuck;
        silent.Stop();
        await AppSession.Until(() => vm.Hosts.Count == 2);
        Assert.Equal("서버에 연결됨 — 그룹: office, home", vm.Status);
        Assert.Equal(new[] { "PC1 (office)", "PC2 (home)" }, vm.Hosts.OrderBy(h => h));
        Assert.Equal(new[] { "전체", "office", "home" }, vm.Groups);
        Assert.True(vm.HasGroups && vm.HasHosts);
        Assert.Equal("사용 가능한 호스트 (2)", vm.AvailableHosts);

        // The filter narrows the shown list without a new search; back on the all-groups entry,
        // disposing pc2 drops its entry with no further register call.
        vm.SelectedGroupFilter = "home";
        Assert.Equal(new[] { "PC2 (home)" }, vm.Hosts);
        vm.SelectedGroupFilter = "전체";
        pc2.Dispose();
        await AppSession.Until(() => vm.Hosts.Count == 1);
        Assert.Equal("PC1 (office)", vm.Hosts.Single());
    }

    [AvaloniaFact]
    public async Task A_wrong_password_is_refused_then_the_right_one_accepted()
    {
        await using var app = await AppSession.StartAsync();
        using var host = await TestHost.JoinAsync(app.Gateway, "office", "PC1");
        var vm = app.Vm;
        vm.Introducer = app.Server;
        vm.Group = "office";
        await vm.RegisterCommand.ExecuteAsync(null);
        await AppSession.Until(() => vm.HasHosts);

        vm.SelectHost(host.Key);
        Assert.True(vm.IsAwaitingPassword);
        // With no password typed, connecting only sets a prompt: the first message the host reads
        // is the HELLO from the wrong-password attempt.
        vm.ConnectHostCommand.Execute(null);
        Assert.Equal("비밀번호를 입력하세요.", vm.Status);

        vm.Password = "wrong";
        vm.ConnectHostCommand.Execute(null);
        Assert.True(vm.IsConnectingHost);
        Assert.StartsWith("HELLO ", await host.NextAsync());
        await AppSession.Until(() => vm.IsAwaitingPassword);
        Assert.Equal("비밀번호가 틀렸습니다.", vm.Status);
        Assert.False(vm.IsViewing || vm.IsConnectingHost);

        vm.Password = TestHost.Secret;
        vm.ConnectHostCommand.Execute(null);
        string hello = await host.NextAsync();
        // The HELLO ends with the password line and the requested codec.
        Assert.EndsWith("\nsecret\nh264", hello);
        await AppSession.Until(() => vm.IsViewing);
        Assert.True(host.NothingReceived);
    }

    [AvaloniaFact]
    public async Task Jpeg_and_delta_in_best_and_h264_in_auto_reach_the_screen_with_the_cursor()
    {
        await using var app = await AppSession.ViewingAsync();
        var host = app.Host!;
        var vm = app.Vm;

        // The first toggle goes to best quality; the second, further down, returns to auto.
        vm.ToggleQualityCommand.Execute(null);
        Assert.Equal("화질:최고", vm.QualityLabel);
        await host.ExpectAsync("QUALITY best");
        host.Send("JPEG", Jpeg(128, 64, SKColors.Red));
        await AppSession.Until(() => vm.RemoteScreen != null);
        Assert.Equal(new PixelSize(128, 64), vm.RemoteScreen!.PixelSize);
        Assert.True(Pixel(vm.RemoteScreen, 10, 10).R > 200);

        // One 64x64 blue tile over the right half of the 128x64 red picture, so x = 100 turns blue
        // while x = 10 stays red.
        var tile = new DeltaTile { X = 64, Y = 0, W = 64, H = 64, Jpeg = Jpeg(64, 64, SKColors.Blue) };
        var jpegShown = vm.RemoteScreen;
        host.Send("DELTA", new ScreenDelta(128, 64, new[] { tile }).ToBytes());
        await AppSession.Until(() => vm.RemoteScreen != jpegShown);
        Assert.True(Pixel(vm.RemoteScreen, 100, 30).B > 200);
        Assert.True(Pixel(vm.RemoteScreen, 10, 30).R > 200);   // the rest of the JPEG stays

        // The cursor arrives as fractions of screen width and height; the marker polygon becomes
        // visible once ShowRemoteCursor is set.
        host.Send("CURSOR", "0.25 0.75");
        await AppSession.Until(() => vm.ShowRemoteCursor);
        Assert.Equal((0.25, 0.75), (vm.CursorX, vm.CursorY));
        var marker = app.View.GetVisualDescendants().OfType<Polygon>().Single();
        await AppSession.Until(() => marker.IsVisible);

        vm.ToggleQualityCommand.Execute(null);
        await host.ExpectAsync("QUALITY auto");
        host.Send("H264", H264("0x00FF00"));
        // The frame is 64x48, so the size change shows it was decoded and replaced the 128x64
        // JPEG.
        await AppSession.Until(() => vm.RemoteScreen?.PixelSize == new PixelSize(64, 48));
        var (r, g, b) = Pixel(vm.RemoteScreen, 32, 24);
        Assert.True(g > 200 && r < 60 && b < 60, $"decoded {r},{g},{b}");
    }

    private static PointerPointProperties Props(PointerUpdateKind kind) => new(RawInputModifiers.None, kind);

    [AvaloniaFact]
    public async Task Tap_long_press_and_drag_send_mouse_input_and_a_pinch_zooms_without_sending()
    {
        await using var app = await AppSession.ViewingAsync();
        var host = app.Host!;
        host.Send("JPEG", Jpeg(400, 300, SKColors.Gray));
        await AppSession.Until(() => app.Vm.RemoteScreen != null);
        var w = app.Window;
        // A 400x300 screen fills the 400-wide view: rows 250 to 550 of the 800-high window.

        w.MouseDown(new Point(200, 400), MouseButton.Left);
        w.MouseUp(new Point(200, 400), MouseButton.Left);
        // (200, 400) maps to x = 200/400 = 0.5 and y = (400 − 250)/300 = 0.5; a tap sends a press
        // and then a release there.
        await host.ExpectAsync("MOUSE 0.5 0.5 1 1", "MOUSE 0.5 0.5 1 0");

        w.MouseDown(new Point(100, 325), MouseButton.Left);
        // Holds 700 ms, then runs dispatcher jobs so the long-press timer fires before release;
        // (100, 325) maps to (0.25, 0.25), and the host gets button code 3 instead of 1.
        await Task.Delay(700);
        Dispatcher.UIThread.RunJobs();
        w.MouseUp(new Point(100, 325), MouseButton.Left);
        await host.ExpectAsync("MOUSE 0.25 0.25 3 1", "MOUSE 0.25 0.25 3 0");

        // A drag sends a press at (0.25, 0.5), a MOVE at (300, 475) = (0.75, (475 − 250)/300 =
        // 0.75), and the release there.
        w.MouseDown(new Point(100, 400), MouseButton.Left);
        w.MouseMove(new Point(300, 475));
        w.MouseUp(new Point(300, 475), MouseButton.Left);
        await host.ExpectAsync("MOUSE 0.25 0.5 1 1", "MOVE 0.75 0.75", "MOUSE 0.75 0.75 1 0");

        var screen = app.View.GetVisualDescendants().OfType<Image>().Single();
        var zoom = ((TransformGroup)((Control)screen.Parent!).RenderTransform!).Children.OfType<ScaleTransform>().Single();
        // Two touch pointers press 100 px apart and move to 200 px apart, so the pinch sets the
        // scale to 200/100 = 2.
        var a = new Pointer(11, PointerType.Touch, true);
        var b = new Pointer(12, PointerType.Touch, false);
        void Raise(RoutedEventArgs e) => screen.RaiseEvent(e);
        Raise(new PointerPressedEventArgs(screen, a, w, new Point(150, 400), 0, Props(PointerUpdateKind.LeftButtonPressed), KeyModifiers.None));
        Raise(new PointerPressedEventArgs(screen, b, w, new Point(250, 400), 0, Props(PointerUpdateKind.LeftButtonPressed), KeyModifiers.None));
        Raise(new PointerEventArgs(InputElement.PointerMovedEvent, screen, a, w, new Point(100, 400), 0, Props(PointerUpdateKind.Other), KeyModifiers.None));
        Raise(new PointerEventArgs(InputElement.PointerMovedEvent, screen, b, w, new Point(300, 400), 0, Props(PointerUpdateKind.Other), KeyModifiers.None));
        Assert.Equal(2, zoom.ScaleX, 3);
        Raise(new PointerReleasedEventArgs(screen, b, w, new Point(300, 400), 0, Props(PointerUpdateKind.LeftButtonReleased), KeyModifiers.None, MouseButton.Left));
        Raise(new PointerReleasedEventArgs(screen, a, w, new Point(100, 400), 0, Props(PointerUpdateKind.LeftButtonReleased), KeyModifiers.None, MouseButton.Left));
        // Waiting past the long-press time shows neither finger made a tap, long press or drag,
        // since the host received nothing.
        await Task.Delay(700);
        await AppSession.Until(() => true);
        Assert.True(host.NothingReceived);
    }

    [AvaloniaFact]
    public async Task Soft_keyboard_text_composes_hangul_and_sends_backspace_enter_and_the_wheel()
    {
        await using var app = await AppSession.ViewingAsync();
        var host = app.Host!;
        var w = app.Window;

        Click(app.View, "키보드");
        // The soft keyboard is the focused TextBox with opacity 0, hidden but taking text.
        var kb = app.View.GetVisualDescendants().OfType<TextBox>().Single(t => t.Opacity == 0);
        Assert.True(kb.IsFocused);
        foreach (var unit in new[] { "ㅎ", "하", "한", "a" }) w.KeyTextInput(unit);
        w.KeyPress(Key.Back, RawInputModifiers.None, PhysicalKey.Backspace, null);
        w.KeyPress(Key.Enter, RawInputModifiers.None, PhysicalKey.Enter, null);
        foreach (var unit in new[] { "+", "+", "한", "하" }) w.KeyTextInput(unit);   // repeated, and a new syllable
        // ㅎ goes as TEXT, each longer syllable that replaces it as BACKSPACE then TEXT, a Latin
        // letter as KEY, and + as KEY {+} each time; 한 after + and 하 after 한 are new syllables, so
        // no BACKSPACE comes first.
        await host.ExpectAsync("TEXT ㅎ", "KEY {BACKSPACE}", "TEXT 하", "KEY {BACKSPACE}", "TEXT 한", "KEY a",
            "KEY {BACKSPACE}", "KEY {ENTER}", "KEY {+}", "KEY {+}", "TEXT 한", "TEXT 하");
        Assert.Equal("", kb.Text);

        Click(app.View, "스크롤 ↓");
        await host.ExpectAsync("WHEEL -120");
    }

    [AvaloniaFact]
    public async Task Audio_reaches_the_speaker_and_disconnect_ends_the_session()
    {
        // Set before the session starts, so audio goes to a file in the temporary profile folder.
        string audioOut = System.IO.Path.Combine(TestProfile.ConfigHome, "audio.raw");
        Environment.SetEnvironmentVariable("RV_AUDIO_OUT", audioOut);
        await using var app = await AppSession.ViewingAsync();
        var host = app.Host!;
        var vm = app.Vm;

        // 48000 / 50 * 4 = 3840 bytes, each holding its index mod 256.
        var pcm = new byte[48000 / 50 * 4];
        for (int i = 0; i < pcm.Length; i++) pcm[i] = (byte)i;
        // Two machine-order ints, 48000 and 2, form an 8-byte header before the PCM; the file must
        // hold exactly the 3840 PCM bytes, so the header is not written out.
        var msg = new byte[8 + pcm.Length];
        BitConverter.TryWriteBytes(msg.AsSpan(0), 48000);
        BitConverter.TryWriteBytes(msg.AsSpan(4), 2);
        pcm.CopyTo(msg, 8);
        host.Send("AUDIO", msg);
        await AppSession.Until(() => File.Exists(audioOut) && new FileInfo(audioOut).Length == pcm.Length);
        Assert.Equal(pcm, File.ReadAllBytes(audioOut));

        vm.DisconnectCommand.Execute(null);
        await host.ExpectAsync("BYE");
        Assert.False(vm.IsViewing);
        Assert.Null(vm.RemoteScreen);
        Assert.Equal("연결을 끊었습니다.", vm.Status);
        Environment.SetEnvironmentVariable("RV_AUDIO_OUT", null);
    }

    [AvaloniaFact]
    public async Task The_host_saying_bye_or_leaving_ends_the_session()
    {
        await using var app = await AppSession.ViewingAsync();
        var host = app.Host!;
        var vm = app.Vm;
        // BYE and leaving the gateway each end viewing with their own status; leaving also empties
        // the host list.
        host.Send("BYE", "");
        await AppSession.Until(() => !vm.IsViewing);
        Assert.Equal("호스트가 연결을 끊었습니다.", vm.Status);

        vm.SelectHost(host.Key);
        vm.Password = TestHost.Secret;
        vm.ConnectHostCommand.Execute(null);
        await AppSession.Until(() => vm.IsViewing);
        host.Dispose();
        await AppSession.Until(() => !vm.IsViewing);
        Assert.Equal("호스트 연결이 끊어졌습니다.", vm.Status);
        Assert.False(vm.HasHosts);
    }
}
