using System.Buffers.Binary;
using System.Security.Cryptography;
using System.Text;

namespace RemoteViewer.Client.Services;

/// <summary>AES‑256‑GCM per‑session payload encryption. Layout of an encrypted frame:
///     [12‑byte nonce][ciphertext][16‑byte tag]
/// The nonce is `random prefix (4B) ‖ monotonic counter (8B)` so a (key, nonce) pair is
/// never repeated.
///
/// The key is set via <see cref="SetSessionKey"/>; until then <see cref="Encrypt"/> throws
/// and <see cref="Decrypt"/> returns null.</summary>
public sealed class PeerCrypto
{
    /// <summary>
    /// Key is copied on install, so later changes to the caller's array do not affect encryption.
    /// </summary>
    private byte[]? _sessionKey;
    // 4‑byte random prefix per PeerCrypto instance avoids nonce reuse across process restarts
    // while keeping the counter portion small (8B = 2^64 frames per session).
    private readonly byte[] _sendPrefix = RandomNumberGenerator.GetBytes(4);
    /// <summary>
    /// The counter is incremented before use, so the first frame carries 1 and no frame uses 0.
    /// </summary>
    private long _sendCounter;

    public bool Ready => _sessionKey != null;

    /// <summary>Install the session key (32 bytes). Throws if the key is null or not
    /// 32 bytes long.</summary>
    public void SetSessionKey(byte[] key)
    {
        if (key == null || key.Length != 32) throw new ArgumentException("session key must be 32 bytes", nameof(key));
        _sessionKey = (byte[])key.Clone();
    }

    /// <summary>Encrypt a plaintext payload into the wire format described in the class
    /// doc. Throws if no session key has been installed.</summary>
    public byte[] Encrypt(byte[] plaintext)
    {
        var key = _sessionKey ?? throw new InvalidOperationException("session key not established");
        var nonce = new byte[12];
        Buffer.BlockCopy(_sendPrefix, 0, nonce, 0, 4);
        // Interlocked makes concurrent Encrypt calls get distinct counters and therefore distinct
        // nonces under one key.
        BinaryPrimitives.WriteInt64LittleEndian(nonce.AsSpan(4), Interlocked.Increment(ref _sendCounter));

        var cipher = new byte[plaintext.Length];
        var tag = new byte[16];
        // A new AesGcm per call with a 16-byte tag; this must match the 16-byte tag the wire
        // layout and Decrypt expect.
        using var aesGcm = new AesGcm(key, 16);
        aesGcm.Encrypt(nonce, plaintext, cipher, tag);

        // Output is always 28 bytes longer than the plaintext: 12 nonce plus 16 tag.
        var blob = new byte[12 + cipher.Length + 16];
        Buffer.BlockCopy(nonce, 0, blob, 0, 12);
        Buffer.BlockCopy(cipher, 0, blob, 12, cipher.Length);
        Buffer.BlockCopy(tag, 0, blob, 12 + cipher.Length, 16);
        return blob;
    }

    /// <summary>Decrypt a wire blob. Returns null on any error (auth failure, short input,
    /// key missing). A null verdict means the peer should drop the frame — never crash.</summary>
    public byte[]? Decrypt(byte[] blob)
    {
        var key = _sessionKey;
        // 28 bytes is the minimum: an empty plaintext still carries nonce and tag.
        if (key == null || blob.Length < 12 + 16) return null;
        try
        {
            var nonce = new byte[12];
            Buffer.BlockCopy(blob, 0, nonce, 0, 12);
            int cipherLen = blob.Length - 12 - 16;
            var cipher = new byte[cipherLen];
            Buffer.BlockCopy(blob, 12, cipher, 0, cipherLen);
            var tag = new byte[16];
            Buffer.BlockCopy(blob, 12 + cipherLen, tag, 0, 16);
            var plain = new byte[cipherLen];
            using var aesGcm = new AesGcm(key, 16);
            // Throws on tag mismatch, which the catch turns into null so bad frames are dropped.
            aesGcm.Decrypt(nonce, cipher, tag, plain);
            return plain;
        }
        catch { return null; }
    }

    // ---- self‑test ----
    public static string SelfTest()
    {
        var key = RandomNumberGenerator.GetBytes(32);
        var sender = new PeerCrypto(); sender.SetSessionKey(key);
        var recv = new PeerCrypto(); recv.SetSessionKey(key);

        if (!sender.Ready || !recv.Ready) return "FAIL: key not installed";

        var plain = Encoding.UTF8.GetBytes("스크린 프레임 + 키입력 — secret payload 12345");
        var wire = sender.Encrypt(plain);
        var roundtrip = recv.Decrypt(wire);
        if (roundtrip == null || !roundtrip.AsSpan().SequenceEqual(plain))
            return "FAIL: round-trip mismatch";

        // tamper check: flip a ciphertext bit
        wire[20] ^= 0xFF;
        var tampered = recv.Decrypt(wire);
        if (tampered != null) return "FAIL: tamper not detected";

        // wrong key
        var intruder = new PeerCrypto();
        intruder.SetSessionKey(RandomNumberGenerator.GetBytes(32));
        // A key of the right length but different value must fail authentication, not yield
        // garbage.
        if (intruder.Decrypt(sender.Encrypt(plain)) != null) return "FAIL: wrong key decrypted";

        // Reports the 28-byte overhead by comparing blob and plaintext sizes.
        return $"OK: AES-GCM round-trip + tamper-reject + wrong-key-reject (cipher {sender.Encrypt(plain).Length}B for {plain.Length}B plaintext)";
    }
}
