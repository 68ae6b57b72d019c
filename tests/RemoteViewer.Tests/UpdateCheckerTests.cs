/*
 * Tests UpdateChecker against a local HttpListener that serves the bytes the _files map holds for
 * a path, or 404. The constructor points RV_UPDATE_URL at the served manifest and RV_UPDATE_PUBKEY
 * at the public half of a fresh P-256 key, and Dispose clears both. Serve rewrites the manifest,
 * signed, unsigned or signed over another URL, so each CheckAsync call sees the manifest written
 * last.
 */
using System.Net;
using System.Security.Cryptography;
using System.Text;
using RemoteViewer.Client.Services;

namespace RemoteViewer.Tests;

/// <summary>UpdateChecker against manifests served on 127.0.0.1, signed with a test key given through RV_UPDATE_PUBKEY.</summary>
public class UpdateCheckerTests : IDisposable
{
    private readonly HttpListener _http = new();
    private readonly string _base;
    private readonly Dictionary<string, byte[]> _files = new();
    /// <summary>
    /// Its public key, as base64 SubjectPublicKeyInfo, is what the checker receives through
    /// RV_UPDATE_PUBKEY.
    /// </summary>
    private readonly ECDsa _key = ECDsa.Create(ECCurve.NamedCurves.nistP256);

    public UpdateCheckerTests()
    {
        int port = FreePort();
        _base = $"http://127.0.0.1:{port}/";
        _http.Prefixes.Add(_base);
        _http.Start();
        // The accept loop ends when Stop makes GetContextAsync throw.
        _ = Task.Run(async () =>
        {
            while (_http.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _http.GetContextAsync(); } catch { return; }
                if (_files.TryGetValue(ctx.Request.Url!.AbsolutePath, out var body))
                    await ctx.Response.OutputStream.WriteAsync(body);
                else ctx.Response.StatusCode = 404;
                ctx.Response.Close();
            }
        });
        Environment.SetEnvironmentVariable("RV_UPDATE_URL", _base + "version-linux.json");
        Environment.SetEnvironmentVariable("RV_UPDATE_PUBKEY", Convert.ToBase64String(_key.ExportSubjectPublicKeyInfo()));
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("RV_UPDATE_URL", null);
        Environment.SetEnvironmentVariable("RV_UPDATE_PUBKEY", null);
        _http.Stop();
        _key.Dispose();
    }

    private static int FreePort()
    {
        var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    private void Serve(string version, long signedAt, bool sign = true, string? signedUrl = null)
    {
        string url = _base + "RemoteViewer-" + version + ".bin";
        string sha = UpdateSignature.Sha256Hex(Encoding.UTF8.GetBytes("build " + version));
        // The signature covers version, URL, hash and signedAt; with sign false the sig field is
        // empty, and signedUrl signs a URL other than the one the manifest lists.
        string sig = sign ? UpdateSignature.Sign(version, signedUrl ?? url, sha, signedAt, _key) : "";
        string json = $$"""{"version":"{{version}}","url":"{{url}}","notes":"n","sha256":"{{sha}}","sig":"{{sig}}","signedAt":{{signedAt}}}""";
        _files["/version-linux.json"] = Encoding.UTF8.GetBytes(json);
    }

    [Fact]
    public async Task Offers_only_a_newer_signed_manifest_and_refuses_a_rollback()
    {
        Directory.CreateDirectory(TestProfile.AppDir);

        // Refused in turn: no signature, a signature over another URL, and an old version number.
        Serve("900.1", 2000, sign: false);
        Assert.Null(await UpdateChecker.CheckAsync());
        Serve("900.1", 2000, signedUrl: "http://elsewhere.invalid/x.bin");
        Assert.Null(await UpdateChecker.CheckAsync());
        Serve("0.0.1", 2000);
        Assert.Null(await UpdateChecker.CheckAsync());

        // The first valid manifest is offered with its parsed version and its download URL.
        Serve("900.1", 2000);
        var info = await UpdateChecker.CheckAsync();
        Assert.NotNull(info);
        Assert.Equal(new Version(900, 1), info!.Version);
        Assert.Equal(_base + "RemoteViewer-900.1.bin", info.DownloadUrl);

        Serve("900.2", 1000);   // validly signed, but older than the grant already accepted
        Assert.Null(await UpdateChecker.CheckAsync());
    }

    [Fact]
    public async Task Download_keeps_a_matching_file_and_deletes_one_that_differs()
    {
        byte[] body = Encoding.UTF8.GetBytes("the update");
        _files["/rv-update-test.bin"] = body;
        // The expected hash is given in upper case and the download still matches, so hex case
        // does not matter.
        string? file = await UpdateChecker.DownloadAsync(_base + "rv-update-test.bin", UpdateSignature.Sha256Hex(body).ToUpperInvariant());
        Assert.NotNull(file);
        Assert.Equal(body, File.ReadAllBytes(file!));

        // A hash of 64 zeros does not match this body; the call returns null, and the file kept by
        // the first download no longer exists afterwards.
        string? bad = await UpdateChecker.DownloadAsync(_base + "rv-update-test.bin", new string('0', 64));
        Assert.Null(bad);
        Assert.False(File.Exists(file));
    }
}
