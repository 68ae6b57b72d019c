using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace RemoteViewer.Client.Services;

/// <summary>
/// Update check: fetches the per-OS version manifest and, if a newer Version is available,
/// returns its info to the UI (*not* applied nor relaunched automatically). Any exception =
/// silent no-op (won't disrupt the core connection flow).
/// </summary>
public static class UpdateChecker
{
    /// <summary>
    /// Updater feed directory: version.json (Windows), version-mac.json (macOS) and
    /// version-linux.json (Linux). Env RV_UPDATE_URL overrides the default manifest URL.
    /// </summary>
    public const string FeedDir = "https://rv-feed.example/rv/";
    /// <summary>
    /// Picks the feed file by the running OS; any platform that is neither Linux nor macOS falls
    /// back to version.json.
    /// </summary>
    public static string DefaultManifestUrl =>
        FeedDir + (OperatingSystem.IsLinux() ? "version-linux.json"
                  : OperatingSystem.IsMacOS() ? "version-mac.json"
                  : "version.json");

    public static string ManifestUrl
    {
        get
        {
            string? env = Environment.GetEnvironmentVariable("RV_UPDATE_URL");
            // A blank or whitespace-only RV_UPDATE_URL counts as unset, so the default feed is
            // used.
            return !string.IsNullOrWhiteSpace(env) ? env : DefaultManifestUrl;
        }
    }

    /// <summary>
    /// Entry assembly version (1.0.0.0 if unavailable), compared against the
    /// server manifest's version.
    /// </summary>
    public static Version Current => Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0, 0);
    public static string CurrentText
    {
        get
        {
            Version v = Current;
            return (v.Build < 0) ? $"{v.Major}.{v.Minor}" : ((v.Revision <= 0) ? $"{v.Major}.{v.Minor}.{v.Build}" : $"{v.Major}.{v.Minor}.{v.Build}.{v.Revision}");
        }
    }

    /// <summary>
    /// Returns null when the feed is unreachable, malformed, not newer than Current or fails
    /// verification; callers see no exceptions.
    /// </summary>
    public static async Task<UpdateInfo?> CheckAsync()
    {
        string url = ManifestUrl;
        if (string.IsNullOrWhiteSpace(url)) return null;
        try
        {
            using HttpClient http = new() { Timeout = TimeSpan.FromSeconds(10) };
            string json = await http.GetStringAsync(url);
            using JsonDocument doc = JsonDocument.Parse(json);
            JsonElement r = doc.RootElement;
            // A missing "version" or "url" property throws here and lands in the catch, so such
            // manifests are ignored.
            string? v = r.GetProperty("version").GetString();
            string? dl = r.GetProperty("url").GetString();
            string? notes = r.TryGetProperty("notes", out JsonElement n) ? n.GetString() : null;
            // Optional fields: SHA-256 of the asset + signature. While verification is enabled
            // below, entries without them are rejected.
            string? sha256 = r.TryGetProperty("sha256", out JsonElement s) ? s.GetString() : null;
            string? sig = r.TryGetProperty("sig", out JsonElement g) ? g.GetString() : null;
            // A missing or non-integer signedAt becomes 0, which the signed path below rejects.
            long signedAt = r.TryGetProperty("signedAt", out JsonElement sa) && sa.TryGetInt64(out long sv) ? sv : 0;
            // Equal or older versions return null, so reinstalling the running release is never
            // offered.
            if (!Version.TryParse(v, out Version? remote) || string.IsNullOrEmpty(dl) || remote <= Current) return null;
            if (UpdateSignature.Enabled)
            {
                // The strings passed to Verify are exactly the manifest values, so the signer must
                // sign the same version and url text byte for byte; only the hash is lowercased in
                // the payload.
                if (string.IsNullOrEmpty(sha256) || string.IsNullOrEmpty(sig) || signedAt <= 0
                    || !UpdateSignature.Verify(v!, dl!, sha256!, signedAt, sig!, UpdateSignature.PublicKeyB64)) return null;
                // Anti-rollback: a valid-but-OLDER signed grant is rejected. Compared against the
                // persisted trusted timestamp, which is itself bound into the signed payload.
                if (signedAt < ReadTrustedTimestamp()) return null;
                // The timestamp is stored only after a successful signature check, so an unsigned
                // manifest can never raise it; an equal timestamp still passes.
                WriteTrustedTimestamp(signedAt);
            }
            return new UpdateInfo(remote, dl!, notes, sha256);
        }
        catch { /* silent no-op */ }
        return null;
    }

    /// <summary>
    /// Downloads the asset to temp. When <paramref name="expectedSha256"/> is provided,
    /// the file's SHA-256 MUST match it (case-insensitive, hex) or the file is deleted and
    /// the method returns <c>null</c>.
    /// </summary>
    public static async Task<string?> DownloadAsync(string url, string? expectedSha256 = null, IProgress<double>? progress = null)
    {
        try
        {
            // The file name comes from the URL path only, so query strings never reach the temp
            // file name; a path ending in "/" yields an empty name and the fallback.
            string name = Path.GetFileName(new Uri(url).LocalPath);
            if (string.IsNullOrEmpty(name)) name = "RemoteViewer-update";
            string file = Path.Combine(Path.GetTempPath(), name);
            using HttpClient http = new();
            using HttpResponseMessage resp = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
            resp.EnsureSuccessStatusCode();
            // A missing Content-Length gives -1 and disables progress reporting rather than
            // dividing by zero.
            long total = resp.Content.Headers.ContentLength ?? -1;
            await using (Stream src = await resp.Content.ReadAsStreamAsync())
            await using (FileStream dst = File.Create(file))
            {
                byte[] buf = new byte[81920];
                long done = 0;
                int read;
                while ((read = await src.ReadAsync(buf)) > 0)
                {
                    await dst.WriteAsync(buf.AsMemory(0, read));
                    done += read;
                    // Reports a percentage, e.g. 40960 of 81920 bytes gives 50.0.
                    if (total > 0) progress?.Report(done * 100.0 / total);
                }
            }
            // Verify integrity BEFORE running: if a manifest provided a hash and the file's hash
            // doesn't match, the bytes were tampered with or replaced in transit → refuse to run.
            if (!string.IsNullOrEmpty(expectedSha256)
                && !string.Equals(UpdateSignature.Sha256HexFile(file), expectedSha256.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                // Delete failures are ignored; the null return alone tells the caller the file
                // must not be used.
                try { File.Delete(file); } catch { }
                return null;
            }
            return file;
        }
        catch { return null; }
    }

    // ---- Anti-rollback: last manifest timestamp accepted (bound into the signed payload). ----
    private static string TrustedTsPath() => Path.Combine(AppPaths.RoamingDir(), "update-ts");
    private static long ReadTrustedTimestamp()
    {
        // A missing, unreadable or non-numeric file reads as 0, which accepts any positive
        // signedAt.
        try { return long.TryParse(File.ReadAllText(TrustedTsPath()).Trim(), out long v) ? v : 0; } catch { return 0; }
    }
    private static void WriteTrustedTimestamp(long ts)
    {
        // Write failures are swallowed, so the rollback floor may silently stay at its old value.
        try { File.WriteAllText(TrustedTsPath(), ts.ToString()); } catch { }
    }
}

/// <summary>
/// ECDSA P-256 / SHA-256 verification for update manifests. Each release carries a
/// signature over the canonical payload:
///   "RVUPD2\n" + version + "\n" + url + "\n" + sha256 + "\n" + signedAt
/// While a public key is available, manifests whose signature is missing or invalid
/// are rejected.
/// </summary>
public static class UpdateSignature
{
    /// <summary>
    /// Embedded public verification key (SubjectPublicKeyInfo DER, base64). Public material:
    /// it only lets clients *verify* updates.
    /// </summary>
    public const string EmbeddedPublicKeyB64 = "MFkwEwYHKoZIzj0CAQYIKoZIzj0DAQcDQgAEtGJhxGQ0wCLXfXQ8sTSFxpDs2eB++FAW1yL41qqPjLWG1ZibKjaKixrtmZ8e3dXy1H7x68cKrhU6h7eDCIlg6w==";

    /// <summary>Embedded key; `RV_UPDATE_PUBKEY` override wins.</summary>
    public static string? PublicKeyB64
    {
        get
        {
            string? env = Environment.GetEnvironmentVariable("RV_UPDATE_PUBKEY");
            if (!string.IsNullOrWhiteSpace(env)) return env.Trim();
            // An environment key takes precedence over the embedded one; Enabled is false only
            // when both are empty.
            return EmbeddedPublicKeyB64.Length > 0 ? EmbeddedPublicKeyB64 : null;
        }
    }

    /// <summary>
    /// While Enabled is true, CheckAsync rejects every manifest lacking sha256, sig or a positive
    /// signedAt.
    /// </summary>
    public static bool Enabled => PublicKeyB64 is not null;

    /// <summary>Canonical text that the release signs.</summary>
    public static string CanonicalPayload(string version, string url, string sha256Hex, long signedAt)
        => $"RVUPD2\n{version}\n{url}\n{sha256Hex.ToLowerInvariant()}\n{signedAt}";

    /// <summary>
    /// Lowercase hex keeps the result in the same form CanonicalPayload signs.
    /// </summary>
    public static string Sha256Hex(byte[] bytes)
        => Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(bytes)).ToLowerInvariant();

    /// <summary>
    /// Reads the whole file into memory before hashing.
    /// </summary>
    public static string Sha256HexFile(string path) => Sha256Hex(File.ReadAllBytes(path));

    public static bool Verify(string version, string url, string sha256Hex, long signedAt, string signatureB64, string publicKeyB64)
    {
        try
        {
            using ECDsa ec = ECDsa.Create();
            // Any bad base64 or key format throws and is reported as a failed verification rather
            // than an exception.
            ec.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKeyB64), out _);
            byte[] data = Encoding.UTF8.GetBytes(CanonicalPayload(version, url, sha256Hex, signedAt));
            return ec.VerifyData(data, Convert.FromBase64String(signatureB64), HashAlgorithmName.SHA256);
        }
        catch { return false; }
    }

    /// <summary>Sign with an ECDSA P-256 private key (SHA-256). Returns base64 signature.</summary>
    public static string Sign(string version, string url, string sha256Hex, long signedAt, ECDsa privateKey)
    {
        byte[] data = Encoding.UTF8.GetBytes(CanonicalPayload(version, url, sha256Hex, signedAt));
        return Convert.ToBase64String(privateKey.SignData(data, HashAlgorithmName.SHA256));
    }
}
