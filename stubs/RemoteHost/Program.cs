// Stand-in for the remote desktop host program, which is not part of this code.
// dotnet run --project stubs/RemoteHost -- <ws url> <group> <name> <password>
// Joins the gateway room as a host, accepts an app whose HELLO names this host with the right
// password, streams a drawn 800x450 screen (H.264 through ffmpeg, or JPEG then DELTA tiles), the
// pointer and a 440 Hz tone, and prints every input it gets.
using System.Buffers.Binary;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using RemoteViewer.Client.Services;
using SkiaSharp;
using TcpHolePunching.Messages;

if (args.Length < 4)
{
    Console.Error.WriteLine("usage: RemoteHost <ws url> <group> <name> <password>");
    return 2;
}
var host = new RemoteHost(args[0], args[1], args[2], args[3]);
if (!await host.StartAsync()) return 1;
await Task.Delay(Timeout.Infinite);
return 0;

internal sealed class RemoteHost
{
    private const int W = 800, H = 450, Tile = 64, Rate = 48000, Channels = 2;
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    private readonly WsPeerChannel _ws;
    private readonly string _name, _password;
    private readonly object _gate = new();
    private string _selfId = "";
    private string? _viewer;                  // the accepted app
    private bool _h264, _best;
    private double _px = 0.5, _py = 0.5;
    private readonly StringBuilder _typed = new();
    private readonly List<string> _events = new();
    private byte[]? _lastFrame;               // what the app has, for DELTA
    private Process? _ffmpeg;
    private double _phase;
    private readonly Timer _timer;
    private readonly SKTypeface _face = SKFontManager.Default.MatchCharacter('한') ?? SKTypeface.Default;

    public RemoteHost(string url, string group, string name, string password)
    {
        _name = name;
        _password = password;
        _ws = new WsPeerChannel(url, group, "host", name);
        _ws.Welcome += id => { _selfId = id; Console.WriteLine($"joined {group} as {name} ({id})"); };
        _ws.FrameReceived += OnFrame;
        _ws.PeerLeft += id => { if (id == _viewer) EndSession("the app left"); };
        _ws.Closed += () => { Console.WriteLine("gateway closed"); Environment.Exit(1); };
        _timer = new Timer(_ => Tick());
    }

    public async Task<bool> StartAsync()
    {
        if (!await _ws.ConnectAsync()) { Console.Error.WriteLine("cannot reach the gateway"); return false; }
        _timer.Change(200, 200);
        return true;
    }

    private void Send(string kind, byte[] data) =>
        _ws.SendRaw(new ScreenImageDataMessage { sMessage = kind, bData = data }.GetBytes());

    private void OnFrame(string from, byte[] frame)
    {
        var msg = ScreenImageDataMessage.FromBytes(frame);
        if (msg == null) return;
        string text = Encoding.UTF8.GetString(msg.bData);
        lock (_gate)
        {
            if (msg.sMessage == "HELLO")
            {
                var parts = text.Split('\n');
                if (parts[0] != _selfId) return;
                if (parts.Length < 2 || parts[1] != _password)
                {
                    Console.WriteLine($"HELLO from {from}: wrong password");
                    Send("DENY", Encoding.UTF8.GetBytes(from));
                    return;
                }
                StopStream();
                _viewer = from;
                _h264 = parts.Length > 2 && parts[2].Split(',').Contains("h264");
                _best = false;
                Console.WriteLine($"HELLO from {from}: accepted ({(_h264 ? "h264" : "jpeg")})");
                Send("OK", Encoding.UTF8.GetBytes(from));
                return;
            }
            if (from != _viewer) return;
            Console.WriteLine($"{msg.sMessage} {text}");
            switch (msg.sMessage)
            {
                case "BYE": EndSession("the app said BYE"); return;
                case "QUALITY": _best = text == "best"; StopStream(); break;
                case "MOUSE" or "MOVE":
                    var f = text.Split(' ');
                    _px = double.Parse(f[0], Inv);
                    _py = double.Parse(f[1], Inv);
                    break;
                case "KEY": Type(text); break;
                case "TEXT": _typed.Append(text); break;
            }
            _events.Add($"{msg.sMessage} {text}");
            if (_events.Count > 5) _events.RemoveAt(0);
        }
    }

    private void Type(string key)
    {
        if (key == "{BACKSPACE}") { if (_typed.Length > 0) _typed.Length--; }
        else if (key == "{ENTER}") _typed.Append('\n');
        else _typed.Append(key.Length == 3 && key[0] == '{' && key[2] == '}' ? key[1].ToString() : key);
    }

    private void EndSession(string why)
    {
        lock (_gate)
        {
            if (_viewer == null) return;
            Console.WriteLine("session ended: " + why);
            _viewer = null;
            StopStream();
        }
    }

    private void StopStream()
    {
        _lastFrame = null;
        var ff = _ffmpeg;
        _ffmpeg = null;
        if (ff != null) try { ff.Kill(); } catch { }
    }

    private void Tick()
    {
        lock (_gate)
        {
            if (_viewer == null) return;
            try
            {
                byte[] bgra = Draw();
                if (_h264 && !_best) SendH264(bgra);
                else SendJpegOrDelta(bgra);
                Send("CURSOR", Encoding.UTF8.GetBytes(string.Format(Inv, "{0} {1}", _px, _py)));
                Send("AUDIO", Tone());
            }
            catch (Exception ex) { Console.Error.WriteLine("tick failed: " + ex.Message); }
        }
    }

    private byte[] Draw()
    {
        using var bmp = new SKBitmap(new SKImageInfo(W, H, SKColorType.Bgra8888, SKAlphaType.Opaque));
        using (var c = new SKCanvas(bmp))
        {
            c.Clear(new SKColor(0x1E, 0x3A, 0x5F));
            using var paint = new SKPaint { Color = SKColors.White, IsAntialias = true, Typeface = _face, TextSize = 36 };
            c.DrawText(_name, 24, 56, paint);
            paint.TextSize = 24;
            c.DrawText(DateTime.Now.ToString("HH:mm:ss", Inv), W - 130, 50, paint);
            float y = 110;
            foreach (var line in _typed.ToString().Split('\n').TakeLast(6)) { c.DrawText(line, 24, y, paint); y += 32; }
            paint.TextSize = 16;
            paint.Color = new SKColor(0xC8, 0xD2, 0xE6);
            y = H - 110;
            foreach (var e in _events) { c.DrawText(e, 24, y, paint); y += 20; }
            paint.Color = SKColors.OrangeRed;
            c.DrawCircle((float)(_px * W), (float)(_py * H), 8, paint);
        }
        return bmp.Bytes;
    }

    private static byte[] Jpeg(byte[] bgra, int x, int y, int w, int h)
    {
        var px = new byte[w * h * 4];
        for (int row = 0; row < h; row++)
            Buffer.BlockCopy(bgra, ((y + row) * W + x) * 4, px, row * w * 4, w * 4);
        using var img = SKImage.FromPixelCopy(new SKImageInfo(w, h, SKColorType.Bgra8888, SKAlphaType.Opaque), px);
        return img.Encode(SKEncodedImageFormat.Jpeg, 85).ToArray();
    }

    private void SendJpegOrDelta(byte[] bgra)
    {
        var prev = _lastFrame;
        _lastFrame = bgra;
        if (prev == null) { Send("JPEG", Jpeg(bgra, 0, 0, W, H)); return; }
        var tiles = new List<DeltaTile>();
        for (int ty = 0; ty < H; ty += Tile)
            for (int tx = 0; tx < W; tx += Tile)
            {
                int tw = Math.Min(Tile, W - tx), th = Math.Min(Tile, H - ty);
                bool changed = false;
                for (int row = 0; row < th && !changed; row++)
                    changed = !bgra.AsSpan(((ty + row) * W + tx) * 4, tw * 4).SequenceEqual(prev.AsSpan(((ty + row) * W + tx) * 4, tw * 4));
                if (changed) tiles.Add(new DeltaTile { X = tx, Y = ty, W = tw, H = th, Jpeg = Jpeg(bgra, tx, ty, tw, th) });
            }
        if (tiles.Count > 0) Send("DELTA", new ScreenDelta(W, H, tiles.ToArray()).ToBytes());
    }

    private void SendH264(byte[] bgra)
    {
        if (_ffmpeg == null)
        {
            var psi = new ProcessStartInfo("ffmpeg",
                $"-loglevel error -f rawvideo -pix_fmt bgra -s {W}x{H} -r 5 -i pipe:0 -c:v libx264 -preset ultrafast " +
                "-tune zerolatency -pix_fmt yuv420p -g 10 -bsf:v h264_metadata=aud=insert -flush_packets 1 -f h264 pipe:1")
            { RedirectStandardInput = true, RedirectStandardOutput = true };
            var ff = Process.Start(psi)!;
            _ffmpeg = ff;
            _ = Task.Run(() => ReadAccessUnits(ff));
        }
        _ffmpeg.StandardInput.BaseStream.Write(bgra);
        _ffmpeg.StandardInput.BaseStream.Flush();
    }

    /// <summary>Splits ffmpeg's Annex-B output into access units at each AUD (00 00 00 01 09).</summary>
    private void ReadAccessUnits(Process ff)
    {
        var stream = ff.StandardOutput.BaseStream;
        var acc = new List<byte>();
        var buf = new byte[65536];
        int n, scanFrom = 1;
        while ((n = stream.Read(buf)) > 0)
        {
            acc.AddRange(buf.AsSpan(0, n));
            for (int i = scanFrom; i + 4 < acc.Count; i++)
            {
                if (acc[i] != 0 || acc[i + 1] != 0 || acc[i + 2] != 0 || acc[i + 3] != 1 || acc[i + 4] != 9) continue;
                byte[] au = acc.GetRange(0, i).ToArray();
                acc.RemoveRange(0, i);
                i = 0;
                lock (_gate) if (_ffmpeg == ff) Send("H264", au);
            }
            scanFrom = Math.Max(1, acc.Count - 4);
        }
    }

    private byte[] Tone()
    {
        int frames = Rate / 5;   // 200 ms
        var data = new byte[8 + frames * Channels * 2];
        BinaryPrimitives.WriteInt32LittleEndian(data, Rate);
        BinaryPrimitives.WriteInt32LittleEndian(data.AsSpan(4), Channels);
        for (int i = 0; i < frames; i++)
        {
            short s = (short)(Math.Sin(_phase) * 6000);
            _phase += 2 * Math.PI * 440 / Rate;
            for (int ch = 0; ch < Channels; ch++)
                BinaryPrimitives.WriteInt16LittleEndian(data.AsSpan(8 + (i * Channels + ch) * 2), s);
        }
        _phase %= 2 * Math.PI;
        return data;
    }
}
