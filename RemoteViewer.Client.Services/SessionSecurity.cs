using System.Security.Cryptography;
using System.Text;

namespace RemoteViewer.Client.Services;

/// <summary>Host-side access control. Policies: viewer-name allow-list, a per-session one-time
/// 6-digit code (blocks guessing), session idle timeout, and an append-only local audit log.
/// The effective shared secret becomes the one-time code when RequireOneTimeCode is on
/// (otherwise the operator share-password).</summary>
public sealed class SessionSecurity
{
    private readonly object _gate = new();
    /// <summary>
    /// Names compare ignoring case, and both stored and looked-up names are trimmed.
    /// </summary>
    private readonly HashSet<string> _allowed = new(StringComparer.OrdinalIgnoreCase);
    private string? _code;
    private DateTime _codeExpiresUtc = DateTime.MinValue;
    private readonly string _auditPath;

    public SessionSecurity()
    {
        var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RemoteViewer");
        try { Directory.CreateDirectory(dir); } catch { }
        _auditPath = Path.Combine(dir, "audit.log");
    }

    public bool UseAllowList { get; set; }
    public bool RequireOneTimeCode { get; set; }
    public int IdleDisconnectMinutes { get; set; }
    /// <summary>Whether session entries / lifecycle events are written to the local audit log.
    /// Default on.</summary>
    public bool AuditLogEnabled { get; set; } = true;

    public bool RequiresAuth => UseAllowList || RequireOneTimeCode;

    public void SetAllowList(string raw)
    {
        lock (_gate)
        {
            _allowed.Clear();
            // Entries may be separated by newlines, semicolons or commas; blank entries are
            // dropped.
            foreach (var n in (raw ?? "").Split(new[] { '\n', '\r', ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
                if (n.Trim().Length > 0) _allowed.Add(n.Trim());
        }
    }
    public bool IsAllowed(string viewerName) { if (!UseAllowList) return true; lock (_gate) return _allowed.Contains((viewerName ?? "").Trim()); }

    /// <summary>
    /// An expired code reads as null even though it is still stored.
    /// </summary>
    public string? CurrentCode { get { lock (_gate) return _code != null && DateTime.UtcNow <= _codeExpiresUtc ? _code : null; } }
    public DateTime CodeExpiresUtc { get { lock (_gate) return _codeExpiresUtc; } }
    public string GenerateCode(int validMinutes = 10)
    {
        // Six digits with leading zeros kept, e.g. 42 becomes 000042.
        var code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
        // Validity is at least one minute, though the audit line logs the value as passed.
        lock (_gate) { _code = code; _codeExpiresUtc = DateTime.UtcNow.AddMinutes(Math.Max(1, validMinutes)); }
        Audit("code", $"one-time code generated (valid {validMinutes}m)");
        return code;
    }
    public void ClearCode() { lock (_gate) { _code = null; _codeExpiresUtc = DateTime.MinValue; } }

    /// <summary>The secret the host asks the viewer for (verified code path, else the password).</summary>
    public string EffectiveSecret(string hostPassword)
    {
        if (RequireOneTimeCode)
        {
            var c = CurrentCode;
            // With the code required but none active, a fresh random string is returned so no
            // input from the viewer can match.
            return c ?? "\0nocode\0" + Guid.NewGuid().ToString("N"); // never matches a real code when none is active
        }
        return hostPassword ?? string.Empty;
    }

    /// <summary>Raised after every Audit write with the formatted log line.</summary>
    public event Action<string>? Logged;

    public void Audit(string kind, string detail)
    {
        if (!AuditLogEnabled)
            return;

        var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}\t{kind}\t{detail}";
        // Audit failures are swallowed so logging can never break a session; the lock serialises
        // file appends.
        try { lock (_gate) File.AppendAllText(_auditPath, line + Environment.NewLine, Encoding.UTF8); } catch { }
        try { Logged?.Invoke(line); } catch { }
    }
    public string AuditPath => _auditPath;
    public IReadOnlyList<string> RecentAudit(int max = 200)
    {
        try
        {
            if (!File.Exists(_auditPath)) return Array.Empty<string>();
            // Keeps only the last max lines, e.g. 500 lines with max 200 yields lines 301 to 500.
            lock (_gate) { var all = File.ReadAllLines(_auditPath); return all.Length <= max ? all : all[^max..]; }
        }
        catch { return Array.Empty<string>(); }
    }
}
