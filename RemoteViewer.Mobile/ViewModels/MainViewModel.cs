/*
 * Joins a gateway room as a viewer for each comma-separated group and lists the peers that join
 * with role host, filtered by the selected group. It opens a session by sending HELLO with the
 * host id, password and codec list. Once an OK names this viewer's own id, it shows the frames,
 * plays audio, tracks the cursor and forwards input. Each channel event is posted to the UI
 * thread, so all shared state here is touched on one thread. _session names the single host whose
 * frames are accepted, and EndSession resets every session field at once.
 */
using System.Buffers.Binary;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RemoteViewer.Client.Services;
using RemoteViewer.Mobile.Rendering;
using TcpHolePunching.Messages;

namespace RemoteViewer.Mobile.ViewModels;

/// <summary>
/// 호스트 목록과 원격 세션. 그룹마다 게이트웨이 방에 viewer로 들어가 호스트를 모으고,
/// 고른 호스트와 HELLO/OK로 세션을 열어 화면·소리·커서를 받고 입력을 보낸다.
/// 채널 이벤트는 다른 스레드에서 오므로 모두 UI 스레드로 넘겨 처리한다.
/// </summary>
public partial class MainViewModel : ObservableObject
{
    /// <summary>
    /// This value serves both as the filter meaning "no filter" and as the fixed first entry of
    /// Groups.
    /// </summary>
    private const string AllGroups = "전체";
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>
    /// Key is both the text shown in the list and the way ConnectHost finds the host. Hosts with
    /// the same name and group share a key, and the earliest one to join is chosen.
    /// </summary>
    private sealed record HostEntry(string Id, string Name, string Group, WsPeerChannel Channel)
    {
        public string Key => $"{Name} ({Group})";
    }

    private readonly List<WsPeerChannel> _channels = new();
    /// <summary>
    /// This holds the viewer's own id on each channel, taken from Welcome, so that OnFrame can
    /// accept only the OK or DENY addressed to this viewer.
    /// </summary>
    private readonly Dictionary<WsPeerChannel, string> _selfIds = new();
    private readonly List<HostEntry> _hosts = new();
    private readonly RemoteScreenRenderer _renderer = new();
    private HostEntry? _session;          // HELLO 보낸 뒤부터 세션이 끝날 때까지의 호스트
    private IVideoDecoder? _decoder;
    private IAudioPlayback? _audio;
    private bool _best;
    private int _search;                  // 가장 최근 검색의 번호. 이전 검색의 늦은 결과는 버린다.

    [ObservableProperty] private string _introducer = "";
    [ObservableProperty] private string _group = "default";
    [ObservableProperty] private string _status = "";
    [ObservableProperty] private string _selectedGroupFilter = AllGroups;
    [ObservableProperty] private string? _selectedHost;
    [ObservableProperty] private bool _isAwaitingPassword;
    [ObservableProperty] private string _password = "";
    [ObservableProperty] private bool _isConnectingHost;
    [ObservableProperty] private bool _isViewing;
    [ObservableProperty] private Bitmap? _remoteScreen;
    [ObservableProperty] private double _cursorX;
    [ObservableProperty] private double _cursorY;
    [ObservableProperty] private bool _showRemoteCursor;
    [ObservableProperty] private string _qualityLabel = "화질:자동";

    public string Title => "RemoteViewer";
    public ObservableCollection<string> Hosts { get; } = new();
    public ObservableCollection<string> Groups { get; } = new() { AllGroups };
    public bool HasHosts => Hosts.Count > 0;
    /// <summary>
    /// Groups always holds the all-groups entry, so this is true only when at least two real groups
    /// were entered.
    /// </summary>
    public bool HasGroups => Groups.Count > 2;
    public string AvailableHosts => $"사용 가능한 호스트 ({Hosts.Count})";

    /// <summary>앱이 열리면 호스트 새로고침과 같은 검색을 한 번 시작한다.</summary>
    public MainViewModel() => RegisterCommand.Execute(null);

    partial void OnSelectedGroupFilterChanged(string value) => RefreshHosts();

    /// <summary>
    /// Concurrent runs let a refresh start while an earlier one is still awaiting a connection; the
    /// _search number makes the earlier one stop.
    /// </summary>
    [RelayCommand(AllowConcurrentExecutions = true)]
    private async Task Register()
    {
        string server = (Introducer ?? "").Trim();
        // Blank and repeated names are dropped; for example, "a, b,a" gives a and b.
        var groups = (Group ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Distinct().ToList();
        if (groups.Count == 0) { Status = "그룹을 입력하세요."; return; }
        string url = server.Length == 0 ? DiscoveryConfig.GatewayWsUrl : $"ws://{server}/ws";
        int search = ++_search;

        // The old session and channels are torn down before the new ones open, so no event from
        // them can reach the new host list.
        EndSession(null);
        CloseChannels();
        Groups.Clear();
        Groups.Add(AllGroups);
        foreach (var g in groups) Groups.Add(g);
        OnPropertyChanged(nameof(HasGroups));
        SelectedGroupFilter = AllGroups;
        RefreshHosts();
        Status = "서버에 연결 중…";

        foreach (var g in groups)
        {
            // Each handler captures this iteration's ch and g, so events are always credited to
            // the channel and group that raised them.
            var ch = new WsPeerChannel(url, g, "viewer");
            ch.Welcome += id => Dispatcher.UIThread.Post(() => _selfIds[ch] = id);
            ch.PeerJoined += (id, role, name) => Dispatcher.UIThread.Post(() => OnPeerJoined(ch, g, id, role, name));
            ch.PeerLeft += id => Dispatcher.UIThread.Post(() => OnPeerLeft(ch, id));
            ch.FrameReceived += (id, frame) => Dispatcher.UIThread.Post(() => OnFrame(ch, id, frame));
            ch.Closed += () => Dispatcher.UIThread.Post(() => OnChannelClosed(ch));
            // The channel is listed before it connects, so that a newer search's CloseChannels
            // disposes it even while it is still connecting.
            _channels.Add(ch);
            bool connected = await ch.ConnectAsync();
            if (search != _search) return;   // 새 검색이 이 검색을 대신했다
            if (!connected)
            {
                // One group that fails to connect closes the channels of every group, including
                // those already connected.
                CloseChannels();
                Status = $"서버({(server.Length == 0 ? url : server)})에 연결할 수 없습니다.";
                return;
            }
        }
        Status = $"서버에 연결됨 — 그룹: {string.Join(", ", groups)}";
    }

    private void CloseChannels()
    {
        // The list is copied and cleared before anything is disposed. Closed events raised by the
        // disposal then find the channel missing and are ignored in OnChannelClosed.
        var old = _channels.ToList();
        _channels.Clear();
        _selfIds.Clear();
        _hosts.Clear();
        foreach (var ch in old) ch.Dispose();
        RefreshHosts();
    }

    private void OnPeerJoined(WsPeerChannel ch, string group, string id, string role, string name)
    {
        // Roles other than host are ignored, as are late events from channels that are already
        // closed.
        if (role != "host" || !_channels.Contains(ch)) return;
        _hosts.Add(new HostEntry(id, name, group, ch));
        RefreshHosts();
    }

    private void OnPeerLeft(WsPeerChannel ch, string id)
    {
        // The session ends first, so the status names the lost host before the entry is removed
        // from the list.
        if (_session is { } s && s.Channel == ch && s.Id == id) EndSession("호스트 연결이 끊어졌습니다.");
        if (_hosts.RemoveAll(h => h.Channel == ch && h.Id == id) > 0) RefreshHosts();
    }

    private void OnChannelClosed(WsPeerChannel ch)
    {
        if (!_channels.Remove(ch)) return;   // 새로고침으로 직접 닫은 채널
        if (_session?.Channel == ch) EndSession("서버 연결이 끊어졌습니다.");
        else Status = "서버 연결이 끊어졌습니다.";
        _hosts.RemoveAll(h => h.Channel == ch);
        RefreshHosts();
    }

    private void RefreshHosts()
    {
        Hosts.Clear();
        foreach (var h in _hosts)
            if (SelectedGroupFilter == AllGroups || h.Group == SelectedGroupFilter)
                Hosts.Add(h.Key);
        OnPropertyChanged(nameof(HasHosts));
        OnPropertyChanged(nameof(AvailableHosts));
    }

    public void SelectHost(string key)
    {
        // Picking a host is ignored while a connection is pending or open.
        if (IsConnectingHost || IsViewing) return;
        SelectedHost = key;
        Password = "";
        IsAwaitingPassword = true;
    }

    [RelayCommand]
    private void ConnectHost()
    {
        if (string.IsNullOrEmpty(Password)) { Status = "비밀번호를 입력하세요."; return; }
        var host = _hosts.FirstOrDefault(h => h.Key == SelectedHost);
        if (host == null) { Status = "호스트가 목록에 없습니다."; IsAwaitingPassword = false; return; }
        // _session must be set before Send, because Send goes through the session's channel. The
        // HELLO payload is the host id, the password and the codecs, separated by newlines, and
        // the codec field is "h264" only when a codec backend reports Available.
        _session = host;
        string codecs = HostIntegration.Codec?.Available == true ? "h264" : "";
        Send("HELLO", $"{host.Id}\n{Password}\n{codecs}");
        Password = "";
        IsAwaitingPassword = false;
        IsConnectingHost = true;
        Status = $"{host.Key}에 연결 중…";
    }

    [RelayCommand]
    private void CancelPassword()
    {
        IsAwaitingPassword = false;
        SelectedHost = null;
        Password = "";
    }

    [RelayCommand]
    private void CancelConnect()
    {
        // BYE must be sent before EndSession clears _session; after that, Send would do nothing.
        Send("BYE", "");
        EndSession("연결을 취소했습니다.");
    }

    [RelayCommand]
    private void Disconnect()
    {
        Send("BYE", "");
        EndSession("연결을 끊었습니다.");
    }

    [RelayCommand]
    private void ToggleQuality()
    {
        // EndSession puts the label back to auto without telling the host.
        _best = !_best;
        QualityLabel = _best ? "화질:최고" : "화질:자동";
        Send("QUALITY", _best ? "best" : "auto");
    }

    /// <summary>
    /// Invariant formatting keeps a '.' as the decimal point; for example, a press at (0.5, 0.25)
    /// with button 0 sends "0.5 0.25 0 1".
    /// </summary>
    public void SendPointerButton(double fx, double fy, int button, bool down) =>
        SendInput("MOUSE", string.Format(Inv, "{0} {1} {2} {3}", fx, fy, button, down ? 1 : 0));

    public void SendPointerMove(double fx, double fy) => SendInput("MOVE", string.Format(Inv, "{0} {1}", fx, fy));

    public void SendKey(string keys) => SendInput("KEY", keys);

    public void SendUnicode(string text) => SendInput("TEXT", text);

    public void SendWheel(int delta) => SendInput("WHEEL", delta.ToString(Inv));

    private void SendInput(string kind, string text)
    {
        // Input is dropped unless a session is open and viewing.
        if (IsViewing) Send(kind, text);
    }

    private void Send(string kind, string text)
    {
        // Without a session this sends nothing. Otherwise it wraps kind and the UTF-8 text in one
        // message on the session's channel.
        _session?.Channel.SendRaw(new ScreenImageDataMessage { sMessage = kind, bData = Encoding.UTF8.GetBytes(text) }.GetBytes());
    }

    private void OnFrame(WsPeerChannel ch, string from, byte[] frame)
    {
        // Only frames from the session host on its own channel get through; frames from every
        // other peer are ignored.
        if (_session is not { } s || s.Channel != ch || s.Id != from) return;
        var msg = ScreenImageDataMessage.FromBytes(frame);
        if (msg == null) return;
        byte[] data = msg.bData;
        switch (msg.sMessage)
        {
            case "OK" or "DENY":
                // A reply counts only while the connection is pending and only when its payload
                // equals this viewer's id from Welcome. A reply meant for another viewer, or one
                // that arrives before Welcome, is ignored.
                if (!IsConnectingHost || !_selfIds.TryGetValue(ch, out var self) || Encoding.UTF8.GetString(data) != self) return;
                IsConnectingHost = false;
                if (msg.sMessage == "OK")
                {
                    Status = "";
                    IsViewing = true;
                }
                else
                {
                    // On DENY, SelectedHost stays set, so the password prompt reopens for the same
                    // host.
                    _session = null;
                    Status = "비밀번호가 틀렸습니다.";
                    IsAwaitingPassword = true;
                }
                break;
            case "BYE":
                EndSession("호스트가 연결을 끊었습니다.");
                break;
            case "JPEG" when IsViewing:
                var full = _renderer.PresentJpeg(data);
                // 이후 DELTA 타일이 이 화면 위에 그려지도록 델타 캔버스도 같은 화면으로 채운다.
                if (full != null)
                    _renderer.PresentDelta(new ScreenDelta(full.PixelSize.Width, full.PixelSize.Height, new[]
                        { new DeltaTile { W = full.PixelSize.Width, H = full.PixelSize.Height, Jpeg = data } }));
                Show(full);
                break;
            case "DELTA" when IsViewing:
                if (ScreenDelta.FromBytes(data) is { } delta) Show(_renderer.PresentDelta(delta));
                break;
            case "H264" when IsViewing:
                // The decoder is created on the first H264 frame. Without a codec backend it stays
                // null, creation is tried again on each frame, and those frames are dropped.
                _decoder ??= HostIntegration.Codec?.CreateDecoder();
                if (_decoder?.Decode(data) is { } bgra) Show(_renderer.PresentBgra(_decoder.Width, _decoder.Height, bgra));
                break;
            // The first 8 bytes are two little-endian int32 values that go to Create. Only the
            // first packet's values matter, because the player is created once per session.
            case "AUDIO" when IsViewing && data.Length >= 8:
                _audio ??= HostIntegration.Audio?.Create(BinaryPrimitives.ReadInt32LittleEndian(data),
                    BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(4)));
                _audio?.Write(data[8..]);
                break;
            case "CURSOR" when IsViewing:
                // The payload is "x y" in invariant format; for example, "0.5 0.25" sets CursorX
                // to 0.5 and CursorY to 0.25. A malformed payload leaves the cursor where it was.
                var f = Encoding.UTF8.GetString(data).Split(' ');
                if (f.Length >= 2 && double.TryParse(f[0], NumberStyles.Float, Inv, out var cx)
                    && double.TryParse(f[1], NumberStyles.Float, Inv, out var cy))
                {
                    CursorX = cx;
                    CursorY = cy;
                    ShowRemoteCursor = true;
                }
                break;
        }
    }

    private void Show(Bitmap? bmp)
    {
        // A frame that failed to render keeps the previous image on screen.
        if (bmp == null) return;
        // 렌더러는 비트맵 두 장을 번갈아 쓰므로 매번 다른 객체가 와서 바인딩이 갱신된다.
        RemoteScreen = bmp;
    }

    private void EndSession(string? status)
    {
        _session = null;
        _decoder?.Dispose();
        _decoder = null;
        _audio?.Dispose();
        _audio = null;
        // Quality goes back to auto only on this side; nothing is sent to the host.
        _best = false;
        QualityLabel = "화질:자동";
        IsConnectingHost = false;
        IsAwaitingPassword = false;
        IsViewing = false;
        ShowRemoteCursor = false;
        RemoteScreen = null;
        if (status != null) Status = status;
    }
}
