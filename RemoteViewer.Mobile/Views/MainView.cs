using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using RemoteViewer.Mobile.ViewModels;

namespace RemoteViewer.Mobile.Views;

/// <summary>
/// 원격 화면 뷰어. 목록 화면(온라인 호스트) → 원격 스크린 + 매핑.
/// 터치 동작: 탭=좌클릭, 길게 누름=우클릭, 드래그=좌버튼 드래그, 두 손가락=핀치 줌.
/// </summary>
public class MainView : UserControl
{
    // 옅은 글씨
    private static readonly IBrush Muted = new SolidColorBrush(Color.FromRgb(0x8A, 0x8A, 0x8E));
    private static readonly IBrush Accent = new SolidColorBrush(Color.FromRgb(0x2D, 0x6C, 0xDF));
    // 이 거리만큼 움직이면 클릭(움직임 없는 누름)이 아닌 드래그로 본다.
    private const double DragThreshold = 12;
    // 이 시간 이상 누른 채(드래그 없이)면 길게 누름 = 우클릭.
    private static readonly TimeSpan LongPress = TimeSpan.FromMilliseconds(500);

    private readonly Image _screen;
    private readonly TextBox _kb;
    private Polygon _cursorMarker = null!; // 원격 커서 표시(흰 화살표, 끝이 좌상단)
    private Canvas _cursorCanvas = null!;
    private bool _gestureActive; // 단일 터치 제스처 진행 중
    private bool _dragging;      // 현재 누름이 드래그로 전환됨(좌버튼 누름 전송됨)
    private bool _longPressFired; // 길게 누름(우클릭) 처리됨 — 이후 이동/뗌 무시
    private double _downFx, _downFy;
    private Avalonia.Point _downPoint;
    private DispatcherTimer? _longPressTimer;
    private ScaleTransform? _zoom;  // 뷰포트 확대/축소(핀치)
    private TranslateTransform? _pan; // 확대 뷰 이동
    // 핀치(멀티터치 스케일) 상태.
    private bool _pinching;
    private double _pinchStartDist;
    private double _pinchStartScale;
    private double _panStartX, _panStartY;
    private Avalonia.Point _pinchStartMid;
    // 현재 잡힌 포인터: id → _screen 기준 좌표.
    private readonly Dictionary<int, Avalonia.Point> _pointers = new();
    // 현재 잡힌 포인터: id → 뷰 기준 좌표(핀치 계산용).
    private readonly Dictionary<int, Avalonia.Point> _phys = new();

    // 한글 조합 입력 상태 — 입력기는 조합 중인 글자를 단위로 거듭 보내므로,
    // 리모트에 보낸 텍스트를 추적해 달라진 부분만 지우고 다시 보낸다.
    // _shown = 리모트에 보낸 텍스트.
    // _composing = 마지막으로 받은 입력 단위(다음 단위가 이어지면 _shown의 끝에서 교체된다).
    private string _shown = "";
    private string _composing = "";

    public MainView()
    {
        // 호스트 목록: 선택하면 ViewModel에 전달하고 선택은 바로 해제
        var hostList = new ListBox { MaxHeight = 320 };
        hostList.Bind(ItemsControl.ItemsSourceProperty, Bind(nameof(MainViewModel.Hosts)));
        hostList.Bind(IsVisibleProperty, Bind(nameof(MainViewModel.HasHosts)));
        hostList.SelectionChanged += (_, _) =>
        {
            if (hostList.SelectedItem is string key)
            {
                Vm?.SelectHost(key);
                // Clearing is posted rather than done inline so the selection is not changed while
                // SelectionChanged is still being raised. This also lets the same host be picked
                // again.
                Dispatcher.UIThread.Post(() => hostList.SelectedIndex = -1);
            }
        };

        // 목록 화면
        var scanSpin = new ProgressBar
        {
            IsIndeterminate = true,
            Foreground = Accent,
            MinWidth = 180,
            Height = 4,
            CornerRadius = new CornerRadius(2),
            HorizontalAlignment = HorizontalAlignment.Center
        };
        var scanText = Text(12, FontWeight.Normal, Muted);
        scanText.Text = "온라인 호스트를 찾는 중…";
        scanText.HorizontalAlignment = HorizontalAlignment.Center;
        var scanBlock = new StackPanel { Spacing = 10, Margin = new Avalonia.Thickness(0, 28, 0, 0), HorizontalAlignment = HorizontalAlignment.Center };
        scanBlock.Children.Add(scanSpin);
        scanBlock.Children.Add(scanText);
        scanBlock.Bind(IsVisibleProperty, Bind(nameof(MainViewModel.HasHosts),
            converter: Avalonia.Data.Converters.BoolConverters.Not));

        // 비밀번호 인라인 프롬프트 — AwaitingPassword일 때만 노출.
        var passwordLabel = new TextBlock { FontWeight = FontWeight.SemiBold, TextWrapping = TextWrapping.Wrap };
        passwordLabel.Bind(TextBlock.TextProperty,
            Bind(nameof(MainViewModel.SelectedHost), stringFormat: "{0}에 연결"));
        var passwordBox = new TextBox { Watermark = "비밀번호", PasswordChar = '•' };
        passwordBox.Bind(TextBox.TextProperty,
            Bind(nameof(MainViewModel.Password), mode: BindingMode.TwoWay));
        var promptButtons = new Grid { ColumnDefinitions = new ColumnDefinitions("*,8,*") };
        var connectButton = PrimaryButton("연결", nameof(MainViewModel.ConnectHostCommand));
        Grid.SetColumn(connectButton, 0);
        var cancelButton = SecondaryButton("취소", nameof(MainViewModel.CancelPasswordCommand));
        Grid.SetColumn(cancelButton, 2);
        promptButtons.Children.Add(connectButton);
        promptButtons.Children.Add(cancelButton);
        var promptStack = new StackPanel { Spacing = 10 };
        promptStack.Children.Add(passwordLabel);
        promptStack.Children.Add(passwordBox);
        promptStack.Children.Add(promptButtons);
        var passwordPrompt = new Border
        {
            Background = new SolidColorBrush(Color.FromArgb(0x18, 0x80, 0x80, 0x80)),
            CornerRadius = new CornerRadius(8),
            Padding = new Avalonia.Thickness(14)
        };
        passwordPrompt.Child = promptStack;
        passwordPrompt.Bind(IsVisibleProperty, Bind(nameof(MainViewModel.IsAwaitingPassword)));

        // 서버 접속 대기(스피너 + 취소).
        var connectSpin = new ProgressBar { IsIndeterminate = true };
        var connectCancel = new Button { Content = "Cancel", HorizontalAlignment = HorizontalAlignment.Left, HorizontalContentAlignment = HorizontalAlignment.Center };
        connectCancel.Bind(Button.CommandProperty, Bind(nameof(MainViewModel.CancelConnectCommand)));
        var connectingPanel = new StackPanel { Spacing = 8 };
        connectingPanel.Children.Add(connectSpin);
        connectingPanel.Children.Add(connectCancel);
        connectingPanel.Bind(IsVisibleProperty, Bind(nameof(MainViewModel.IsConnectingHost)));

        // 고급 설정 — 서버 주소 + 그룹.
        var introducerBox = Field("서버 주소  (host:port)", nameof(MainViewModel.Introducer));
        var groupBox = Field("그룹", nameof(MainViewModel.Group));
        var refreshButton = new Button { Content = "호스트 새로고침", HorizontalAlignment = HorizontalAlignment.Left, HorizontalContentAlignment = HorizontalAlignment.Center };
        refreshButton.Bind(Button.CommandProperty, Bind(nameof(MainViewModel.RegisterCommand)));
        var settingsStack = new StackPanel { Spacing = 10 };
        settingsStack.Children.Add(introducerBox);
        settingsStack.Children.Add(groupBox);
        settingsStack.Children.Add(refreshButton);
        var advanced = new Expander { Header = "고급 설정", Content = settingsStack };

        // ── 그룹 필터 ──
        var groupCombo = new ComboBox { HorizontalAlignment = HorizontalAlignment.Left };
        groupCombo.Bind(ItemsControl.ItemsSourceProperty, Bind(nameof(MainViewModel.Groups)));
        groupCombo.Bind(Avalonia.Controls.Primitives.SelectingItemsControl.SelectedItemProperty,
            Bind(nameof(MainViewModel.SelectedGroupFilter), mode: BindingMode.TwoWay));
        groupCombo.Bind(IsVisibleProperty, Bind(nameof(MainViewModel.HasGroups)));

        // 목록 화면(연결 전, 화면 보기 전).
        var listPanel = new StackPanel
        {
            Margin = new Avalonia.Thickness(20),
            Spacing = 12,
            MaxWidth = 480,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Top
        };
        foreach (var c in new Control[]
        {
            Text(22, FontWeight.Bold, HorizontalAlignment: HorizontalAlignment.Center, Margin: new Avalonia.Thickness(0, 8, 0, 2), Bind: (_, t) => t.Bind(TextBlock.TextProperty, Bind(nameof(MainViewModel.Title)))),
            Text(13, FontWeight.Normal, Muted, HorizontalAlignment.Center, Margin: new Avalonia.Thickness(0, 0, 0, 6), Text: "원격 데스크톱 뷰어"),
            Text(13, FontWeight.Normal, Muted, HorizontalAlignment.Center, TextAlignment: TextAlignment.Center, Bind: (_, t) => t.Bind(TextBlock.TextProperty, Bind(nameof(MainViewModel.Status)))),
            groupCombo,
            Text(12, FontWeight.SemiBold, Muted, Bind: (_, t) => t.Bind(TextBlock.TextProperty, Bind(nameof(MainViewModel.AvailableHosts)))),
            hostList,
            scanBlock,
            passwordPrompt,
            connectingPanel,
            advanced
        })
        {
            listPanel.Children.Add(c);
        }
        var listScroll = new ScrollViewer { Content = listPanel };
        listScroll.Bind(IsVisibleProperty, Bind(nameof(MainViewModel.IsViewing),
            converter: Avalonia.Data.Converters.BoolConverters.Not));

        _screen = new Image { Stretch = Stretch.Uniform };
        _screen.Bind(Image.SourceProperty, Bind(nameof(MainViewModel.RemoteScreen)));
        // 포인터(터치 포함) 드래그/클릭 — 비트맵 이미지 픽셀 좌표로 환산해 리모트 입력 주입.
        _screen.PointerPressed += OnPointerPressed;
        _screen.PointerMoved += OnPointerMoved;
        _screen.PointerReleased += OnPointerReleased;
        // The canvas shares the screen's layout slot, so a viewport change also changes the marker
        // position.
        _screen.EffectiveViewportChanged += (_, _) => UpdateCursorMarker();

        // 원격 커서 표시(흰 화살표). _screen과 같은 영역의 캔버스에 정규화 좌표로 배치해
        // 확대/이동 변환을 화면과 함께 받는다.
        _cursorMarker = new Polygon
        {
            Points = new Avalonia.Points { new(0, 0), new(0, 7), new(1.7, 5.4), new(2.9, 8), new(3.8, 7.5), new(2.6, 4.9), new(4.8, 4.8) },
            Fill = Brushes.White,
            Stroke = Brushes.Black,
            StrokeThickness = 0.6,
            IsHitTestVisible = false,
            IsVisible = false
        };
        _cursorCanvas = new Canvas { IsHitTestVisible = false };
        _cursorCanvas.Children.Add(_cursorMarker);
        _zoom = new ScaleTransform(1, 1);
        _pan = new TranslateTransform(0, 0);
        var zoomGroup = new TransformGroup();
        zoomGroup.Children.Add(_zoom);
        zoomGroup.Children.Add(_pan);
        var screenHost = new Grid
        {
            RenderTransformOrigin = RelativePoint.Center,
            RenderTransform = zoomGroup
        };
        screenHost.Children.Add(_screen);
        screenHost.Children.Add(_cursorCanvas);

        // 소프트 키보드 입력을 받는 보이지 않는 입력창.
        _kb = new TextBox
        {
            Width = 1,
            Height = 1,
            Opacity = 0,
            AcceptsReturn = false,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Top
        };
        // Tunnel routing lets these handlers run before the TextBox's own handlers.
        _kb.AddHandler(TextInputEvent, OnKbTextInput, RoutingStrategies.Tunnel);
        _kb.AddHandler(KeyDownEvent, OnKbKeyDown, RoutingStrategies.Tunnel);

        var toolRow = new WrapPanel { Orientation = Avalonia.Layout.Orientation.Horizontal };
        var disconnectButton = ToolButton("연결 끊기", null, nameof(MainViewModel.DisconnectCommand));
        disconnectButton.Background = new SolidColorBrush(Color.FromArgb(0xE6, 0xC0, 0x2A, 0x2A));
        disconnectButton.BorderBrush = Brushes.Transparent;
        toolRow.Children.Add(disconnectButton);
        toolRow.Children.Add(ToolButton("키보드", (_, _) =>
        {
            // 포커스를 잡기 전에 필드를 비워 이전 글자열이 조각으로 재전송되지 않게.
            ResetKbField();
            _kb.Focus();
        }));
        toolRow.Children.Add(ToolButton("스크롤 ↑", (_, _) => Vm?.SendWheel(120)));
        toolRow.Children.Add(ToolButton("스크롤 ↓", (_, _) => Vm?.SendWheel(-120)));
        var qualityButton = ToolButton("화질:자동", null, nameof(MainViewModel.ToggleQualityCommand));
        qualityButton.Bind(ContentControl.ContentProperty, Bind(nameof(MainViewModel.QualityLabel)));
        toolRow.Children.Add(qualityButton);
        var toolOverlay = new Border
        {
            Background = new SolidColorBrush(Color.FromArgb(0xCC, 0x1E, 0x1E, 0x1E)),
            Padding = new Avalonia.Thickness(4, 2),
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Top,
            Child = toolRow
        };

        var viewPanel = new Grid { Background = Brushes.Black };
        viewPanel.Children.Add(screenHost);
        viewPanel.Children.Add(_kb);
        viewPanel.Children.Add(toolOverlay);
        viewPanel.Bind(IsVisibleProperty, Bind(nameof(MainViewModel.IsViewing)));

        var root = new Grid();
        root.Children.Add(listScroll);
        root.Children.Add(viewPanel);
        Content = root;

        DataContextChanged += (_, _) =>
        {
            // 원격 커서 좌표·비트맵 변경 시 표시 갱신.
            if (Vm is { } vm)
            {
                // A handler is added on every DataContext change and never removed. A previous
                // view model keeps its handler.
                vm.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName is nameof(MainViewModel.CursorX) or nameof(MainViewModel.CursorY)
                        or nameof(MainViewModel.ShowRemoteCursor) or nameof(MainViewModel.RemoteScreen))
                    {
                        // Posted to the UI thread because the view model may raise PropertyChanged
                        // from another thread.
                        Dispatcher.UIThread.Post(UpdateCursorMarker);
                    }   
                };
            }
        };
    }

    private MainViewModel? Vm => DataContext as MainViewModel;

    // 원격 커서 표시 위치 갱신 — 원격 화면 기준 정규화 좌표를 캔버스 크기 기준으로 환산한다.
    private void UpdateCursorMarker()
    {
        if (_cursorMarker == null || _cursorCanvas == null) return;
        if (Vm is not { ShowRemoteCursor: true, RemoteScreen: { } bmp })
        {
            _cursorMarker.IsVisible = false;
            return;
        }
        var cw = _cursorCanvas.Bounds.Width;
        var ch = _cursorCanvas.Bounds.Height;
        var imgW = bmp.PixelSize.Width;
        var imgH = bmp.PixelSize.Height;
        if (cw <= 0 || ch <= 0 || imgW <= 0 || imgH <= 0)
        {
            _cursorMarker.IsVisible = false;
            return;
        }
        // Uniform fit: the smaller ratio decides the scale. Example: a 400x300 box with a
        // 1920x1080 image gives s≈0.208, shown 400x225, offY 37.5.
        var s = Math.Min(cw / imgW, ch / imgH);
        var shownW = imgW * s;
        var shownH = imgH * s;
        var offX = (cw - shownW) / 2;
        var offY = (ch - shownH) / 2;
        // The cursor coordinates are normalized 0–1, so they are scaled by the displayed image
        // size and shifted by the letterbox offset. This is the same math TryMap uses in reverse.
        Canvas.SetLeft(_cursorMarker, offX + Vm.CursorX * shownW);
        Canvas.SetTop(_cursorMarker, offY + Vm.CursorY * shownH);
        _cursorMarker.IsVisible = true;
    }

    // 누름: 한 손가락이면 탭/길게 누름/드래그 후보, 두 손가락 이상이면 핀치
    private void OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        var p = e.GetPosition(_screen);
        _pointers[e.Pointer.Id] = p;
        _phys[e.Pointer.Id] = e.GetPosition(this);
        // 포인터 캡처 — 누른 채 화면 밖으로 끌어도 움직임·뗌 이벤트를
        // 계속 받아 원격 드래그가 도중에 끊기지 않도록.
        e.Pointer.Capture(_screen);
        if (_pointers.Count >= 2)
        {
            // 두 손가락 이상 = 핀치 줌.
            EnterPinch();
            return;
        }
        // If no remote bitmap can be mapped, the press starts no gesture. The pointer stays
        // recorded so a second finger can still start a pinch.
        if (!TryMap(p, out var fx, out var fy)) return;
        _gestureActive = true;
        _dragging = false; // 움직이면 드래그로 전환
        _longPressFired = false;
        _downFx = fx; _downFy = fy;
        _downPoint = p;
        // Each press creates a new timer, so the previous one is stopped to prevent a stale tick
        // from firing a right click.
        _longPressTimer?.Stop();
        _longPressTimer = new DispatcherTimer { Interval = LongPress };
        _longPressTimer.Tick += (_, _) =>
        {
            _longPressTimer?.Stop();
            // The tick can arrive after a drag started, after a pinch began, or after release.
            // These checks drop it in those cases.
            if (!_gestureActive || _dragging || _pinching) return;
            _longPressFired = true;
            // 길게 누름 = 우클릭(컨텍스트 메뉴) — 누름·뗌 한 쌍만(버튼을 붙잡아두지 않음).
            Vm?.SendPointerButton(_downFx, _downFy, 3, true);
            Vm?.SendPointerButton(_downFx, _downFy, 3, false);
        };
        _longPressTimer.Start();
    }

    private void OnPointerMoved(object? sender, PointerEventArgs e)
    {
        if (_pointers.ContainsKey(e.Pointer.Id)) _pointers[e.Pointer.Id] = e.GetPosition(_screen);
        if (_phys.ContainsKey(e.Pointer.Id)) _phys[e.Pointer.Id] = e.GetPosition(this);
        if (_pinching)
        {
            HandlePinch();
            return;
        }
        if (!_gestureActive || _longPressFired) return;
        var p = e.GetPosition(_screen);
        if (!_dragging)
        {
            // 거의 움직이지 않았으면(흔들림) 클릭 후보 유지, 임계값을 넘으면 좌버튼 드래그 시작.
            if (Dist(p, _downPoint) < DragThreshold) return;
            _dragging = true;
            _longPressTimer?.Stop();
            // The button-down is sent at the original press point, not the current one, so the
            // remote drag starts where the finger touched.
            Vm?.SendPointerButton(_downFx, _downFy, 1, true);
        }
        if (TryMap(p, out var fx, out var fy))
            Vm?.SendPointerMove(fx, fy);
    }

    private void OnPointerReleased(object? sender, PointerReleasedEventArgs e)
    {
        _pointers.Remove(e.Pointer.Id);
        _phys.Remove(e.Pointer.Id);
        e.Pointer.Capture(null);
        if (_pinching)
        {
            // The pinch ends only when fewer than two fingers remain. The remaining finger is not
            // turned into a click, because _gestureActive was cleared in EnterPinch.
            if (_pointers.Count < 2) _pinching = false;
            return;
        }
        if (!_gestureActive) return;
        _gestureActive = false;
        _longPressTimer?.Stop();
        // After a long press the right click is already complete, so releasing sends nothing more.
        if (_longPressFired) return; // 우클릭은 이미 완료
        if (_dragging)
        {
            // 드래그 끝 = 뗀 위치에서 좌버튼 뗌
            if (TryMap(e.GetPosition(_screen), out var ex, out var ey))
                Vm?.SendPointerButton(ex, ey, 1, false);
        }
        else
        {
            // 이동 없이 끝남 = 탭 = 좌클릭(누름·뗌).
            Vm?.SendPointerButton(_downFx, _downFy, 1, true);
            Vm?.SendPointerButton(_downFx, _downFy, 1, false);
        }
    }

    // 핀치(멀티터치 스케일) 시작/갱신/종료 — 뷰포트 변환만 조정, 원격에는 입력 주입 없음.
    // 핀치 중 손가락을 떼면 핀치만 끝내고, 남은 손가락은 한 손가락 제스처로 다루지 않는다.
    private void EnterPinch()
    {
        _longPressTimer?.Stop();
        // Releasing here stops a left button held from a drag from staying down on the remote
        // after the second finger lands.
        if (_gestureActive && _dragging)
        {
            // 이미 좌버튼 드래그 중이었다면 버튼이 눌린 채 남지 않도록 뗌을 보낸다.
            Vm?.SendPointerButton(_downFx, _downFy, 1, false);
        }
        _gestureActive = false;
        _dragging = false;
        _pinching = true;
        // If two view coordinates are not available, the pinch flag stays set but the start values
        // are not updated. HandlePinch then runs with the previous start values.
        if (!TwoPhys(out var p1, out var p2) || _zoom == null || _pan == null) return;
        _pinchStartDist = Dist(p1, p2);
        _pinchStartMid = Mid(p1, p2);
        _pinchStartScale = _zoom.ScaleX;
        _panStartX = _pan.X;
        _panStartY = _pan.Y;
    }

    private void HandlePinch()
    {
        // A start distance under 1 DIP would make the ratio blow up, so the pinch is ignored until
        // the fingers are apart.
        if (_zoom == null || _pan == null || _pinchStartDist < 1) return;
        if (!TwoPhys(out var p1, out var p2)) return;
        // 배율은 1~4배, 이동은 확대로 넘친 만큼까지만.
        var scale = Math.Clamp(_pinchStartScale * (Dist(p1, p2) / _pinchStartDist), 1.0, 4.0);
        _zoom.ScaleX = scale;
        _zoom.ScaleY = scale;
        var mid = Mid(p1, p2);
        // With a centered transform origin, content grows by (scale-1)/2 of its size on each side.
        // For a 400-wide screen at 2x, pan is limited to ±200.
        var maxX = Math.Max(0, _screen.Bounds.Width * (scale - 1) / 2);
        var maxY = Math.Max(0, _screen.Bounds.Height * (scale - 1) / 2);
        // At scale 1 the content fills the view, so any pan is forced to zero. The 1.0001
        // tolerance absorbs float error from the clamp ratio.
        _pan.X = scale <= 1.0001 ? 0 : Math.Clamp(_panStartX + (mid.X - _pinchStartMid.X), -maxX, maxX);
        _pan.Y = scale <= 1.0001 ? 0 : Math.Clamp(_panStartY + (mid.Y - _pinchStartMid.Y), -maxY, maxY);
    }

    // 뷰 기준 좌표(_phys)에서 포인터 2개를 꺼낸다.
    private bool TwoPhys(out Avalonia.Point a, out Avalonia.Point b)
    {
        a = default; b = default;
        if (_phys.Count < 2) return false;
        var i = 0;
        foreach (var v in _phys.Values)
        {
            // Which two pointers are used follows dictionary enumeration order. With three or more
            // fingers, the extra ones are ignored.
            if (i == 0) a = v;
            else if (i == 1) { b = v; return true; }
            i++;
        }
        return false;
    }

    private static Avalonia.Point Mid(Avalonia.Point a, Avalonia.Point b)
        => new((a.X + b.X) / 2, (a.Y + b.Y) / 2);

    private void OnKbTextInput(object? sender, TextInputEventArgs e)
    {
        var text = e.Text ?? "";
        // The tunnel handler marks the event handled so the hidden TextBox never inserts the text
        // itself.
        e.Handled = true;
        // The hidden field is cleared on every input so its contents never accumulate. _shown
        // holds the real state.
        _kb.Text = "";
        // 입력기는 조합 중인 글자를 단위로 보낸다 — 이전 단위와 이어지면 교체, 아니면 추가.
        if (text.Length > 0)
            OnUnit(text);
    }

    /// <summary>
    /// 입력 단위 처리: <paramref name="cur"/>가 직전 단위(_composing)의 연속이면 리모트에 보낸
    /// 텍스트 끝의 그 단위를 교체하고, 아니면 새로 덧붙인다.
    /// </summary>
    private void OnUnit(string cur)
    {
        string want;
        // Example: units "ㄱ", then "가", then "각" decompose to prefixes of each other, so each
        // replaces the previous one at the end of _shown. A unit "나" after "각" is not a
        // continuation and is appended instead.
        if (IsContinuation(_composing, cur))
        {
            // shown은 _composing 단위로 끝나므로, 그 부분만 떼고 교체한다.
            var before = _shown.Substring(0, _shown.Length - _composing.Length);
            want = before + cur;
        }
        else
        {
            want = _shown + cur;
        }
        Apply(want);
        _composing = cur;
    }

    /// <summary>
    /// <paramref name="cur"/>가 <paramref name="prev"/>의 연속(같은 글자의 조합 진행)인가?
    /// 문자열이 prev보다 길고 prev로 시작하거나, 한글 자모로 분해했을 때 그렇다면 연속으로 본다.
    /// 같거나 짧은 단위(같은 글자를 다시 친 것, 앞 음절의 첫 자모로 시작하는 새 음절)는 새 입력이고,
    /// 조합 중 되돌림은 Back 키로 온다(OnKbKeyDown).
    /// </summary>
    private static bool IsContinuation(string prev, string cur)
    {
        // 빈 단위는 연속 판단 대상 아님.
        if (prev.Length == 0 || cur.Length == 0) return false;
        if (cur.Length > prev.Length && cur.StartsWith(prev, StringComparison.Ordinal))
            return true;
        // 두 단위를 자모로 펼쳐 비교한다.
        var prevJamo = Hangul.Decompose(prev);
        var curJamo = Hangul.Decompose(cur);
        // Jamo comparison catches cases a plain prefix test misses, because a composed syllable
        // such as "가" does not start with "ㄱ" as a string.
        return curJamo.Length > prevJamo.Length && curJamo.StartsWith(prevJamo, StringComparison.Ordinal);
    }

    // shown → want 전환: 공통 앞부분은 남기고, 다른 뒷부분은 백스페이스로 지운 뒤 나머지를 보낸다.
    private void Apply(string want)
    {
        // Only the differing tail is retyped. Example: _shown "abc", want "abd" gives common 2, so
        // one backspace is sent and then "d".
        var common = 0;
        while (common < _shown.Length && common < want.Length && _shown[common] == want[common]) common++;
        var dropLen = _shown.Length - common;
        for (var i = 0; i < dropLen; i++)
            Vm?.SendKey("{BACKSPACE}");
        if (common < want.Length)
            SendText(want[common..]);
        _shown = want;
    }

    // 입력 추적 상태와 입력창을 비운다(리모트에는 아무것도 보내지 않음).
    private void ResetKbField()
    {
        _shown = "";
        _composing = "";
        _kb.Text = "";
    }

    /// <summary>
    /// 글자열을 리모트로 전송: ASCII(0~127)는 SendKeys 형식으로 한 글자씩 이스케이프해 보내고,
    /// 비ASCII가 연속된 구간은 유니코드 입력으로 한 번에 보낸다.
    /// </summary>
    private void SendText(string text)
    {
        var run = new System.Text.StringBuilder();
        // null = run 비어있음, true = ASCII 구간, false = 비ASCII 구간.
        bool? runAscii = null;
        void Flush()
        {
            if (run.Length == 0) return;
            if (runAscii == true)
            {
                var asciiRun = run.ToString();
                for (var i = 0; i < asciiRun.Length; i++)
                    Vm?.SendKey(EscapeSendKeys(asciiRun[i].ToString()));
            }
            else
                Vm?.SendUnicode(run.ToString());
            run.Clear();
        }
        foreach (var ch in text)
        {
            var isAscii = ch <= 127;
            // A switch between ASCII and non-ASCII flushes the current run, so the order of
            // characters is kept across both send paths.
            if (runAscii != null && runAscii != isAscii) Flush();
            runAscii = isAscii;
            run.Append(ch);
        }
        Flush();
    }

    private void OnKbKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key == Key.Back)
        {
            e.Handled = true;
            // While composing, the local unit and the remote text shrink together, so the next
            // composed unit still replaces the correct suffix.
            if (_composing.Length > 0)
            {
                // 조합 중이면 보낸 텍스트와 현재 단위를 한 글자씩 줄인다.
                if (_shown.Length > 0)
                    Apply(_shown[..^1]);
                _composing = _composing[..^1];
            }
            else if (_shown.Length > 0)
            {
                Vm?.SendKey("{BACKSPACE}");
                _shown = _shown[..^1];
            }
            else
            {
                // With nothing tracked, the backspace is still forwarded so text that already
                // exists on the remote can be erased.
                Vm?.SendKey("{BACKSPACE}");
            }
            return;
        }
        string? special = e.Key switch
        {
            Key.Enter => "{ENTER}",
            Key.Tab => "{TAB}",
            Key.Escape => "{ESC}",
            Key.Delete => "{DELETE}",
            Key.Left => "{LEFT}",
            Key.Right => "{RIGHT}",
            Key.Up => "{UP}",
            Key.Down => "{DOWN}",
            Key.Home => "{HOME}",
            Key.End => "{END}",
            Key.PageUp => "{PGUP}",
            Key.PageDown => "{PGDN}",
            _ => null
        };
        if (special is not null)
        {
            Vm?.SendKey(special);
            // Special keys move the remote caret or commit input, so the tracked text no longer
            // matches what precedes the caret, and tracking starts over.
            ResetKbField();
            e.Handled = true;
        }
    }

    // 글자열의 SendKeys 특수문자를 이스케이프
    private static string EscapeSendKeys(string text)
    {
        var sb = new System.Text.StringBuilder(text.Length);
        foreach (var ch in text)
        {
            // These characters have meaning in SendKeys syntax and are sent literally when wrapped
            // in braces, e.g. "+" becomes "{+}".
            if ("+^%~(){}[]".IndexOf(ch) >= 0)
                sb.Append('{').Append(ch).Append('}');
            else
                sb.Append(ch);
        }
        return sb.ToString();
    }

    // Image 스크린 좌표(_screen 기준 DIP) → 리모트 이미지 픽셀 좌표(정규화 0~1).
    // 확대·이동 변환(_zoom/_pan)은 부모에 걸리므로 _screen 기준 좌표는 변환과 무관하다.
    private bool TryMap(Avalonia.Point p, out double fx, out double fy)
    {
        fx = fy = 0;
        if (Vm?.RemoteScreen is not { } bmp) return false;
        var cw = _screen.Bounds.Width;
        var ch = _screen.Bounds.Height;
        var imgW = bmp.PixelSize.Width;
        var imgH = bmp.PixelSize.Height;
        if (cw <= 0 || ch <= 0 || imgW <= 0 || imgH <= 0) return false;
        // Uniform: 이미지가 박스 안에 비율 유지로 들어가고 남는 공간은 레터박스(중앙 배치).
        var s = Math.Min(cw / imgW, ch / imgH);
        var shownW = imgW * s;
        var shownH = imgH * s;
        var offX = (cw - shownW) / 2;
        var offY = (ch - shownH) / 2;
        // Points in the letterbox bars are clamped to the nearest image edge instead of being
        // rejected.
        fx = Math.Clamp((p.X - offX) / shownW, 0.0, 1.0);
        fy = Math.Clamp((p.Y - offY) / shownH, 0.0, 1.0);
        return true;
    }

    private static double Dist(Avalonia.Point a, Avalonia.Point b)
    {
        var dx = a.X - b.X;
        var dy = a.Y - b.Y;
        return Math.Sqrt(dx * dx + dy * dy);
    }

    // ---- XAML 대신 코드로 만드는 간단한 UI 빌더 ----
    private static Avalonia.Data.Binding Bind(string path, BindingMode mode = BindingMode.OneWay,
        Avalonia.Data.Converters.IValueConverter? converter = null, string? stringFormat = null) =>
        new(path, mode) { Converter = converter, StringFormat = stringFormat };

    private static TextBlock Text(double size, FontWeight weight, IBrush? brush = null,
        HorizontalAlignment? HorizontalAlignment = null, Avalonia.Thickness? Margin = null,
        TextAlignment? TextAlignment = null, string? Text = null, Action<Control, TextBlock>? Bind = null)
    {
        var t = new TextBlock { FontSize = size, FontWeight = weight, TextWrapping = TextWrapping.Wrap };
        if (brush != null) t.Foreground = brush;
        if (HorizontalAlignment != null) t.HorizontalAlignment = HorizontalAlignment.Value;
        if (Margin != null) t.Margin = Margin.Value;
        if (TextAlignment != null) t.TextAlignment = TextAlignment.Value;
        if (Text != null) t.Text = Text;
        Bind?.Invoke(t, t);
        return t;
    }

    private static Button PrimaryButton(string label, string commandPath)
    {
        var button = new Button
        {
            Content = label,
            HorizontalAlignment = HorizontalAlignment.Left,
            HorizontalContentAlignment = HorizontalAlignment.Center,
            Background = Accent,
            Foreground = Brushes.White,
            BorderThickness = new Avalonia.Thickness(0),
            CornerRadius = new CornerRadius(10),
            Padding = new Avalonia.Thickness(14, 11),
            FontWeight = FontWeight.SemiBold
        };
        button.Bind(Button.CommandProperty, Bind(commandPath));
        return button;
    }

    private static Button SecondaryButton(string label, string commandPath)
    {
        var button = new Button
        {
            Content = label,
            HorizontalAlignment = HorizontalAlignment.Left,
            HorizontalContentAlignment = HorizontalAlignment.Center,
            Background = Brushes.Transparent,
            BorderBrush = Muted,
            BorderThickness = new Avalonia.Thickness(1),
            CornerRadius = new CornerRadius(10),
            Padding = new Avalonia.Thickness(14, 11)
        };
        button.Bind(Button.CommandProperty, Bind(commandPath));
        return button;
    }

    private static TextBox Field(string watermark, string path)
    {
        var f = new TextBox { Watermark = watermark };
        f.Bind(TextBox.TextProperty, Bind(path, BindingMode.TwoWay));
        return f;
    }

    // 화면 보기 중 오버레이 — onClick 없이 command만 바인딩 가능
    private Button ToolButton(string label, EventHandler<RoutedEventArgs>? onClick, string? commandPath = null)
    {
        var button = new Button
        {
            Content = label,
            FontSize = 12,
            Padding = new Avalonia.Thickness(9, 4),
            Margin = new Avalonia.Thickness(2),
            MinHeight = 0,
            Foreground = Brushes.White,
            Background = new SolidColorBrush(Color.FromArgb(0x3A, 0xFF, 0xFF, 0xFF)),
            BorderBrush = new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF)),
            BorderThickness = new Avalonia.Thickness(1),
            CornerRadius = new CornerRadius(6),
            VerticalAlignment = VerticalAlignment.Center
        };
        if (onClick != null) button.Click += onClick;
        if (commandPath != null) button.Bind(Button.CommandProperty, Bind(commandPath));
        return button;
    }
}
