/*
 * Maps UI string keys to text in one of four languages held in a static table, tracks which
 * language is active, and remembers that choice in a small text file between runs. When the type
 * is first used, the active code comes from the saved file, or else from the OS UI culture, or
 * else it is English. The translation table is built after that step and is not needed for it.
 * Every lookup goes through T, which tries the active language's text, then English, then the key
 * itself, and can also fill in composite-format placeholders. Assigning Current normalizes the
 * code, writes it to disk and then raises Changed, which is how open forms learn that they must
 * relabel.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace RemoteViewer.Client.Services
{
    /// <summary>
    /// Small localization catalogue for the UI. Keys that have no entry are
    /// returned verbatim. Switching the language raises <see cref="Changed"/>
    /// so that forms can re-label themselves. The choice is persisted in
    /// language.txt under the roaming application folder.
    /// </summary>
    public static class Loc
    {
        /// <summary>
        /// Supported codes and the only list used for validation. Normalize and both branches of
        /// LoadInitial test membership with Array.IndexOf, which compares strings exactly, so "KO"
        /// or "ko-KR" never match. This field must stay declared above _cur, because static
        /// initializers run in text order and LoadInitial reads this array while _cur is being set.
        /// If it were moved below, the array would still be null when read. Array.IndexOf would
        /// throw, both catch blocks would swallow it, and every start would silently come up in
        /// English.
        /// </summary>
        public static readonly string[] Languages = { "en", "ko", "ja", "zh" };
        /// <summary>
        /// Native-script display names keyed by the same four codes, for showing the language
        /// choice to the user. Nothing inside Loc reads this dictionary. A code added to Languages
        /// therefore also needs an entry here, or a lookup of its display name by that code finds
        /// nothing.
        /// </summary>
        public static readonly Dictionary<string, string> LanguageNames = new Dictionary<string, string>
        {
            { "en", "English" }, { "ko", "한국어" }, { "ja", "日本語" }, { "zh", "中文" }
        };

        /// <summary>
        /// Active language code. It is set once by LoadInitial when the type initializes, and from
        /// then on only the Current setter changes it. Every value it holds has passed a membership
        /// test against Languages, so T can use it directly as a row key.
        /// </summary>
        private static string _cur = LoadInitial();
        /// <summary>
        /// Raised with no arguments, only after Current has actually changed and the new code has
        /// gone to Persist. Subscribers read Current again to learn the new language. Handlers run
        /// synchronously inside the setter, on whatever thread made the assignment, so any UI work
        /// they do happens on that thread.
        /// </summary>
        public static event System.Action Changed;
        /// <summary>
        /// Public view of the active code. Reads return the field directly. Writes go through
        /// normalization, change detection, persistence and notification, in that order.
        /// </summary>
        public static string Current
        {
            get { return _cur; }
            // The order of steps matters. Normalizing before the comparison turns an unsupported
            // value into "en" before it is checked for a change. Storing before notifying means
            // every Changed handler already sees the new value when it runs.
            set
            {
                // Unsupported or null input becomes "en" instead of throwing. Current = "fr"
                // therefore switches the UI to English, or does nothing if English is already
                // active, and Current = null behaves the same way.
                string v = Normalize(value);
                // Returns early when the language would not change, so there is no disk write and
                // no Changed event, and re-selecting the active language does not make every form
                // relabel. As a result, a language taken from the OS culture at startup is not
                // saved when the user picks that same language again. The file is written only by
                // a real change.
                if (v == _cur) return;
                // The field is updated before Persist, so the in-memory choice holds even if the
                // write fails. Persist swallows its own errors, so a read-only or missing profile
                // folder only loses the choice at the next start; the switch itself still happens
                // now.
                _cur = v; Persist(v);
                // Invoked last, so any handler that calls T already gets text in the new language.
                // With no subscribers the event is null and the call is skipped.
                if (Changed != null) Changed();
            }
        }

        /// <summary>Translates a key. Falls back to English, then to the key itself.</summary>
        public static string T(string key, params object[] args)
        {
            // Resolves the template through the single-argument overload, so the fallback order is
            // the same as for plain lookups. An unknown key comes back unchanged and is then used
            // as the format string itself.
            string s = T(key);
            // Formatting happens only when at least one argument is passed; an explicit null array
            // returns the template as is, braces included. string.Format throws if a placeholder
            // index has no argument or a brace is unbalanced, and the catch then returns the
            // unformatted template instead of propagating. Example: T("StReconnAttempt", 3) has
            // nothing for {1}, so the raw template comes back. T("StReconnAttempt", 3, "PC1") in
            // English gives "Auto-reconnect attempt 3 to PC1…". Numbers are formatted with the
            // current culture.
            try { return args != null && args.Length > 0 ? string.Format(s, args) : s; }
            catch { return s; }
        }

        /// <summary>
        /// Overload resolution picks this method for calls that pass only a key, so T("Exit") never
        /// reaches the formatting path. The key must not be null, because Dictionary lookups throw
        /// ArgumentNullException on a null key and nothing here catches it. Keys are compared with
        /// the default case-sensitive string comparer, so "btnok" does not find the "BtnOK" row and
        /// comes back verbatim.
        /// </summary>
        public static string T(string key)
        {
            Dictionary<string, string> row;
            // An unknown key skips both language checks and falls through to return the key
            // itself. A missing entry therefore shows on screen as its identifier rather than as
            // blank text.
            if (Table.TryGetValue(key, out row))
            {
                string v;
                // The active language wins only when its entry exists and is non-empty. An empty
                // string counts as untranslated, so a row can leave one language blank and inherit
                // the English text. Example: with _cur set to "ja", T("WizGenPw") returns "生成",
                // while a row with no "ja" entry falls through to English.
                if (row.TryGetValue(_cur, out v) && !string.IsNullOrEmpty(v)) return v;
                string en;
                // English is returned as stored, without the emptiness check applied to the active
                // language. An empty English value therefore shows as empty text rather than as
                // the key.
                if (row.TryGetValue("en", out en)) return en;
            }
            // Reached for keys that are not in Table and for rows that have neither a usable entry
            // in the active language nor an English entry. For a non-null key the result is
            // therefore either a stored translation or the key itself.
            return key;
        }

        /// <summary>
        /// Keeps the input only when it is exactly one of the codes in Languages. Everything else
        /// becomes "en", including null, an empty string, "EN", " ko" with a space, or a full
        /// culture name such as "ko-KR". Unlike LoadInitial, it does no trimming or lowercasing, so
        /// callers must pass the bare lowercase code.
        /// </summary>
        private static string Normalize(string c)
        {
            // Example: Normalize("zh") returns "zh", Normalize("ZH") returns "en", and
            // Normalize(null) returns "en" because the null test fails first.
            return (c != null && System.Array.IndexOf(Languages, c) >= 0) ? c : "en";
        }
        /// <summary>
        /// The path is rebuilt on every call, not cached, so it follows whatever
        /// AppPaths.RoamingDir returns at that moment. This method also runs during type
        /// initialization through LoadInitial, where any exception it throws is absorbed by
        /// LoadInitial's catch.
        /// </summary>
        private static string PersistPath() { return Path.Combine(AppPaths.RoamingDir(), "language.txt"); }
        /// <summary>
        /// Startup choice in three tiers: the saved file, then the OS UI culture, then English. It
        /// runs as _cur's initializer, before Table is assigned, so it must not call T or read
        /// Table, which is still null at that point. Only Languages, declared above, is safe to use
        /// here.
        /// </summary>
        private static string LoadInitial()
        {
            // Any failure while locating or reading the file, such as a missing folder, denied
            // access or a locked file, is swallowed so the method can fall through to the culture
            // check. If it propagated, the static initializer would fail, and every later use of
            // Loc would throw TypeInitializationException.
            try
            {
                // PersistPath is resolved inside the try so that an exception from building the
                // path is also absorbed.
                string f = PersistPath();
                // A missing file is the normal first-run case and skips straight to the culture
                // branch.
                if (File.Exists(f))
                {
                    // Trim removes surrounding whitespace and line breaks, so a hand-edited file
                    // containing "ko" followed by a newline still reads as "ko". Case is not
                    // changed, so a file holding "KO" fails the membership test below.
                    string v = File.ReadAllText(f).Trim();
                    // Only a supported code is accepted. A file holding "fr" or other text is
                    // ignored, not deleted or repaired, and the culture decides instead. The file
                    // is rewritten only the next time Persist runs.
                    if (System.Array.IndexOf(Languages, v) >= 0) return v;
                }
            }
            catch { }
            // First run: follow the OS UI culture so a Korean/Japanese/... OS
            // starts localized; anything unsupported falls back to English.
            try
            {
                // TwoLetterISOLanguageName drops the region, so ko-KR gives "ko" and both zh-CN
                // and zh-TW give "zh". The invariant culture reports "iv", which is unsupported.
                // Lowercasing makes the exact-match test below independent of the casing the
                // framework reports.
                string twoLetter = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToLowerInvariant();
                // Example: an OS UI culture of ja-JP gives "ja" and the UI starts in Japanese,
                // while de-DE gives "de", which is not in Languages, so execution moves on to
                // English. The detected code is not written to the file, so every start without a
                // saved choice checks the culture again.
                if (System.Array.IndexOf(Languages, twoLetter) >= 0) return twoLetter;
            }
            catch { }
            // Final default, reached when the file and the culture both fail to give a supported
            // code or both throw. "en" is itself in Languages, so _cur still holds a valid code.
            return "en";
        }
        /// <summary>
        /// Writes only the bare code, with no newline, replacing any previous content. This is the
        /// format LoadInitial reads back after trimming.
        /// </summary>
        private static void Persist(string c)
        {
            // CreateDirectory runs first because WriteAllText does not create missing folders, and
            // it does nothing when the folder already exists. Every failure here is swallowed,
            // including failures from PersistPath. The setter then still goes on to raise Changed,
            // even when the choice could not be saved.
            try { string f = PersistPath(); Directory.CreateDirectory(Path.GetDirectoryName(f)); File.WriteAllText(f, c); }
            catch { }
        }

        /// <summary>
        /// Translation rows keyed by UI identifier, each mapping a language code to its text. Both
        /// levels are built by collection initializers, which call Add, so a repeated key, or a
        /// repeated language within a row, throws ArgumentException during type initialization.
        /// After that, every use of Loc fails, so check that a key is new before adding it.
        /// Templates with placeholders are composite format strings for T(key, args). A translation
        /// may reorder placeholders, as the Korean StReconnAttempt puts {1} before {0}, but callers
        /// always pass arguments in index order. A literal brace must be doubled, or formatting
        /// fails and T returns the raw template.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> Table =
            new Dictionary<string, Dictionary<string, string>>
        {
            { "Connection",       new Dictionary<string, string>{ {"en","Connection"}, {"ko","연결 관리"}, {"ja","接続管理"}, {"zh","连接管理"} } },
            { "ControlPanel",     new Dictionary<string, string>{ {"en","Control Panel"}, {"ko","제어 패널"}, {"ja","コントロールパネル"}, {"zh","控制面板"} } },
            { "RemoteManager",    new Dictionary<string, string>{ {"en","Remote Manager"}, {"ko","원격 매니저"}, {"ja","リモートマネージャー"}, {"zh","远程管理器"} } },
            { "Disconnect",       new Dictionary<string, string>{ {"en","Disconnect"}, {"ko","연결 끊기"}, {"ja","切断"}, {"zh","断开连接"} } },
            { "Exit",             new Dictionary<string, string>{ {"en","Exit"}, {"ko","종료"}, {"ja","終了"}, {"zh","退出"} } },
            { "ShowControlPanel", new Dictionary<string, string>{ {"en","Show Control Panel"}, {"ko","제어판 보기"}, {"ja","コントロールパネル表示"}, {"zh","显示控制面板"} } },
            { "CameraView",       new Dictionary<string, string>{ {"en","Camera View"}, {"ko","카메라 뷰"}, {"ja","カメラビュー"}, {"zh","摄像头视图"} } },
            { "ResetSettings",    new Dictionary<string, string>{ {"en","Reset Settings"}, {"ko","설정 초기화"}, {"ja","設定リセット"}, {"zh","重置设置"} } },
            { "HideScreen",       new Dictionary<string, string>{ {"en","Hide Screen"}, {"ko","화면 숨기기"}, {"ja","画面を隠す"}, {"zh","隐藏画面"} } },
            { "ShowScreen",       new Dictionary<string, string>{ {"en","Show Screen"}, {"ko","화면 보기"}, {"ja","画面を表示"}, {"zh","显示画面"} } },
            { "ToggleFullscreen", new Dictionary<string, string>{ {"en","Toggle Fullscreen"}, {"ko","전체화면 전환"}, {"ja","全画面切替"}, {"zh","切换全屏"} } },
            { "ActualSizeFit",    new Dictionary<string, string>{ {"en","Actual Size / Fit"}, {"ko","실제 크기 / 맞춤"}, {"ja","実サイズ / フィット"}, {"zh","实际大小 / 适应"} } },
            { "RemoteMouseControl", new Dictionary<string, string>{ {"en","Remote Mouse Control"}, {"ko","원격마우스 제어"}, {"ja","リモートマウス制御"}, {"zh","远程鼠标控制"} } },
            { "ShowRemoteCursor", new Dictionary<string, string>{ {"en","Show Remote Cursor"}, {"ko","원격마우스 보기"}, {"ja","リモートカーソル表示"}, {"zh","显示远程光标"} } },
            { "RecordRemotePC",   new Dictionary<string, string>{ {"en","Record Remote PC"}, {"ko","원격PC 녹화"}, {"ja","リモートPC録画"}, {"zh","录制远程PC"} } },
            { "StopRecording",    new Dictionary<string, string>{ {"en","Stop Recording"}, {"ko","녹화 중지"}, {"ja","録画停止"}, {"zh","停止录制"} } },
            { "RunRemoteCommand", new Dictionary<string, string>{ {"en","Run Remote Command"}, {"ko","원격명령 실행"}, {"ja","リモートコマンド実行"}, {"zh","运行远程命令"} } },
            { "SendCAD",          new Dictionary<string, string>{ {"en","Send Ctrl+Alt+Delete"}, {"ko","Ctrl+Alt+Delete 전송"}, {"ja","Ctrl+Alt+Delete送信"}, {"zh","发送 Ctrl+Alt+Delete"} } },
            { "Back",             new Dictionary<string, string>{ {"en","Back"}, {"ko","복귀"}, {"ja","戻る"}, {"zh","返回"} } },
            { "ShowMessageWindow", new Dictionary<string, string>{ {"en","Show Message Window"}, {"ko","메시지 창 보기"}, {"ja","メッセージウィンドウ表示"}, {"zh","显示消息窗口"} } },
            { "RefreshPeers",     new Dictionary<string, string>{ {"en","Refresh Peers"}, {"ko","피어 새로고침"}, {"ja","ピア更新"}, {"zh","刷新对等端"} } },
            { "RemoveSavedPW",    new Dictionary<string, string>{ {"en","Remove Saved PW"}, {"ko","저장된 비밀번호 삭제"}, {"ja","保存パスワード削除"}, {"zh","删除已存密码"} } },
            { "ViewSize",         new Dictionary<string, string>{ {"en","View Size"}, {"ko","보기 크기"}, {"ja","表示サイズ"}, {"zh","查看大小"} } },
            { "EndpointInfo",     new Dictionary<string, string>{ {"en","EndPoint of This PC"}, {"ko","이 PC의 EndPoint"}, {"ja","このPCのエンドポイント"}, {"zh","本机端点"} } },
            { "WakeOnLan",        new Dictionary<string, string>{ {"en","Wake-On-Lan"}, {"ko","Wake-On-Lan"}, {"ja","Wake-On-Lan"}, {"zh","网络唤醒 (WOL)"} } },
            { "DirectSendWOL",    new Dictionary<string, string>{ {"en","Direct Send WOL"}, {"ko","WOL 직접 전송"}, {"ja","WOL直接送信"}, {"zh","直接发送 WOL"} } },
            { "TabConnect",       new Dictionary<string, string>{ {"en","Connect"}, {"ko","연결"}, {"ja","接続"}, {"zh","连接"} } },
            { "TabSettings",      new Dictionary<string, string>{ {"en","Settings"}, {"ko","설정"}, {"ja","設定"}, {"zh","设置"} } },
            { "TabAdvanced",      new Dictionary<string, string>{ {"en","Advanced"}, {"ko","고급"}, {"ja","詳細設定"}, {"zh","高级"} } },
            { "TabAudioVideo",    new Dictionary<string, string>{ {"en","Audio/Video"}, {"ko","오디오/비디오"}, {"ja","オーディオ/ビデオ"}, {"zh","音频/视频"} } },
            { "TabMisc",          new Dictionary<string, string>{ {"en","Miscellaneous"}, {"ko","기타"}, {"ja","その他"}, {"zh","杂项"} } },
            { "TabStreaming",     new Dictionary<string, string>{ {"en","Streaming"}, {"ko","스트리밍"}, {"ja","ストリーミング"}, {"zh","流式传输"} } },
            { "TabFileTransfer",  new Dictionary<string, string>{ {"en","File Transfer"}, {"ko","파일 전송"}, {"ja","ファイル転送"}, {"zh","文件传输"} } },
            { "TabChatting",      new Dictionary<string, string>{ {"en","Chatting"}, {"ko","채팅"}, {"ja","チャット"}, {"zh","聊天"} } },
            { "TabMultiView",     new Dictionary<string, string>{ {"en","Multi View"}, {"ko","멀티 뷰"}, {"ja","マルチビュー"}, {"zh","多画面"} } },
            { "Options",          new Dictionary<string, string>{ {"en","Options"}, {"ko","옵션"}, {"ja","オプション"}, {"zh","选项"} } },
            { "SavePW",           new Dictionary<string, string>{ {"en","Save PW"}, {"ko","비밀번호 저장"}, {"ja","パスワード保存"}, {"zh","保存密码"} } },
            { "PwOfRemote",       new Dictionary<string, string>{ {"en","Password of the Remote:"}, {"ko","상대 PC 비밀번호:"}, {"ja","リモートのパスワード:"}, {"zh","远程密码:"} } },
            { "SelectPc",         new Dictionary<string, string>{ {"en","Select PC:"}, {"ko","PC 선택:"}, {"ja","PC選択:"}, {"zh","选择 PC:"} } },
            { "ReconnectLast",    new Dictionary<string, string>{ {"en","↻ Reconnect to last PC"}, {"ko","↻ 최근 PC에 다시 연결"}, {"ja","↻ 直前のPCに再接続"}, {"zh","↻ 重新连接上一台电脑"} } },
            { "TtPeerDoubleClick", new Dictionary<string, string>{ {"en","Double-click a PC to connect (enter its password first)."}, {"ko","PC를 더블클릭하면 연결됩니다 (비밀번호를 먼저 입력하세요)."}, {"ja","PCをダブルクリックで接続します（先にパスワードを入力）。"}, {"zh","双击电脑即可连接（请先输入密码）。"} } },
            { "TabIntroducer",    new Dictionary<string, string>{ {"en","Introducer"}, {"ko","중매 서버"}, {"ja","仲介サーバー"}, {"zh","中介服务器"} } },
            { "IntroducerIP",     new Dictionary<string, string>{ {"en","Introducer IP"}, {"ko","중매 서버 IP"}, {"ja","仲介サーバー IP"}, {"zh","中介服务器 IP"} } },
            { "EnterIntroducerIP", new Dictionary<string, string>{ {"en","Enter IP of Introducer"}, {"ko","중매 서버의 IP 입력"}, {"ja","仲介サーバーのIPを入力"}, {"zh","输入中介服务器的 IP"} } },
            { "DiscoveryFtp",     new Dictionary<string, string>{ {"en","Introducer discovery (HTTPS)"}, {"ko","중매 서버 검색 (HTTPS)"}, {"ja","仲介サーバー探索 (HTTPS)"}, {"zh","中介服务器发现 (HTTPS)"} } },
            { "FetchFromFtp",     new Dictionary<string, string>{ {"en","Fetch Introducer address from the discovery URL"}, {"ko","검색 주소에서 Introducer 주소 가져오기"}, {"ja","探索URLからIntroducerアドレスを取得"}, {"zh","从发现地址获取 Introducer 地址"} } },
            { "FieldDiscoveryUrl", new Dictionary<string, string>{ {"en","Discovery URL"}, {"ko","검색 주소"}, {"ja","探索URL"}, {"zh","发现地址"} } },
            { "FieldServer",      new Dictionary<string, string>{ {"en","Server"}, {"ko","서버"}, {"ja","サーバー"}, {"zh","服务器"} } },
            { "FieldDirectory",   new Dictionary<string, string>{ {"en","Directory"}, {"ko","디렉터리"}, {"ja","ディレクトリ"}, {"zh","目录"} } },
            { "FieldFile",        new Dictionary<string, string>{ {"en","File"}, {"ko","파일"}, {"ja","ファイル"}, {"zh","文件"} } },
            { "FieldUser",        new Dictionary<string, string>{ {"en","User"}, {"ko","사용자"}, {"ja","ユーザー"}, {"zh","用户"} } },
            { "FieldPassword",    new Dictionary<string, string>{ {"en","Password"}, {"ko","비밀번호"}, {"ja","パスワード"}, {"zh","密码"} } },
            { "BtnShow",          new Dictionary<string, string>{ {"en","Show"}, {"ko","보기"}, {"ja","表示"}, {"zh","显示"} } },
            { "BtnHide",          new Dictionary<string, string>{ {"en","Hide"}, {"ko","숨기기"}, {"ja","隠す"}, {"zh","隐藏"} } },
            { "AutoUpdate",       new Dictionary<string, string>{ {"en","Auto Update"}, {"ko","자동 업데이트"}, {"ja","自動更新"}, {"zh","自动更新"} } },
            { "LanguageMenu",     new Dictionary<string, string>{ {"en","Language (menu):"}, {"ko","언어 (메뉴):"}, {"ja","言語 (メニュー):"}, {"zh","语言 (菜单):"} } },
            { "GrpForSecurity",   new Dictionary<string, string>{ {"en","For security"}, {"ko","보안"}, {"ja","セキュリティ"}, {"zh","安全"} } },
            { "CameraToViewer",   new Dictionary<string, string>{ {"en","Camera (stream to viewer)"}, {"ko","카메라 (뷰어로 전송)"}, {"ja","カメラ (ビューアへ送信)"}, {"zh","摄像头 (传给查看端)"} } },
            { "IdOfThisPc",       new Dictionary<string, string>{ {"en","ID of this PC (Local):"}, {"ko","이 PC의 ID (로컬):"}, {"ja","このPCのID (ローカル):"}, {"zh","本机 ID (本地):"} } },
            { "PwForThisPc",      new Dictionary<string, string>{ {"en","PW for connection to this PC:"}, {"ko","이 PC 연결용 비밀번호:"}, {"ja","このPCへの接続パスワード:"}, {"zh","连接本机的密码:"} } },
            { "GroupIdLabel",     new Dictionary<string, string>{ {"en","Group ID:"}, {"ko","그룹 ID:"}, {"ja","グループID:"}, {"zh","组 ID:"} } },
            { "GrpUnmanned",      new Dictionary<string, string>{ {"en","For unmanned connection"}, {"ko","무인 연결"}, {"ja","無人接続"}, {"zh","无人值守连接"} } },
            { "StartupBoot",      new Dictionary<string, string>{ {"en","Startup with Booting"}, {"ko","부팅 시 시작"}, {"ja","起動時に開始"}, {"zh","开机启动"} } },
            { "AutoReconnect",    new Dictionary<string, string>{ {"en","Automatic Re-connection"}, {"ko","자동 재연결"}, {"ja","自動再接続"}, {"zh","自动重连"} } },
            { "ServerModeChk",    new Dictionary<string, string>{ {"en","Server Mode"}, {"ko","서버 모드"}, {"ja","サーバーモード"}, {"zh","服务器模式"} } },
            { "PortRange",        new Dictionary<string, string>{ {"en","Port Range:"}, {"ko","포트 범위:"}, {"ja","ポート範囲:"}, {"zh","端口范围:"} } },
            { "YourPcName",       new Dictionary<string, string>{ {"en","Your PC name"}, {"ko","PC 이름"}, {"ja","PC名"}, {"zh","您的电脑名称"} } },
            { "YourPassword",     new Dictionary<string, string>{ {"en","Your Password"}, {"ko","비밀번호"}, {"ja","パスワード"}, {"zh","您的密码"} } },
            { "UseGpuH264",       new Dictionary<string, string>{ {"en","Use GPU (hardware H.264 encoding)"}, {"ko","GPU 사용 (하드웨어 H.264 인코딩)"}, {"ja","GPUを使用 (ハードウェアH.264エンコード)"}, {"zh","使用 GPU (硬件 H.264 编码)"} } },
            { "ColorDepth",       new Dictionary<string, string>{ {"en","Color depth:"}, {"ko","색 농도:"}, {"ja","色深度:"}, {"zh","色彩深度:"} } },
            { "DeltaMode",        new Dictionary<string, string>{ {"en","Delta transport (changed areas only — higher fps, may micro-stutter)"}, {"ko","델타 전송 (변경 영역만 — 프레임↑, 간헐적 끊김 가능)"}, {"ja","差分転送 (変化領域のみ — fps↑、時々カクつき)"}, {"zh","增量传输 (仅变化区域 — 帧率↑, 可能微卡顿)"} } },
            { "TtDeltaMode",      new Dictionary<string, string>{
                { "en","OFF (default): full-frame — smoothest. ON: send only changed tiles — higher fps / less bandwidth, but can micro-stutter on some PCs. Applies when this PC is the host." },
                { "ko","끔(기본): 전체 프레임 — 가장 부드러움. 켬: 변경된 타일만 전송 — 프레임↑/대역폭↓, 일부 PC에서 끊김 가능. 이 PC가 호스트일 때 적용." },
                { "ja","オフ(既定): 全画面 — 最も滑らか。オン: 変化タイルのみ送信 — fps↑/帯域↓, 一部PCでカクつき。このPCがホスト時に適用。" },
                { "zh","关(默认): 全帧 — 最流畅。开: 仅发送变化图块 — 帧率↑/带宽↓, 某些电脑可能微卡。本机作为主机时生效。" } } },
            { "H264Mode",         new Dictionary<string, string>{ {"en","H.264 video (hardware — best bandwidth, needs codec)"}, {"ko","H.264 비디오 (하드웨어 — 대역폭 최적, 코덱 필요)"}, {"ja","H.264 ビデオ (ハードウェア — 帯域最適, コーデック必要)"}, {"zh","H.264 视频 (硬件 — 带宽最优, 需编解码器)"} } },
            { "TtH264Mode",       new Dictionary<string, string>{
                { "en","OFF (default): JPEG/delta. ON: stream the screen as hardware-accelerated H.264 — much less bandwidth and smoother motion/video, at higher CPU/GPU. Disabled if the codec isn't installed. Applies when this PC is the host; takes priority over delta." },
                { "ko","끔(기본): JPEG/델타. 켬: 화면을 하드웨어 가속 H.264로 전송 — 대역폭 대폭↓, 동영상·움직임 부드러움↑ (CPU/GPU 부하↑). 코덱이 없으면 비활성화. 이 PC가 호스트일 때 적용, 델타보다 우선." },
                { "ja","オフ(既定): JPEG/差分。オン: 画面をハードウェアH.264で送信 — 帯域大幅↓, 動画・動きが滑らか (CPU/GPU負荷↑)。コーデックが無ければ無効。このPCがホスト時に適用, 差分より優先。" },
                { "zh","关(默认): JPEG/增量。开: 以硬件 H.264 传输屏幕 — 带宽大幅↓, 视频/动作更流畅 (CPU/GPU 占用↑)。无编解码器则禁用。本机作为主机时生效, 优先于增量。" } } },
            { "SmoothMode",       new Dictionary<string, string>{ {"en","Smooth playback (frame pacing)"}, {"ko","부드러운 재생 (프레임 페이싱)"}, {"ja","スムーズ再生 (フレームペーシング)"}, {"zh","平滑播放 (帧调步)"} } },
            { "TtSmoothMode",     new Dictionary<string, string>{
                { "en","VIEWER side. OFF (default): show each frame the instant it decodes. ON: present frames on a steady ~60 Hz timer to smooth out network jitter/stutter (adds up to ~16 ms latency). Try it if motion looks juddery, especially with delta/H.264." },
                { "ko","뷰어 측. 끔(기본): 프레임을 디코드 즉시 표시. 켬: ~60Hz 일정 주기로 표시해 네트워크 지터/스터터를 완화 (지연 최대 ~16ms 추가). 움직임이 끊겨 보이면(특히 델타/H.264) 켜보세요." },
                { "ja","ビューア側。オフ(既定): デコード直後に各フレーム表示。オン: 約60Hzの一定間隔で表示しネットワークのジッター/カクつきを緩和 (遅延 最大~16ms 増加)。動きがカクつく場合(特に差分/H.264)にお試しを。" },
                { "zh","查看端。关(默认): 解码后立即显示每帧。开: 以约60Hz的稳定节奏呈现以平滑网络抖动/卡顿 (增加最多~16ms延迟)。若动作卡顿(尤其增量/H.264)可尝试开启。" } } },
            { "SecurityLevel",    new Dictionary<string, string>{ {"en","Security Level:"}, {"ko","보안 수준:"}, {"ja","セキュリティレベル:"}, {"zh","安全级别:"} } },
            { "VideoCodec",       new Dictionary<string, string>{ {"en","Video Codec:"}, {"ko","비디오 코덱:"}, {"ja","ビデオコーデック:"}, {"zh","视频编解码器:"} } },
            { "InterfaceLabel",   new Dictionary<string, string>{ {"en","Interface:"}, {"ko","인터페이스:"}, {"ja","インターフェース:"}, {"zh","网络接口:"} } },
            { "FramesPerSec",     new Dictionary<string, string>{ {"en","Frames Per Second:"}, {"ko","초당 프레임:"}, {"ja","フレーム毎秒:"}, {"zh","每秒帧数:"} } },
            { "SendLabel",        new Dictionary<string, string>{ {"en","Send:"}, {"ko","송신:"}, {"ja","送信:"}, {"zh","发送:"} } },
            { "ReceiveLabel",     new Dictionary<string, string>{ {"en","Receive:"}, {"ko","수신:"}, {"ja","受信:"}, {"zh","接收:"} } },
            { "MaxSpeed",         new Dictionary<string, string>{ {"en","Max. Speed:"}, {"ko","최대 속도:"}, {"ja","最大速度:"}, {"zh","最大速度:"} } },
            { "ServerLabel",      new Dictionary<string, string>{ {"en","Server:"}, {"ko","서버:"}, {"ja","サーバー:"}, {"zh","服务器:"} } },
            { "PeerLabel",        new Dictionary<string, string>{ {"en","Peer:"}, {"ko","피어:"}, {"ja","ピア:"}, {"zh","对等端:"} } },
            { "HelpBtn",          new Dictionary<string, string>{ {"en","Help"}, {"ko","도움 요청"}, {"ja","ヘルプ"}, {"zh","求助"} } },
            { "Resolution",       new Dictionary<string, string>{ {"en","Resolution:"}, {"ko","해상도:"}, {"ja","解像度:"}, {"zh","分辨率:"} } },
            { "StreamCameraView", new Dictionary<string, string>{ {"en","Streaming Camera View"}, {"ko","카메라 뷰 스트리밍"}, {"ja","カメラビュー配信"}, {"zh","摄像头视图流"} } },
            { "LocalFolderHint",  new Dictionary<string, string>{ {"en","local folder (type a path + Enter)"}, {"ko","로컬 폴더 (경로 입력 + Enter)"}, {"ja","ローカルフォルダ (パス入力 + Enter)"}, {"zh","本地文件夹 (输入路径 + 回车)"} } },
            { "RemoteFolderHint", new Dictionary<string, string>{ {"en","host folder (Show first; type + Enter to jump)"}, {"ko","호스트 폴더 (먼저 Show; 입력 + Enter로 이동)"}, {"ja","ホストフォルダ (先にShow; 入力+Enterで移動)"}, {"zh","主机文件夹 (先点显示; 输入+回车跳转)"} } },
            { "BtnShowFiles",     new Dictionary<string, string>{ {"en","Show"}, {"ko","보기"}, {"ja","表示"}, {"zh","显示"} } },
            { "BtnDelete",        new Dictionary<string, string>{ {"en","Delete"}, {"ko","삭제"}, {"ja","削除"}, {"zh","删除"} } },
            { "BtnCancel",        new Dictionary<string, string>{ {"en","Cancel"}, {"ko","취소"}, {"ja","キャンセル"}, {"zh","取消"} } },
            { "Voice",            new Dictionary<string, string>{ {"en","Voice"}, {"ko","음성"}, {"ja","音声"}, {"zh","语音"} } },
            { "BtnFile",          new Dictionary<string, string>{ {"en","File"}, {"ko","파일"}, {"ja","ファイル"}, {"zh","文件"} } },
            { "BtnSend",          new Dictionary<string, string>{ {"en","Send"}, {"ko","보내기"}, {"ja","送信"}, {"zh","发送"} } },
            { "ChatHint",         new Dictionary<string, string>{ {"en","Type what you want to say, and then press 'Enter' key to send"}, {"ko","보낼 내용을 입력하고 'Enter' 키를 누르세요"}, {"ja","送信内容を入力し、'Enter'キーを押してください"}, {"zh","输入要发送的内容，然后按 'Enter' 键"} } },
            { "TitleRemoteScreen", new Dictionary<string, string>{ {"en","Remote Screen"}, {"ko","원격 화면"}, {"ja","リモート画面"}, {"zh","远程屏幕"} } },
            { "TitleMultiView",    new Dictionary<string, string>{ {"en","MultiView"}, {"ko","멀티뷰"}, {"ja","マルチビュー"}, {"zh","多画面"} } },
            { "TitleMsgLog",       new Dictionary<string, string>{ {"en","Message Log (commands only)"}, {"ko","메시지 로그 (명령 전용)"}, {"ja","メッセージログ (コマンドのみ)"}, {"zh","消息日志 (仅命令)"} } },
            { "TitleCameraView",   new Dictionary<string, string>{ {"en","Camera View (host)"}, {"ko","카메라 뷰 (호스트)"}, {"ja","カメラビュー (ホスト)"}, {"zh","摄像头视图 (主机)"} } },
            { "MsgLogDesc",       new Dictionary<string, string>{ {"en","Command / connection messages (host screen, voice and mouse excluded)."}, {"ko","명령/연결 메시지 (호스트 화면·음성·마우스 제외)."}, {"ja","コマンド/接続メッセージ (ホスト画面・音声・マウスを除く)。"}, {"zh","命令/连接消息 (不含主机画面、语音和鼠标)。"} } },
            { "BtnCopyAll",       new Dictionary<string, string>{ {"en","Copy all"}, {"ko","모두 복사"}, {"ja","すべてコピー"}, {"zh","全部复制"} } },
            { "BtnClear",         new Dictionary<string, string>{ {"en","Clear"}, {"ko","지우기"}, {"ja","クリア"}, {"zh","清除"} } },
            { "BtnClose",         new Dictionary<string, string>{ {"en","Close"}, {"ko","닫기"}, {"ja","閉じる"}, {"zh","关闭"} } },
            { "CamWaiting",       new Dictionary<string, string>{ {"en","Waiting for the host's camera…"}, {"ko","호스트 카메라 대기 중…"}, {"ja","ホストのカメラを待機中…"}, {"zh","正在等待主机摄像头…"} } },
            { "BtnOK",               new Dictionary<string, string>{ {"en","OK"}, {"ko","확인"}, {"ja","OK"}, {"zh","确定"} } },
            { "BtnConnect",          new Dictionary<string, string>{ {"en","Connect"}, {"ko","연결"}, {"ja","接続"}, {"zh","连接"} } },
            { "BtnUpdateNow",        new Dictionary<string, string>{ {"en","Update now"}, {"ko","지금 업데이트"}, {"ja","今すぐ更新"}, {"zh","立即更新"} } },
            { "BtnStreamCamera",     new Dictionary<string, string>{ {"en","Stream camera"}, {"ko","카메라 전송"}, {"ja","カメラ送信"}, {"zh","传输摄像头"} } },
            { "BtnAccept",           new Dictionary<string, string>{ {"en","Accept"}, {"ko","수락"}, {"ja","承諾"}, {"zh","接受"} } },
            { "BtnGoSettings",       new Dictionary<string, string>{ {"en","Go to Settings"}, {"ko","설정으로 이동"}, {"ja","設定へ"}, {"zh","前往设置"} } },
            { "DlgUpdateTitle",      new Dictionary<string, string>{ {"en","Update available"}, {"ko","업데이트 있음"}, {"ja","更新があります"}, {"zh","有可用更新"} } },
            { "DlgUpdateMsg",        new Dictionary<string, string>{
                { "en","A newer version (v{0}) is available.\n(current v{1})\n\n{2}Download and install it now?" },
                { "ko","새 버전(v{0})이 있습니다.\n(현재 v{1})\n\n{2}지금 다운로드하여 설치할까요?" },
                { "ja","新しいバージョン(v{0})があります。\n(現在 v{1})\n\n{2}今すぐダウンロードしてインストールしますか？" },
                { "zh","有新版本 (v{0})。\n(当前 v{1})\n\n{2}现在下载并安装吗？" } } },
            { "DlgCameraTitle",      new Dictionary<string, string>{ {"en","Stream your camera?"}, {"ko","카메라를 전송할까요?"}, {"ja","カメラを送信しますか？"}, {"zh","传输您的摄像头？"} } },
            { "DlgCameraMsg",        new Dictionary<string, string>{
                { "en","Turning the camera ON will send your camera image to the connected viewer.\n\nStart streaming your camera?" },
                { "ko","카메라를 켜면 연결된 뷰어에게 카메라 영상이 전송됩니다.\n\n카메라 전송을 시작할까요?" },
                { "ja","カメラをONにすると、接続中のビューアにカメラ映像が送信されます。\n\nカメラ送信を開始しますか？" },
                { "zh","打开摄像头会将您的摄像头画面发送给已连接的查看端。\n\n开始传输摄像头吗？" } } },
            { "DlgBlockedTitle",     new Dictionary<string, string>{ {"en","Blocked by host"}, {"ko","호스트가 차단함"}, {"ja","ホストによりブロック"}, {"zh","被主机阻止"} } },
            { "DlgBlockedMsg",       new Dictionary<string, string>{
                { "en","The host's security settings blocked this feature:\n\n    •  {0}\n\nAsk the host to lower its Security Level if you need it." },
                { "ko","호스트의 보안 설정이 이 기능을 차단했습니다:\n\n    •  {0}\n\n필요하면 호스트에게 보안 수준을 낮춰 달라고 요청하세요." },
                { "ja","ホストのセキュリティ設定がこの機能をブロックしました:\n\n    •  {0}\n\n必要ならホストにセキュリティレベルを下げるよう依頼してください。" },
                { "zh","主机的安全设置阻止了此功能:\n\n    •  {0}\n\n如需要请让主机降低安全级别。" } } },
            { "DlgHelpTitle",        new Dictionary<string, string>{ {"en","Help Request"}, {"ko","도움 요청"}, {"ja","ヘルプ要求"}, {"zh","求助请求"} } },
            { "DlgHelpMsg",          new Dictionary<string, string>{
                { "en","'{0}' is asking you to view and help control their screen.\n\nAccept and start helping?" },
                { "ko","'{0}' 님이 화면을 보고 제어를 도와달라고 요청합니다.\n\n수락하고 도움을 시작할까요?" },
                { "ja","'{0}' が画面の閲覧と操作支援を求めています。\n\n承諾して支援を開始しますか？" },
                { "zh","'{0}' 请求您查看并协助控制其屏幕。\n\n接受并开始协助吗？" } } },
            { "DlgSetPwTitle",       new Dictionary<string, string>{ {"en","Set this PC's password"}, {"ko","이 PC의 비밀번호 설정"}, {"ja","このPCのパスワード設定"}, {"zh","设置本机密码"} } },
            { "DlgSetPwMsg",         new Dictionary<string, string>{
                { "en","This PC has no connection password set yet.\n\nSet one in Settings → \"For security\" so others can connect to this PC. The value is kept until you change it." },
                { "ko","이 PC에 연결 비밀번호가 아직 설정되지 않았습니다.\n\n설정 → \"보안\"에서 비밀번호를 지정하면 다른 사람이 이 PC에 연결할 수 있습니다. 변경 전까지 유지됩니다." },
                { "ja","このPCには接続パスワードがまだ設定されていません。\n\n設定 → \"セキュリティ\" で設定すると他のPCから接続できます。変更するまで保持されます。" },
                { "zh","本机尚未设置连接密码。\n\n在 设置 → \"安全\" 中设置后，他人即可连接本机。更改前一直有效。" } } },
            { "DlgShowDiscTitle",    new Dictionary<string, string>{ {"en","Show discovery settings"}, {"ko","검색 설정 표시"}, {"ja","探索設定の表示"}, {"zh","显示发现设置"} } },
            { "DlgShowDiscMsg",      new Dictionary<string, string>{
                { "en","Enter the discovery Password to reveal the Server / Directory / User / Password values:" },
                { "ko","Server / Directory / User / Password 값을 보려면 검색 비밀번호를 입력하세요:" },
                { "ja","Server / Directory / User / Password を表示するには探索パスワードを入力してください:" },
                { "zh","输入发现密码以显示 Server / Directory / User / Password 值:" } } },
            { "DlgWrongPwTitle",     new Dictionary<string, string>{ {"en","Wrong password"}, {"ko","비밀번호 불일치"}, {"ja","パスワードが違います"}, {"zh","密码错误"} } },
            { "DlgWrongPwMsg",       new Dictionary<string, string>{
                { "en","That password does not match — values stay hidden." },
                { "ko","비밀번호가 일치하지 않습니다 — 값은 계속 숨겨집니다." },
                { "ja","パスワードが一致しません — 値は非表示のままです。" },
                { "zh","密码不匹配 — 值仍隐藏。" } } },
            { "DlgRunCmdTitle",      new Dictionary<string, string>{ {"en","Run Remote Command"}, {"ko","원격명령 실행"}, {"ja","リモートコマンド実行"}, {"zh","运行远程命令"} } },
            { "DlgRunCmdMsg",        new Dictionary<string, string>{
                { "en","Shell command to run on the host PC:" },
                { "ko","호스트 PC에서 실행할 셸 명령:" },
                { "ja","ホストPCで実行するシェルコマンド:" },
                { "zh","在主机上运行的 shell 命令:" } } },
            { "DlgWolHostTitle",     new Dictionary<string, string>{ {"en","Wake-On-Lan (via host)"}, {"ko","Wake-On-Lan (호스트 경유)"}, {"ja","Wake-On-Lan (ホスト経由)"}, {"zh","网络唤醒 (经主机)"} } },
            { "DlgWolHostMsg",       new Dictionary<string, string>{
                { "en","Target MAC — optionally MAC,broadcastIP,name. The connected host wakes it on its LAN:" },
                { "ko","대상 MAC — 선택적으로 MAC,broadcastIP,name. 연결된 호스트가 자기 LAN에서 깨웁니다:" },
                { "ja","対象MAC — 任意で MAC,broadcastIP,name。接続中のホストがLAN上で起動します:" },
                { "zh","目标 MAC — 可选 MAC,broadcastIP,name。已连接的主机在其局域网唤醒:" } } },
            { "DlgWolDirectTitle",   new Dictionary<string, string>{ {"en","Direct Send WOL"}, {"ko","WOL 직접 전송"}, {"ja","WOL直接送信"}, {"zh","直接发送 WOL"} } },
            { "DlgWolDirectMsg",     new Dictionary<string, string>{
                { "en","Target MAC — optionally MAC,broadcastIP. Broadcast from this PC:" },
                { "ko","대상 MAC — 선택적으로 MAC,broadcastIP. 이 PC에서 브로드캐스트:" },
                { "ja","対象MAC — 任意で MAC,broadcastIP。このPCからブロードキャスト:" },
                { "zh","目标 MAC — 可选 MAC,broadcastIP。从本机广播:" } } },
            { "DlgDelHostTitle",     new Dictionary<string, string>{ {"en","Delete host file"}, {"ko","호스트 파일 삭제"}, {"ja","ホストのファイル削除"}, {"zh","删除主机文件"} } },
            { "DlgDelHostMsg",       new Dictionary<string, string>{
                { "en","Delete '{0}' ON THE HOST?\nThis cannot be undone." },
                { "ko","호스트에서 '{0}' 을(를) 삭제할까요?\n되돌릴 수 없습니다." },
                { "ja","ホスト上の '{0}' を削除しますか？\n元に戻せません。" },
                { "zh","删除主机上的 '{0}'？\n此操作不可撤销。" } } },
            { "DlgDelLocalTitle",    new Dictionary<string, string>{ {"en","Delete file"}, {"ko","파일 삭제"}, {"ja","ファイル削除"}, {"zh","删除文件"} } },
            { "DlgDelLocalMsg",      new Dictionary<string, string>{
                { "en","Delete '{0}' (local)?\nThis cannot be undone." },
                { "ko","'{0}' (로컬) 을(를) 삭제할까요?\n되돌릴 수 없습니다." },
                { "ja","'{0}' (ローカル) を削除しますか？\n元に戻せません。" },
                { "zh","删除 '{0}' (本地)？\n此操作不可撤销。" } } },
            { "TtMsgLog",         new Dictionary<string, string>{ {"en","Double-click to open the message log (commands only)"}, {"ko","더블클릭하면 메시지 로그(명령 전용)가 열립니다"}, {"ja","ダブルクリックでメッセージログ(コマンドのみ)を開きます"}, {"zh","双击打开消息日志(仅命令)"} } },
            { "TtOptions",        new Dictionary<string, string>{ {"en","Show connection options"}, {"ko","연결 옵션 표시"}, {"ja","接続オプションを表示"}, {"zh","显示连接选项"} } },
            { "TtViewWindows",    new Dictionary<string, string>{ {"en","Show / hide the View Windows panel"}, {"ko","View Windows 패널 표시/숨기기"}, {"ja","View Windowsパネルの表示/非表示"}, {"zh","显示/隐藏 View Windows 面板"} } },
            { "TtSavePW",         new Dictionary<string, string>{ {"en","Remember each peer's password (after the host accepts it) and auto-fill it when the peer is selected"}, {"ko","호스트가 수락한 후 각 상대의 비밀번호를 기억하고, 그 상대를 선택하면 자동 입력합니다"}, {"ja","ホストが承諾後に各相手のパスワードを記憶し、その相手を選ぶと自動入力します"}, {"zh","在主机接受后记住每个对端的密码，并在选择该对端时自动填入"} } },
            { "TtConnectPeer",    new Dictionary<string, string>{ {"en","Connect to / disconnect from the selected remote PC — cancellable at any time during connecting (P2P → Relay)"}, {"ko","선택한 상대 PC에 연결/연결 해제 — 연결 중(P2P → Relay) 언제든 취소 가능"}, {"ja","選択したリモートPCへ接続/切断 — 接続中(P2P → Relay)はいつでもキャンセル可"}, {"zh","连接/断开所选远程 PC — 连接中(P2P → Relay)随时可取消"} } },
            { "TtReconnectIntro", new Dictionary<string, string>{ {"en","Re-discover and (re)connect to the Introducer"}, {"ko","중매 서버를 다시 검색하고 (재)연결"}, {"ja","仲介サーバーを再探索して(再)接続"}, {"zh","重新发现并(重新)连接中介服务器"} } },
            { "TtShowDiscovery",  new Dictionary<string, string>{ {"en","Show the masked discovery values (asks for the discovery Password)"}, {"ko","가려진 검색 값을 표시 (검색 비밀번호를 물음)"}, {"ja","マスクされた探索値を表示(探索パスワードを尋ねます)"}, {"zh","显示被遮蔽的发现值(会询问发现密码)"} } },
            { "TtScreenSpeed",    new Dictionary<string, string>{ {"en","Left = better image quality (the host sends less often); Right = faster updates (more compression / less bandwidth)"}, {"ko","왼쪽 = 화질 우선(호스트가 덜 자주 전송); 오른쪽 = 빠른 갱신(압축 ↑ / 대역폭 ↓)"}, {"ja","左 = 画質優先(ホストの送信頻度↓); 右 = 更新を速く(圧縮↑ / 帯域↓)"}, {"zh","左 = 画质更好(主机发送更少); 右 = 更新更快(压缩更多 / 带宽更少)"} } },
            { "TtHelp",           new Dictionary<string, string>{ {"en","Ask the selected peer to view and help control THIS PC"}, {"ko","선택한 상대에게 이 PC 화면을 보고 제어를 도와달라고 요청"}, {"ja","選択した相手にこのPCの画面を見て操作支援を依頼"}, {"zh","请求所选对端查看并协助控制本机"} } },
            { "TtStreamCamera",   new Dictionary<string, string>{ {"en","Checked: stream the camera instead of the screen"}, {"ko","체크 시: 화면 대신 카메라를 전송"}, {"ja","チェック時: 画面の代わりにカメラを配信"}, {"zh","勾选: 传输摄像头而非屏幕"} } },
            { "TtLocalPath",      new Dictionary<string, string>{ {"en","Current local folder — edit + Enter to jump"}, {"ko","현재 로컬 폴더 — 편집 후 Enter로 이동"}, {"ja","現在のローカルフォルダ — 編集して Enter で移動"}, {"zh","当前本地文件夹 — 编辑后回车跳转"} } },
            { "TtRemotePath",     new Dictionary<string, string>{ {"en","Current host folder — edit + Enter to jump"}, {"ko","현재 호스트 폴더 — 편집 후 Enter로 이동"}, {"ja","現在のホストフォルダ — 編集して Enter で移動"}, {"zh","当前主机文件夹 — 编辑后回车跳转"} } },
            { "TtLocalFiles",     new Dictionary<string, string>{ {"en","Double-click a folder (name/) to open it"}, {"ko","폴더(name/)를 더블클릭하면 열립니다"}, {"ja","フォルダ(name/)をダブルクリックで開きます"}, {"zh","双击文件夹(name/)以打开"} } },
            { "TtRemoteFiles",    new Dictionary<string, string>{ {"en","Double-click a host folder (name/) to open it"}, {"ko","호스트 폴더(name/)를 더블클릭하면 열립니다"}, {"ja","ホストフォルダ(name/)をダブルクリックで開きます"}, {"zh","双击主机文件夹(name/)以打开"} } },
            { "TtChatFiles",      new Dictionary<string, string>{ {"en","Double-click a 📎 file entry to choose a folder and receive it"}, {"ko","📎 파일 항목을 더블클릭해 저장 폴더를 고르고 받습니다"}, {"ja","📎 ファイル項目をダブルクリックして保存先を選び受信します"}, {"zh","双击 📎 文件项以选择文件夹并接收"} } },
            { "TtMultiViewBtn",   new Dictionary<string, string>{ {"en","Connect to the checked PCs and show their screens in a grid"}, {"ko","체크한 PC들에 연결해 화면을 격자로 표시"}, {"ja","チェックしたPCに接続し画面をグリッド表示"}, {"zh","连接已勾选的 PC 并以网格显示其屏幕"} } },
            { "TtTile",           new Dictionary<string, string>{ {"en","Double-click to enlarge / control"}, {"ko","더블클릭하면 확대 / 제어"}, {"ja","ダブルクリックで拡大 / 操作"}, {"zh","双击以放大 / 控制"} } },
            { "TtBackGrid",       new Dictionary<string, string>{ {"en","Back to the grid"}, {"ko","격자로 돌아가기"}, {"ja","グリッドに戻る"}, {"zh","返回网格"} } },
            { "StReady",          new Dictionary<string, string>{ {"en","Ready."}, {"ko","준비됨."}, {"ja","準備完了。"}, {"zh","就绪。"} } },
            { "StConnecting",     new Dictionary<string, string>{ {"en","Connecting to {0} …"}, {"ko","{0}에 연결 중…"}, {"ja","{0} に接続中…"}, {"zh","正在连接 {0}…"} } },
            { "StConnLost",       new Dictionary<string, string>{ {"en","Connection to {0} lost — auto-reconnecting…"}, {"ko","{0} 연결 끊김 — 자동 재연결 중…"}, {"ja","{0} との接続が切断 — 自動再接続中…"}, {"zh","与 {0} 的连接断开 — 正在自动重连…"} } },
            { "StReconnAttempt",  new Dictionary<string, string>{ {"en","Auto-reconnect attempt {0} to {1}…"}, {"ko","{1} 자동 재연결 시도 {0}회…"}, {"ja","{1} へ自動再接続 試行 {0}回…"}, {"zh","正在自动重连 {1} 第 {0} 次…"} } },
            { "StReconnGaveUp",   new Dictionary<string, string>{ {"en","Could not reconnect to {0}. Try connecting again."}, {"ko","{0} 재연결 실패. 다시 연결해 주세요."}, {"ja","{0} へ再接続できませんでした。もう一度接続してください。"}, {"zh","无法重连 {0}。请重新连接。"} } },
            { "StSessionSwitch",  new Dictionary<string, string>{ {"en","Screen is switching — please wait…"}, {"ko","화면 전환 중입니다. 잠시만 기다려 주세요…"}, {"ja","画面を切り替えています。少々お待ちください…"}, {"zh","正在切换画面，请稍候…"} } },
            { "StSelectPeer",     new Dictionary<string, string>{ {"en","Select a peer (not a group) to connect."}, {"ko","연결할 상대(그룹 아님)를 선택하세요."}, {"ja","接続する相手(グループではなく)を選択してください。"}, {"zh","请选择要连接的对端(非组)。"} } },
            { "StCodeBad",        new Dictionary<string, string>{ {"en","Invalid connect code — it must start with “RV1:”. On the HOST, click “Copy my connect code” and paste that whole code here (not the password)."}, {"ko","잘못된 연결 코드입니다 — 코드는 “RV1:”로 시작해야 합니다. 호스트에서 “내 연결코드 복사”를 눌러 나온 코드 전체를 붙여넣으세요(암호가 아님)."}, {"ja","無効な接続コードです — “RV1:” で始まる必要があります。ホストで「接続コードをコピー」を押し、そのコード全体を貼り付けてください(パスワードではありません)。"}, {"zh","无效的连接码——必须以“RV1:”开头。请在主机端点击“复制我的连接码”，粘贴完整的连接码（不是密码）。"} } },
            { "StCodeConnecting", new Dictionary<string, string>{ {"en","Connecting via code to {0} …"}, {"ko","코드로 {0}에 연결 중…"}, {"ja","コードで {0} に接続中…"}, {"zh","正在通过连接码连接 {0}…"} } },
            { "StCodeNotFound",   new Dictionary<string, string>{ {"en","Couldn't find {0} from the code (offline or wrong group?)."}, {"ko","코드의 {0}을(를) 찾지 못했습니다 (오프라인이거나 그룹이 다를 수 있음)."}, {"ja","コードの {0} が見つかりません(オフラインかグループ違い?)。"}, {"zh","未能找到连接码中的 {0}(离线或组不同?)。"} } },
            { "CodeCopy",         new Dictionary<string, string>{ {"en","Copy my connect code"}, {"ko","내 연결코드 복사"}, {"ja","接続コードをコピー"}, {"zh","复制我的连接码"} } },
            { "CodeShort",        new Dictionary<string, string>{ {"en","Copy Code"}, {"ko","연결코드 복사"}, {"ja","接続コードをコピー"}, {"zh","复制连接码"} } },
            { "CodeCopied",       new Dictionary<string, string>{ {"en","Connect code copied — share it; the other PC pastes it into “Connect by code”."}, {"ko","연결코드 복사됨 — 상대에게 전달하면 '코드로 연결'에 붙여넣어 접속합니다."}, {"ja","接続コードをコピーしました — 相手が「コードで接続」に貼り付けます。"}, {"zh","已复制连接码 — 分享后对方粘贴到“用连接码连接”。"} } },
            { "CodeConnect",      new Dictionary<string, string>{ {"en","Connect by code"}, {"ko","코드로 연결"}, {"ja","コードで接続"}, {"zh","用连接码连接"} } },
            { "CodeHint",         new Dictionary<string, string>{ {"en","Paste a connect code…"}, {"ko","연결 코드 붙여넣기…"}, {"ja","接続コードを貼り付け…"}, {"zh","粘贴连接码…"} } },
            { "StEnterPw",        new Dictionary<string, string>{ {"en","⚠ Enter the remote PC password for {0} — without it the host won't share its screen."}, {"ko","⚠ {0}의 상대 PC 비밀번호를 입력하세요 — 없으면 호스트가 화면을 공유하지 않습니다."}, {"ja","⚠ {0} のリモートPCパスワードを入力してください — ないとホストは画面を共有しません。"}, {"zh","⚠ 请输入 {0} 的远程 PC 密码 — 否则主机不会共享屏幕。"} } },
            { "StNonAsciiPw",     new Dictionary<string, string>{ {"en","⚠ The password contains non-English characters. Switch your input method to English (ABC) and re-enter it."}, {"ko","⚠ 비밀번호에 비영문 문자가 있습니다. 입력기를 영문(ABC)으로 바꾸고 다시 입력하세요."}, {"ja","⚠ パスワードに非英字が含まれています。入力を英語(ABC)に切替えて再入力してください。"}, {"zh","⚠ 密码包含非英文字符。请将输入法切换为英文(ABC)后重新输入。"} } },
            { "StServerModeOn",   new Dictionary<string, string>{ {"en","Server mode ON."}, {"ko","서버 모드 ON."}, {"ja","サーバーモード ON。"}, {"zh","服务器模式 开。"} } },
            { "StServerModeOff",  new Dictionary<string, string>{ {"en","Server mode OFF."}, {"ko","서버 모드 OFF."}, {"ja","サーバーモード OFF。"}, {"zh","服务器模式 关。"} } },
            { "StRemoteCtrlOn",   new Dictionary<string, string>{ {"en","Remote control enabled."}, {"ko","원격 제어 켜짐."}, {"ja","リモート操作 有効。"}, {"zh","远程控制 已启用。"} } },
            { "StRemoteCtrlOff",  new Dictionary<string, string>{ {"en","Remote control disabled."}, {"ko","원격 제어 꺼짐."}, {"ja","リモート操作 無効。"}, {"zh","远程控制 已禁用。"} } },
            { "StConnectHostFirst", new Dictionary<string, string>{ {"en","Connect to a host first."}, {"ko","먼저 호스트에 연결하세요."}, {"ja","先にホストへ接続してください。"}, {"zh","请先连接主机。"} } },
            { "StConnectIntroFirst", new Dictionary<string, string>{ {"en","Connect to the Introducer first to refresh the peer list."}, {"ko","피어 목록을 새로고침하려면 먼저 중매 서버에 연결하세요."}, {"ja","ピア一覧を更新するには先に仲介サーバーへ接続してください。"}, {"zh","刷新对端列表前请先连接中介服务器。"} } },
            { "StRequestingHelp", new Dictionary<string, string>{ {"en","Requesting help from {0}… (they must Accept)"}, {"ko","{0}에게 도움 요청 중… (상대가 수락해야 함)"}, {"ja","{0} に支援を要求中…(相手の承諾が必要)"}, {"zh","正在向 {0} 请求帮助…(需对方接受)"} } },
            { "StFtpFailed",      new Dictionary<string, string>{ {"en","FTP discovery failed: {0}"}, {"ko","FTP 검색 실패: {0}"}, {"ja","FTP探索に失敗: {0}"}, {"zh","FTP 发现失败: {0}"} } },
            { "ConnTitle",          new Dictionary<string, string>{{"en","Connecting…"},{"ko","연결 중…"},{"ja","接続中…"},{"zh","正在连接…"}} },
            { "ConnWait",           new Dictionary<string, string>{{"en","Connecting to the host — this can take a few seconds (P2P → Relay). Please wait…"},{"ko","호스트에 연결 중입니다 — 몇 초 걸릴 수 있습니다 (P2P → Relay). 잠시 기다려 주세요…"},{"ja","ホストに接続中です — 数秒かかる場合があります (P2P → Relay)。お待ちください…"},{"zh","正在连接主机 — 可能需要几秒 (P2P → Relay)。请稍候…"}} },
            { "ConnWaitLong",       new Dictionary<string, string>{{"en","Still connecting. Many networks take 20–30 seconds, and in some cases it can take up to ~2 minutes. Please keep waiting…"},{"ko","아직 연결 중입니다. 보통 20~30초가 걸리며, 경우에 따라 최대 2분까지 걸릴 수 있습니다. 조금만 더 기다려 주세요…"},{"ja","まだ接続中です。多くの場合20〜30秒、場合によっては最大2分ほどかかることがあります。もう少しお待ちください…"},{"zh","仍在连接。多数情况需要 20–30 秒，有时最长可达约 2 分钟。请继续等待…"}} },
            { "DlgAuthFailTitle",   new Dictionary<string, string>{{"en","Incorrect password"},{"ko","비밀번호가 틀렸습니다"},{"ja","パスワードが正しくありません"},{"zh","密码不正确"}} },
            { "DlgAuthFailMsg",     new Dictionary<string, string>{{"en","The host rejected the password — the connection was closed. Please re-enter the password and try again."},{"ko","호스트가 비밀번호를 거부하여 연결이 종료되었습니다. 비밀번호를 다시 입력한 후 재시도해 주세요."},{"ja","ホストがパスワードを拒否したため、接続を終了しました。パスワードを再入力して再度お試しください。"},{"zh","主机拒绝了该密码，连接已关闭。请重新输入密码后再试。"}} },
            { "DlgHostBusyTitle",   new Dictionary<string, string>{{"en","Host is busy"},{"ko","호스트가 사용 중입니다"},{"ja","ホストは使用中です"},{"zh","主机正忙"}} },
            { "DlgHostBusyMsg",     new Dictionary<string, string>{{"en","{0} is already in a remote session with another PC, so it can serve only one viewer at a time. Please try again once it's free."},{"ko","{0}은(는) 이미 다른 PC와 원격 세션 중이라 한 번에 한 명만 접속할 수 있습니다. 세션이 끝난 후 다시 시도해 주세요."},{"ja","{0} はすでに別のPCとリモートセッション中で、同時に接続できるのは1台のみです。空いたら再度お試しください。"},{"zh","{0} 已在与另一台电脑进行远程会话，一次只能连接一个查看端。请在其空闲后重试。"}} },
            { "StHostBusy",         new Dictionary<string, string>{{"en","{0} is busy (already in a session)."},{"ko","{0}이(가) 사용 중입니다(이미 세션 중)."},{"ja","{0} は使用中です(すでにセッション中)。"},{"zh","{0} 正忙(已在会话中)。"}} },
            { "StSendingFile",      new Dictionary<string, string>{{"en","Sending {0} to the host…"},{"ko","{0}을(를) 호스트로 전송 중…"},{"ja","{0} をホストへ送信中…"},{"zh","正在向主机发送 {0}…"}} },
            { "ConnTimeoutRetry",   new Dictionary<string, string>{{"en","Connection is taking too long — disconnecting and retrying…"},{"ko","연결이 너무 오래 걸려 연결을 끊고 재시도합니다…"},{"ja","接続に時間がかかりすぎたため、切断して再試行します…"},{"zh","连接耗时过长，正在断开并重试…"}} },
            { "ConnGiveUp",         new Dictionary<string, string>{{"en","Could not connect to the host after several attempts. Please check the host is online and the password is correct."},{"ko","여러 번 시도했지만 호스트에 연결할 수 없습니다. 호스트가 온라인 상태인지, 비밀번호가 올바른지 확인해 주세요."},{"ja","数回試行しましたがホストに接続できませんでした。ホストがオンラインか、パスワードが正しいかご確認ください。"},{"zh","多次尝试后仍无法连接到主机。请检查主机是否在线以及密码是否正确。"}} },
            { "ConnGiveUpOffline",  new Dictionary<string, string>{{"en","Couldn't reach the host. It looks offline or not running RemoteViewer (or a firewall is blocking it). Make sure the other PC is on and RemoteViewer is open and connected."},{"ko","호스트에 도달하지 못했습니다. 상대 PC가 꺼져 있거나 RemoteViewer가 실행 중이 아닌 것 같습니다(또는 방화벽 차단). 상대 PC가 켜져 있고 RemoteViewer가 실행·연결된 상태인지 확인하세요."},{"ja","ホストに到達できませんでした。相手のPCがオフラインかRemoteViewerが起動していない可能性があります（またはファイアウォール）。相手PCが起動しRemoteViewerが接続済みかご確認ください。"},{"zh","无法到达主机。对方电脑可能离线或未运行 RemoteViewer（或被防火墙拦截）。请确认对方电脑已开机且 RemoteViewer 已打开并连接。"}} },
            { "ConnGiveUpNetwork",  new Dictionary<string, string>{{"en","Reached the host but couldn't establish the screen channel — likely a network/relay issue. Please try again; if it persists, the network may be blocking peer connections."},{"ko","호스트에는 도달했지만 화면 채널을 맺지 못했습니다 — 네트워크/릴레이 문제로 보입니다. 다시 시도해 주세요. 계속되면 네트워크가 P2P 연결을 차단하는 것일 수 있습니다."},{"ja","ホストには到達しましたが画面チャネルを確立できませんでした — ネットワーク/リレーの問題の可能性があります。再試行してください。続く場合はネットワークがP2P接続を遮断している可能性があります。"},{"zh","已到达主机但无法建立屏幕通道 — 可能是网络/中继问题。请重试；若持续，网络可能在阻止点对点连接。"}} },
            { "DiagTargetOnline",  new Dictionary<string, string>{{"en","• Host '{0}' IS registered (online) → the reason is likely a wrong password, its firewall, or NAT — try the password again / check the host's firewall."},{"ko","• 대상 '{0}'은(는) 등록됨(온라인) → 비밀번호 오류, 상대 방화벽, 또는 NAT 문제일 가능성. 비밀번호를 다시 확인하거나 상대 방화벽을 점검하세요."},{"ja","• ホスト '{0}' は登録済み(オンライン) → パスワード誤り/相手のファイアウォール/NATの可能性。パスワード再確認や相手のファイアウォールをご確認ください。"},{"zh","• 主机 '{0}' 已注册(在线) → 可能是密码错误、其防火墙或 NAT。请重试密码/检查主机防火墙。"}} },
            { "DiagTargetOffline", new Dictionary<string, string>{{"en","• Host '{0}' is NOT in the peer list → it's offline, not running RemoteViewer, or in a DIFFERENT group. Check it's on & connected, and that the group matches."},{"ko","• 대상 '{0}'이(가) 목록에 없음 → 오프라인이거나 RemoteViewer 미실행, 또는 그룹이 다릅니다. 켜져 있고 연결됐는지, 그룹이 같은지 확인하세요."},{"ja","• ホスト '{0}' が一覧にありません → オフライン/RemoteViewer未起動/グループ違い。起動・接続とグループ一致をご確認ください。"},{"zh","• 主机 '{0}' 不在列表中 → 离线、未运行 RemoteViewer 或组不同。请确认其已开机连接且组匹配。"}} },
            { "DiagStageAuthed",  new Dictionary<string, string>{{"en","• Got past login but no screen → a network/relay hiccup. Retry; the relay is used automatically if direct P2P fails."},{"ko","• 로그인은 지났으나 화면이 없음 → 네트워크/릴레이 일시 문제. 재시도하세요. 직접 P2P 실패 시 릴레이가 자동 사용됩니다."},{"ja","• ログインは通過したが画面なし → ネットワーク/リレーの一時的問題。再試行してください(直接P2P失敗時はリレー自動使用)。"},{"zh","• 已通过登录但无画面 → 网络/中继暂时问题。请重试(直连失败会自动使用中继)。"}} },
            { "DiagStageNoAuth",  new Dictionary<string, string>{{"en","• Never reached login → the host was unreachable (offline / firewall / wrong group), not a password problem."},{"ko","• 로그인 단계에 도달 못함 → 호스트에 아예 도달 못한 것(오프라인/방화벽/그룹 불일치)이며 비밀번호 문제가 아닙니다."},{"ja","• ログイン段階に未到達 → ホストに到達できていません(オフライン/ファイアウォール/グループ違い)。パスワードの問題ではありません。"},{"zh","• 未到达登录阶段 → 根本无法到达主机(离线/防火墙/组不同),并非密码问题。"}} },
            { "StFtpFallbackManual", new Dictionary<string, string>{ {"en","Discovery failed — using the manually entered introducer {0}…"}, {"ko","자동 검색 실패 — 수동 입력한 인트로듀서 {0} 사용…"}, {"ja","自動検索失敗 — 手動入力のイントロデューサー {0} を使用…"}, {"zh","自动发现失败 — 使用手动输入的引导服务器 {0}…"} } },
            { "DlgDiscFailTitle", new Dictionary<string, string>{{"en","Couldn't find the server"},{"ko","서버를 찾을 수 없습니다"},{"ja","サーバーが見つかりません"},{"zh","找不到服务器"}} },
            { "DlgDiscFailMsg",   new Dictionary<string, string>{{"en","Automatic server discovery failed (no internet or it's blocked). Enter the introducer address (IP or IP:port) to connect manually:"},{"ko","자동 서버 검색에 실패했습니다(인터넷이 없거나 차단됨). 수동 연결을 위해 인트로듀서 주소(IP 또는 IP:포트)를 입력하세요:"},{"ja","自動サーバー検索に失敗しました（インターネットなし、または遮断）。手動接続のためイントロデューサーのアドレス（IP または IP:ポート）を入力してください:"},{"zh","自动服务器发现失败（无网络或被拦截）。请输入引导服务器地址（IP 或 IP:端口）以手动连接:"}} },
            { "DlgConnGiveUpTitle", new Dictionary<string, string>{{"en","Couldn't connect"},{"ko","연결할 수 없습니다"},{"ja","接続できません"},{"zh","无法连接"}} },
            { "StageLookup",     new Dictionary<string, string>{{"en","① Locating the host…"},{"ko","① 호스트 찾는 중…"},{"ja","① ホストを探しています…"},{"zh","① 正在查找主机…"}} },
            { "StagePunch",      new Dictionary<string, string>{{"en","② Connecting directly (P2P)…"},{"ko","② 직접 연결 시도 중 (P2P)…"},{"ja","② 直接接続を試行中 (P2P)…"},{"zh","② 正在尝试直连 (P2P)…"}} },
            { "StageRelay",      new Dictionary<string, string>{{"en","③ Direct failed — connecting via relay…"},{"ko","③ 직접 연결 실패 — 릴레이로 연결 중…"},{"ja","③ 直接接続失敗 — リレー経由で接続中…"},{"zh","③ 直连失败 — 正在通过中继连接…"}} },
            { "StageGateway",    new Dictionary<string, string>{{"en","③ Direct paths blocked — connecting via the secure gateway (443)…"},{"ko","③ 직접 경로가 막혀 보안 게이트웨이(443)로 연결 중…"},{"ja","③ 直接経路が遮断 — セキュアゲートウェイ(443)経由で接続中…"},{"zh","③ 直连被阻断 — 正在通过安全网关(443)连接…"}} },
            { "StageAuth",       new Dictionary<string, string>{{"en","④ Authenticating…"},{"ko","④ 인증 중…"},{"ja","④ 認証中…"},{"zh","④ 正在验证…"}} },
            { "StageLoading",    new Dictionary<string, string>{{"en","⑤ Authenticated — loading the remote screen…"},{"ko","⑤ 인증 완료 — 원격 화면 받는 중…"},{"ja","⑤ 認証完了 — リモート画面を読み込み中…"},{"zh","⑤ 验证成功 — 正在加载远程屏幕…"}} },
            { "QualityStabilizing", new Dictionary<string, string>{{"en","Optimizing image quality — it will sharpen in a moment…"},{"ko","화질을 최적화하는 중입니다 — 잠시 후 선명해집니다…"},{"ja","画質を最適化中 — まもなく鮮明になります…"},{"zh","正在优化画质 — 稍后将变清晰…"}} },
            { "StatOffline",      new Dictionary<string, string>{ {"en","Offline"}, {"ko","오프라인"}, {"ja","オフライン"}, {"zh","离线"} } },
            { "StatOnline",       new Dictionary<string, string>{ {"en","Online (ready)"}, {"ko","온라인 (대기)"}, {"ja","オンライン (待機)"}, {"zh","在线 (就绪)"} } },
            { "StatConnecting",   new Dictionary<string, string>{ {"en","Connecting…"}, {"ko","연결 중…"}, {"ja","接続中…"}, {"zh","连接中…"} } },
            { "StatInSession",    new Dictionary<string, string>{ {"en","Connected to a remote PC"}, {"ko","원격 PC에 연결됨"}, {"ja","リモートPCに接続中"}, {"zh","已连接到远程电脑"} } },
            { "MyPcPrefix",       new Dictionary<string, string>{ {"en","This PC:"}, {"ko","내 PC:"}, {"ja","このPC:"}, {"zh","本机:"} } },
            { "PwSet",            new Dictionary<string, string>{ {"en","🔒 password set"}, {"ko","🔒 비밀번호 설정됨"}, {"ja","🔒 パスワード設定済み"}, {"zh","🔒 已设密码"} } },
            { "PwUnset",          new Dictionary<string, string>{ {"en","⚠ no password"}, {"ko","⚠ 비밀번호 없음"}, {"ja","⚠ パスワード未設定"}, {"zh","⚠ 未设密码"} } },
            { "GroupPrefix",      new Dictionary<string, string>{ {"en","Group:"}, {"ko","그룹:"}, {"ja","グループ:"}, {"zh","组:"} } },
            { "BtnEditMyInfo",    new Dictionary<string, string>{ {"en","Setup"}, {"ko","설정"}, {"ja","設定"}, {"zh","设置"} } },
            { "WizTitle",         new Dictionary<string, string>{ {"en","Welcome — set up this PC"}, {"ko","환영합니다 — 이 PC 설정"}, {"ja","ようこそ — このPCの設定"}, {"zh","欢迎 — 设置本机"} } },
            { "WizIntro",         new Dictionary<string, string>{ {"en","Set a name for this PC, a connection password others must enter to control it, and a group. You can change these later under Setup."}, {"ko","이 PC의 이름, 다른 사람이 이 PC를 제어할 때 입력해야 하는 연결 비밀번호, 그룹을 설정하세요. 나중에 '설정'에서 변경할 수 있습니다."}, {"ja","このPCの名前、他者が制御する際に必要な接続パスワード、グループを設定してください。後で「設定」から変更できます。"}, {"zh","为本机设置名称、他人控制本机时需输入的连接密码以及组。稍后可在“设置”中修改。"} } },
            { "WizPcName",         new Dictionary<string, string>{ {"en","PC name"}, {"ko","PC 이름"}, {"ja","PC名"}, {"zh","电脑名称"} } },
            { "WizPassword",      new Dictionary<string, string>{ {"en","Connection password"}, {"ko","연결 비밀번호"}, {"ja","接続パスワード"}, {"zh","连接密码"} } },
            { "WizShowPw",        new Dictionary<string, string>{ {"en","Show"}, {"ko","표시"}, {"ja","表示"}, {"zh","显示"} } },
            { "WizGenPw",         new Dictionary<string, string>{ {"en","Generate"}, {"ko","생성"}, {"ja","生成"}, {"zh","生成"} } },
            { "WizGroup",         new Dictionary<string, string>{ {"en","Group"}, {"ko","그룹"}, {"ja","グループ"}, {"zh","组"} } },
            { "WizPwWarn",        new Dictionary<string, string>{ {"en","Leaving the password blank means anyone who can see this PC could connect. A password is strongly recommended."}, {"ko","비밀번호를 비워두면 이 PC를 볼 수 있는 누구나 연결할 수 있습니다. 비밀번호 설정을 강력히 권장합니다."}, {"ja","パスワードを空にすると、このPCを見られる誰もが接続できてしまいます。設定を強く推奨します。"}, {"zh","留空密码意味着任何能看到本机的人都可连接。强烈建议设置密码。"} } },
            { "WizSave",          new Dictionary<string, string>{ {"en","Save"}, {"ko","저장"}, {"ja","保存"}, {"zh","保存"} } },
            { "TtShowPw",         new Dictionary<string, string>{ {"en","Show / hide the password"}, {"ko","비밀번호 보기 / 숨기기"}, {"ja","パスワードの表示 / 非表示"}, {"zh","显示 / 隐藏密码"} } },
            { "ZoomFit",          new Dictionary<string, string>{ {"en","Zoom: Fit to window"}, {"ko","확대/축소: 창에 맞춤"}, {"ja","ズーム: ウィンドウに合わせる"}, {"zh","缩放: 适应窗口"} } },
            { "ZoomActual",       new Dictionary<string, string>{ {"en","Zoom: Actual size (100%)"}, {"ko","확대/축소: 실제 크기 (100%)"}, {"ja","ズーム: 実際のサイズ (100%)"}, {"zh","缩放: 实际大小 (100%)"} } },
            { "ZoomIn",           new Dictionary<string, string>{ {"en","Zoom in (Ctrl+Wheel)"}, {"ko","확대 (Ctrl+휠)"}, {"ja","拡大 (Ctrl+ホイール)"}, {"zh","放大 (Ctrl+滚轮)"} } },
            { "ZoomOut",          new Dictionary<string, string>{ {"en","Zoom out (Ctrl+Wheel)"}, {"ko","축소 (Ctrl+휠)"}, {"ja","縮小 (Ctrl+ホイール)"}, {"zh","缩小 (Ctrl+滚轮)"} } },
            { "ClipboardSync",     new Dictionary<string, string>{ {"en","Clipboard sync"}, {"ko","클립보드 동기화"}, {"ja","クリップボード同期"}, {"zh","剪贴板同步"} } },
            { "TtClipboardSync",   new Dictionary<string, string>{ {"en","Share copied text between this PC and the remote PC."}, {"ko","복사한 텍스트를 이 PC와 원격 PC 간에 공유합니다."}, {"ja","コピーしたテキストをこのPCとリモートPC間で共有します。"}, {"zh","在本机与远程电脑之间共享复制的文本。"} } },
            { "TtCodeCopyMenu",    new Dictionary<string, string>{ {"en","Copy this PC's connect code (group · name · password) to the clipboard. Someone can paste it into 'Connect by code' to reach this PC directly, without picking it from the list."}, {"ko","이 PC의 연결 코드(그룹 · 이름 · 비밀번호)를 클립보드에 복사합니다. 상대가 '코드로 연결'에 붙여넣으면 목록에서 찾지 않고 바로 이 PC에 접속할 수 있습니다."}, {"ja","このPCの接続コード（グループ・名前・パスワード）をクリップボードにコピーします。相手が「コードで接続」に貼り付けると、一覧から選ばずに直接このPCへ接続できます。"}, {"zh","将本机的连接代码（组·名称·密码）复制到剪贴板。对方粘贴到“用代码连接”即可直接连到本机，无需在列表中查找。"} } },
            { "TtCodeConnectMenu", new Dictionary<string, string>{ {"en","Paste a connect code someone shared with you to connect to their PC immediately — no need to find it in the list or type its password separately."}, {"ko","상대가 공유한 연결 코드를 붙여넣어 그 PC에 즉시 접속합니다. 목록에서 찾거나 비밀번호를 따로 입력할 필요가 없습니다."}, {"ja","相手が共有した接続コードを貼り付けて、そのPCへすぐに接続します。一覧から探したりパスワードを別途入力する必要はありません。"}, {"zh","粘贴对方分享的连接代码，立即连接到其电脑——无需在列表中查找或另行输入密码。"} } },
            { "TtWebShareMenu",    new Dictionary<string, string>{ {"en","Share this screen through the gateway so someone can view AND control it from a web browser with nothing to install. Generates a private viewer link you can send them."}, {"ko","설치 없이 브라우저에서 이 화면을 보고 제어할 수 있도록 게이트웨이로 공유합니다. 상대에게 보낼 수 있는 전용 뷰어 링크가 생성됩니다."}, {"ja","インストール不要で、ブラウザからこの画面を閲覧・操作できるようゲートウェイ経由で共有します。相手に送れる専用ビューアーリンクを生成します。"}, {"zh","通过网关共享此屏幕，让对方无需安装即可在浏览器中查看并控制。生成可发送给对方的专属查看链接。"} } },
            { "DlgResetTitle",    new Dictionary<string, string>{ {"en","Reset Settings"}, {"ko","설정 초기화"}, {"ja","設定のリセット"}, {"zh","重置设置"} } },
            { "DlgResetMsg",      new Dictionary<string, string>{ {"en","This resets ALL settings to their defaults. Your saved values (name, password, options, etc.) will be lost and this cannot be undone. Continue?"}, {"ko","모든 설정을 기본값으로 초기화합니다. 저장된 값(이름, 비밀번호, 옵션 등)이 사라지며 되돌릴 수 없습니다. 계속할까요?"}, {"ja","すべての設定を初期値にリセットします。保存された値（名前・パスワード・オプションなど）は失われ、元に戻せません。続行しますか？"}, {"zh","这将把所有设置恢复为默认值。已保存的值（名称、密码、选项等）将丢失且无法撤销。是否继续？"} } },
            { "BtnReset",         new Dictionary<string, string>{ {"en","Reset"}, {"ko","초기화"}, {"ja","リセット"}, {"zh","重置"} } },
            { "DlgCadTitle",      new Dictionary<string, string>{ {"en","Send Ctrl+Alt+Delete"}, {"ko","Ctrl+Alt+Delete 전송"}, {"ja","Ctrl+Alt+Delete を送信"}, {"zh","发送 Ctrl+Alt+Delete"} } },
            { "DlgCadMsg",        new Dictionary<string, string>{ {"en","Ctrl+Alt+Delete reaches the host's secure desktop ONLY when the host's RemoteViewer is running as administrator (elevated). If it isn't, this does nothing on the host. Send anyway?"}, {"ko","Ctrl+Alt+Delete는 호스트의 RemoteViewer가 관리자 권한(승격)으로 실행 중일 때만 호스트의 보안 데스크톱에 전달됩니다. 그렇지 않으면 호스트에서 아무 동작도 하지 않습니다. 그래도 보낼까요?"}, {"ja","Ctrl+Alt+Delete は、ホストの RemoteViewer が管理者権限（昇格）で実行されている場合のみホストのセキュアデスクトップに届きます。そうでない場合は何も起きません。それでも送信しますか？"}, {"zh","只有当主机的 RemoteViewer 以管理员权限（提升）运行时，Ctrl+Alt+Delete 才能到达主机的安全桌面。否则在主机上不会有任何作用。仍要发送吗？"} } },
            { "Favorites",         new Dictionary<string, string>{ {"en","Favorites"}, {"ko","즐겨찾기"}, {"ja","お気に入り"}, {"zh","收藏"} } },
            { "BtnFavAdd",         new Dictionary<string, string>{ {"en","Add to Favorites"}, {"ko","즐겨찾기 추가"}, {"ja","お気に入りに追加"}, {"zh","添加到收藏夹"} } },
            { "BtnFavRemove",      new Dictionary<string, string>{ {"en","Remove"}, {"ko","제거"}, {"ja","削除"}, {"zh","移除"} } },
            { "TtFavList",         new Dictionary<string, string>{ {"en","Double-click a favorite to connect."}, {"ko","즐겨찾기를 더블클릭하면 연결됩니다."}, {"ja","お気に入りをダブルクリックで接続します。"}, {"zh","双击收藏项即可连接。"} } },
            { "StFavAdded",        new Dictionary<string, string>{ {"en","Added {0} to favorites."}, {"ko","{0}을(를) 즐겨찾기에 추가했습니다."}, {"ja","{0} をお気に入りに追加しました。"}, {"zh","已将 {0} 添加到收藏。"} } },
            { "StFavOffline",      new Dictionary<string, string>{ {"en","{0} isn't online right now."}, {"ko","{0}이(가) 지금 온라인 상태가 아닙니다."}, {"ja","{0} は現在オンラインではありません。"}, {"zh","{0} 当前不在线。"} } },
            { "StSasSent",        new Dictionary<string, string>{ {"en","Sent Ctrl+Alt+Del to the host (needs the host's SAS policy to take effect)."}, {"ko","호스트에 Ctrl+Alt+Del을 보냈습니다 (호스트의 SAS 정책이 설정돼 있어야 동작)."}, {"ja","ホストにCtrl+Alt+Delを送信しました（ホストのSASポリシーが必要）。"}, {"zh","已向主机发送 Ctrl+Alt+Del（需主机启用 SAS 策略才生效）。"} } },
            { "RestartAsAdmin",    new Dictionary<string, string>{ {"en","Restart as administrator (control UAC/installers)"}, {"ko","관리자 권한으로 재시작 (UAC/설치 창 제어)"}, {"ja","管理者として再起動 (UAC/インストーラー制御)"}, {"zh","以管理员身份重启 (控制 UAC/安装程序)"} } },
            { "HostNotAdmin",      new Dictionary<string, string>{ {"en","⚠ Not running as administrator — a remote viewer can't control UAC prompts or installers. Use “Restart as administrator” for full control."}, {"ko","⚠ 관리자 권한이 아닙니다 — 원격 뷰어가 UAC 창이나 설치 프로그램을 제어할 수 없습니다. 완전한 제어를 원하면 ‘관리자 권한으로 재시작’을 사용하세요."}, {"ja","⚠ 管理者として実行していません — リモートビューアーはUACやインストーラーを制御できません。完全な制御には「管理者として再起動」を使用してください。"}, {"zh","⚠ 未以管理员身份运行 — 远程查看端无法控制 UAC 或安装程序。如需完全控制，请使用“以管理员身份重启”。"} } },
            { "HostAdminDeclined", new Dictionary<string, string>{ {"en","Elevation was cancelled — still running as a normal user."}, {"ko","권한 상승이 취소되었습니다 — 계속 일반 권한으로 실행 중입니다."}, {"ja","昇格がキャンセルされました — 通常ユーザーのままです。"}, {"zh","已取消提权 — 仍以普通用户运行。"} } },
            { "EulaTitle",   new Dictionary<string, string>{ {"en","License Agreement"}, {"ko","사용권 계약"}, {"ja","使用許諾契約"}, {"zh","许可协议"} } },
            { "EulaAccept",  new Dictionary<string, string>{ {"en","I Agree"}, {"ko","동의합니다"}, {"ja","同意する"}, {"zh","我同意"} } },
            { "EulaDecline", new Dictionary<string, string>{ {"en","Decline & Exit"}, {"ko","거부하고 종료"}, {"ja","拒否して終了"}, {"zh","拒绝并退出"} } },
            { "TrayShow",    new Dictionary<string, string>{ {"en","Open RemoteViewer"}, {"ko","RemoteViewer 열기"}, {"ja","RemoteViewer を開く"}, {"zh","打开 RemoteViewer"} } },
            { "TrayExit",    new Dictionary<string, string>{ {"en","Exit"}, {"ko","종료"}, {"ja","終了"}, {"zh","退出"} } },
            { "TrayTip",     new Dictionary<string, string>{ {"en","RemoteViewer — running"}, {"ko","RemoteViewer — 실행 중"}, {"ja","RemoteViewer — 実行中"}, {"zh","RemoteViewer — 运行中"} } },
            { "BannerControlled", new Dictionary<string, string>{ {"en","This PC is being accessed remotely by “{0}”."}, {"ko","이 PC에 “{0}”님이 원격 접속 중입니다."}, {"ja","このPCに「{0}」がリモート接続中です。"}, {"zh","“{0}” 正在远程访问本机。"} } },
            { "ShareMonitor",   new Dictionary<string, string>{ {"en","Share monitor:"}, {"ko","공유할 모니터:"}, {"ja","共有するモニター:"}, {"zh","共享显示器:"} } },
            { "MonAll",         new Dictionary<string, string>{ {"en","All monitors"}, {"ko","모든 모니터"}, {"ja","すべてのモニター"}, {"zh","所有显示器"} } },
            { "ShortcutsTitle", new Dictionary<string, string>{ {"en","Keyboard shortcuts"}, {"ko","키보드 단축키"}, {"ja","キーボードショートカット"}, {"zh","键盘快捷键"} } },
            { "ShortcutsBody",  new Dictionary<string, string>{
                { "en","F11  —  Toggle fullscreen\nCtrl + H  —  Connection-quality HUD\nCtrl + B  —  Blackout the host screen (privacy)\nCtrl + +/−  —  Zoom in / out\nDouble-click a MultiView tile  —  focus & control it\n(Remote control turns on automatically when you connect. Send Ctrl+Alt+Del from the Remote Manager menu.)" },
                { "ko","F11  —  전체화면 전환\nCtrl + H  —  연결 품질 HUD\nCtrl + B  —  호스트 화면 가리기(프라이버시)\nCtrl + +/−  —  확대 / 축소\nMultiView 타일 더블클릭  —  포커스·제어\n(원격 제어는 연결 시 자동 활성화됩니다. Ctrl+Alt+Del은 Remote Manager 메뉴에서 전송하세요.)" },
                { "ja","F11  —  全画面切替\nCtrl + H  —  接続品質HUD\nCtrl + B  —  ホスト画面を隠す(プライバシー)\nCtrl + +/−  —  拡大 / 縮小\nMultiViewタイルをダブルクリック  —  フォーカス・操作\n(接続時にリモート操作は自動でオン。Ctrl+Alt+DelはRemote Managerメニューから送信。)" },
                { "zh","F11  —  切换全屏\nCtrl + H  —  连接质量 HUD\nCtrl + B  —  遮蔽主机屏幕(隐私)\nCtrl + +/−  —  放大 / 缩小\n双击 MultiView 平铺  —  聚焦并控制\n(连接时远程控制自动开启。Ctrl+Alt+Del 从 Remote Manager 菜单发送。)" } } },
            { "BtnTestConn", new Dictionary<string, string>{ {"en","Test connection"}, {"ko","연결 진단"}, {"ja","接続診断"}, {"zh","连接诊断"} } },
            { "TtTestConn",  new Dictionary<string, string>{ {"en","Check introducer reachability, your NAT type and relay availability."}, {"ko","인트로듀서 도달, NAT 유형, 릴레이 가용성을 점검합니다."}, {"ja","イントロデューサー到達性・NAT種別・リレー可用性を確認します。"}, {"zh","检查引导服务器可达性、NAT 类型及中继可用性。"} } },
            { "DlgDiagTitle", new Dictionary<string, string>{ {"en","Connection diagnostics"}, {"ko","연결 진단"}, {"ja","接続診断"}, {"zh","连接诊断"} } },
            { "StEncrypted", new Dictionary<string, string>{ {"en","🔒 Connection is end-to-end encrypted."}, {"ko","🔒 연결이 종단간 암호화되었습니다."}, {"ja","🔒 接続はエンドツーエンドで暗号化されています。"}, {"zh","🔒 连接已端到端加密。"} } },
            { "MenuActivate", new Dictionary<string, string>{ {"en","Activate License…"}, {"ko","라이선스 등록…"}, {"ja","ライセンス登録…"}, {"zh","激活许可证…"} } },
            { "LicLicensed", new Dictionary<string, string>{ {"en","Licensed"}, {"ko","정품 등록됨"}, {"ja","ライセンス済み"}, {"zh","已授权"} } },
            { "LicUnlicensed", new Dictionary<string, string>{ {"en","Unlicensed"}, {"ko","미등록"}, {"ja","未登録"}, {"zh","未授权"} } },
            { "LicTrialDays", new Dictionary<string, string>{ {"en","Trial {0}d"}, {"ko","체험판 {0}일"}, {"ja","体験版 {0}日"}, {"zh","试用 {0}天"} } },
            { "LicTrialExpired", new Dictionary<string, string>{ {"en","Trial expired"}, {"ko","체험 만료"}, {"ja","体験終了"}, {"zh","试用到期"} } },
            { "BtnRegister",  new Dictionary<string, string>{ {"en","Register"}, {"ko","등록"}, {"ja","登録"}, {"zh","激活"} } },
            { "MyPcTag", new Dictionary<string, string>{ {"en","(my PC)"}, {"ko","(내 PC)"}, {"ja","(このPC)"}, {"zh","(本机)"} } },
            { "LicExpired", new Dictionary<string, string>{ {"en","License expired — please renew."}, {"ko","라이선스 만료 — 갱신해 주세요."}, {"ja","ライセンス期限切れ — 更新してください。"}, {"zh","许可证已过期 — 请续订。"} } },
            { "LicWrongMachine", new Dictionary<string, string>{ {"en","License is bound to a different machine."}, {"ko","이 라이선스는 다른 PC에 등록되어 있습니다."}, {"ja","このライセンスは別のPCに登録されています。"}, {"zh","许可证已绑定到其他计算机。"} } },
            { "ActivateTitle", new Dictionary<string, string>{ {"en","Activate License"}, {"ko","라이선스 등록"}, {"ja","ライセンス登録"}, {"zh","激活许可证"} } },
            { "ActivatePrompt", new Dictionary<string, string>{ {"en","Paste your license key:"}, {"ko","라이선스 키를 붙여넣으세요:"}, {"ja","ライセンスキーを貼り付けてください:"}, {"zh","请粘贴您的许可证密钥:"} } },
            { "ActivateOk", new Dictionary<string, string>{ {"en","License activated. Thank you!"}, {"ko","라이선스가 등록되었습니다. 감사합니다!"}, {"ja","ライセンスを登録しました。ありがとうございます!"}, {"zh","许可证已激活,谢谢!"} } },
            { "ActivateBad", new Dictionary<string, string>{ {"en","That license key is not valid."}, {"ko","유효하지 않은 라이선스 키입니다."}, {"ja","無効なライセンスキーです。"}, {"zh","许可证密钥无效。"} } },
            { "Btn.Activate", new Dictionary<string, string>{ {"en","Activate"}, {"ko","등록"}, {"ja","登録"}, {"zh","激活"} } },
            { "MachineIdLbl", new Dictionary<string, string>{ {"en","This machine ID:"}, {"ko","이 PC ID:"}, {"ja","このPCのID:"}, {"zh","本机 ID:"} } },
            { "SecTitle", new Dictionary<string, string>{ {"en","Session security"}, {"ko","세션 보안"}, {"ja","セッションセキュリティ"}, {"zh","会话安全"} } },
            { "SecIdle", new Dictionary<string, string>{ {"en","Auto-disconnect idle viewer after (min, 0=off):"}, {"ko","유휴 뷰어 자동 끊기(분, 0=사용안함):"}, {"ja","アイドル切断(分, 0=無効):"}, {"zh","空闲自动断开(分钟,0=关闭):"} } },
            { "SecOtc", new Dictionary<string, string>{ {"en","Require a one-time access code (instead of the fixed password)"}, {"ko","일회용 접속 코드 요구(고정 암호 대신)"}, {"ja","ワンタイム接続コードを要求(固定パスワードの代わり)"}, {"zh","要求一次性访问码(替代固定密码)"} } },
            { "SecGenOtc", new Dictionary<string, string>{ {"en","Generate code"}, {"ko","코드 생성"}, {"ja","コード生成"}, {"zh","生成访问码"} } },
            { "OtcGenerated", new Dictionary<string, string>{ {"en","One-time code:"}, {"ko","일회용 코드:"}, {"ja","ワンタイムコード:"}, {"zh","一次性访问码:"} } },
            { "SecAllow", new Dictionary<string, string>{ {"en","Only allow these viewer names (one per line):"}, {"ko","허용된 뷰어 이름만(한 줄에 하나):"}, {"ja","許可するビューア名のみ(1行に1件):"}, {"zh","仅允许这些查看端名称(每行一个):"} } },
            { "SecAudit", new Dictionary<string, string>{ {"en","Keep a connection audit log"}, {"ko","접속 감사 로그 기록"}, {"ja","接続監査ログを記録"}, {"zh","记录连接审计日志"} } },
            { "SecApproval", new Dictionary<string, string>{ {"en","Ask me to approve each incoming connection"}, {"ko","접속마다 내 승인 요구"}, {"ja","接続ごとに承認を求める"}, {"zh","每次连接需我批准"} } },
            { "SecLockInput", new Dictionary<string, string>{ {"en","Lock this PC's keyboard/mouse while the screen is blacked out"}, {"ko","화면 블랙아웃 중 이 PC의 키보드·마우스 잠금"}, {"ja","画面ブラックアウト中はキーボード/マウスをロック"}, {"zh","黑屏期间锁定本机键鼠"} } },
            { "SecLockEnd", new Dictionary<string, string>{ {"en","Lock this PC's screen after an unattended session ends"}, {"ko","무인 세션 종료 시 이 PC 화면 잠금"}, {"ja","無人セッション終了時に画面をロック"}, {"zh","无人会话结束后锁定本机屏幕"} } },
            { "ApproveWaiting", new Dictionary<string, string>{ {"en","The viewer is waiting until you respond."}, {"ko","허용하실 때까지 상대는 대기합니다."}, {"ja","応答するまで相手は待機します。"}, {"zh","在您响应之前对方将等待。"} } },
            { "UnattendedChk", new Dictionary<string, string>{ {"en","Unattended access (no one is at this PC)"}, {"ko","무인 접속 허용 (이 PC에 사람이 없음)"}, {"ja","無人アクセス(このPCに人がいない)"}, {"zh","无人值守访问(本机无人)"} } },
            { "MultiSessionChk", new Dictionary<string, string>{ {"en","Allow multiple/concurrent connections (stay in peer lists while in use)"}, {"ko","다중 동시 접속 허용 (사용 중에도 목록에 계속 표시)"}, {"ja","複数同時接続を許可(使用中もリストに表示)"}, {"zh","允许多个并发连接(使用中仍显示在列表)"} } },
            { "TtMultiSession", new Dictionary<string, string>{ {"en","For a host that can serve several users at once (e.g. a multi-session Linux box). When off, this PC hides from other lists while it's in a session to prevent mis-connects."}, {"ko","여러 사용자를 동시에 서빙할 수 있는 호스트용(예: 다중 세션 리눅스). 꺼져 있으면 세션 중 다른 목록에서 숨겨져 오접속을 막습니다."}, {"ja","複数ユーザーを同時に処理できるホスト用(例:マルチセッションLinux)。オフの場合、セッション中は他のリストから非表示になり誤接続を防ぎます。"}, {"zh","适用于可同时服务多个用户的主机(如多会话Linux)。关闭时，会话期间从其他列表中隐藏以防误连接。"} } },
            { "ApproveTitle", new Dictionary<string, string>{ {"en","Allow connection?"}, {"ko","접속을 허용할까요?"}, {"ja","接続を許可しますか?"}, {"zh","允许连接吗?"} } },
            { "ApproveMsg", new Dictionary<string, string>{ {"en","“{0}” wants to view and control this PC."}, {"ko","“{0}” 님이 이 PC를 보고 제어하려 합니다."}, {"ja","「{0}」がこのPCを表示・操作しようとしています。"}, {"zh","“{0}” 想要查看并控制本机。"} } },
            { "ApproveCountdown", new Dictionary<string, string>{ {"en","Auto-deny in {0}s"}, {"ko","{0}초 후 자동 거부"}, {"ja","{0}秒後に自動拒否"}, {"zh","{0} 秒后自动拒绝"} } },
            { "BtnDeny", new Dictionary<string, string>{ {"en","Deny"}, {"ko","거부"}, {"ja","拒否"}, {"zh","拒绝"} } },
            { "SecViewLog", new Dictionary<string, string>{ {"en","View audit log"}, {"ko","감사 로그 보기"}, {"ja","監査ログを表示"}, {"zh","查看审计日志"} } },
            { "HostMonitor", new Dictionary<string, string>{ {"en","Host monitor"}, {"ko","호스트 모니터"}, {"ja","ホストのモニター"}, {"zh","主控端显示器"} } },
            { "BlackoutHost", new Dictionary<string, string>{ {"en","Host screen blackout"}, {"ko","호스트 화면 블랙아웃"}, {"ja","ホスト画面のブラックアウト"}, {"zh","主控端黑屏"} } },
            { "QualityHud", new Dictionary<string, string>{ {"en","Connection quality HUD"}, {"ko","연결 품질 표시(HUD)"}, {"ja","接続品質HUD"}, {"zh","连接质量 HUD"} } },
            { "BtnOpenFolder", new Dictionary<string, string>{ {"en","Open folder"}, {"ko","폴더 열기"}, {"ja","フォルダを開く"}, {"zh","打开文件夹"} } },
            { "MenuTelemetry", new Dictionary<string, string>{ {"en","Usage statistics…"}, {"ko","사용 통계…"}, {"ja","使用統計…"}, {"zh","使用统计…"} } },
            { "TelemetryTitle", new Dictionary<string, string>{ {"en","Usage statistics & crash reports"}, {"ko","사용 통계 및 오류 보고"}, {"ja","使用統計とクラッシュ報告"}, {"zh","使用统计与崩溃报告"} } },
            { "TelemetryExplain", new Dictionary<string, string>{ {"en","Help improve RemoteViewer by sending anonymous usage and crash data. This never includes screen content, passwords, file names, peer names, or IP addresses — only an anonymized install id, app version, OS, event counts, and crash summaries. Off by default; you can turn it off anytime."}, {"ko","익명 사용·오류 데이터를 보내 RemoteViewer 개선에 참여합니다. 화면 내용·비밀번호·파일명·상대 이름·IP는 전혀 포함되지 않으며, 익명 설치 ID·앱 버전·OS·이벤트 횟수·오류 요약만 보냅니다. 기본은 꺼짐이며 언제든 끌 수 있습니다."}, {"ja","匿名の使用・クラッシュデータを送信して改善に協力します。画面内容・パスワード・ファイル名・相手名・IPは一切含まず、匿名インストールID・バージョン・OS・イベント数・クラッシュ要約のみ。既定はオフ。"}, {"zh","发送匿名使用与崩溃数据以帮助改进。绝不包含屏幕内容、密码、文件名、对端名称或 IP,仅含匿名安装 ID、版本、系统、事件计数与崩溃摘要。默认关闭。"} } },
            { "TelemetryEnable", new Dictionary<string, string>{ {"en","Send anonymous usage & crash data"}, {"ko","익명 사용·오류 데이터 보내기"}, {"ja","匿名の使用・クラッシュデータを送信"}, {"zh","发送匿名使用与崩溃数据"} } },
            { "TelemetryEndpointLbl", new Dictionary<string, string>{ {"en","Endpoint (blank = local file only):"}, {"ko","엔드포인트(비우면 로컬 파일만):"}, {"ja","エンドポイント(空=ローカルのみ):"}, {"zh","端点(留空=仅本地):"} } },
            { "TelemetryViewData", new Dictionary<string, string>{ {"en","View collected data"}, {"ko","수집 데이터 보기"}, {"ja","収集データを表示"}, {"zh","查看已收集数据"} } },
            { "HelpMenu", new Dictionary<string, string>{ {"en","Help"}, {"ko","도움말"}, {"ja","ヘルプ"}, {"zh","帮助"} } },
            { "MenuManual", new Dictionary<string, string>{ {"en","Manual"}, {"ko","사용 설명서"}, {"ja","マニュアル"}, {"zh","手册"} } },
            { "MenuLicense", new Dictionary<string, string>{ {"en","License"}, {"ko","사용권 계약"}, {"ja","使用許諾"}, {"zh","许可协议"} } },
            { "MenuAbout", new Dictionary<string, string>{ {"en","About"}, {"ko","정보"}, {"ja","情報"}, {"zh","关于"} } },
            { "TitleManual", new Dictionary<string, string>{ {"en","RemoteViewer — Manual"}, {"ko","RemoteViewer — 사용 설명서"}, {"ja","RemoteViewer — マニュアル"}, {"zh","RemoteViewer — 手册"} } },
            { "TitleAbout", new Dictionary<string, string>{ {"en","About RemoteViewer"}, {"ko","RemoteViewer 정보"}, {"ja","RemoteViewer について"}, {"zh","关于 RemoteViewer"} } },
            { "AboutVersion", new Dictionary<string, string>{ {"en","Version"}, {"ko","버전"}, {"ja","バージョン"}, {"zh","版本"} } },
            { "AboutDeveloper", new Dictionary<string, string>{ {"en","Developer"}, {"ko","개발자"}, {"ja","開発者"}, {"zh","开发者"} } },
            { "AboutContact", new Dictionary<string, string>{ {"en","Contact"}, {"ko","연락처"}, {"ja","連絡先"}, {"zh","联系方式"} } },
            { "AboutHomepage", new Dictionary<string, string>{ {"en","Homepage"}, {"ko","홈페이지"}, {"ja","ホームページ"}, {"zh","主页"} } },
        };
    }
}
