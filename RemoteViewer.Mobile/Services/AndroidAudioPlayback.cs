/*
 * Plays 16-bit PCM chunks through an Android AudioTrack. Write queues each chunk, trims the oldest
 * queued audio once the backlog passes about 200 ms, and signals a semaphore. The first Write
 * starts a background pump thread, which creates the track and then feeds it queued chunks until
 * disposal. If the track cannot be created, the player is marked failed and later writes are
 * ignored. Dispose stops the pump, releases the track and empties the queue.
 */
using System.Collections.Concurrent;
using System.Threading;
using Android.Media;
using RemoteViewer.Client.Services;

namespace RemoteViewer.Mobile.Services;

internal sealed class AndroidAudioPlayback : IAudioPlayback
{
    private readonly int _rate;
    private readonly int _channels;
    private readonly int _bytesPerSec;
    private readonly int _maxBytes;
    private readonly ConcurrentQueue<byte[]> _queue = new();
    private int _queuedBytes;
    private readonly SemaphoreSlim _signal = new(0);
    private Thread? _pump;
    private readonly object _startLock = new();
    private volatile bool _disposed;
    private volatile bool _failed;
    private AudioTrack? _track;

    public AndroidAudioPlayback(int rate, int channels)
    {
        _rate = rate;
        // Any channel count other than 1 or 2 is treated as stereo, and the track is opened that
        // way.
        _channels = channels is 1 or 2 ? channels : 2;
        _bytesPerSec = _rate * _channels * 2;
        // The backlog cap is 200 ms of audio, with a floor of 8 KiB. For example, 48000 Hz stereo
        // gives 192000 bytes per second and a 38400-byte cap.
        _maxBytes = Math.Max(8 * 1024, _bytesPerSec * 200 / 1000);
    }

    public void Write(byte[] pcm)
    {
        if (pcm.Length == 0 || _disposed || _failed) return;

        EnsurePump();

        _queue.Enqueue(pcm);
        var queued = Interlocked.Add(ref _queuedBytes, pcm.Length);
        // Trimming removes chunks from the head, so the newest audio is kept. A single chunk
        // larger than the cap is dropped as well.
        while (queued > _maxBytes && _queue.TryDequeue(out var dropped))
            queued = Interlocked.Add(ref _queuedBytes, -dropped.Length);

        // This wakes the pump thread; any exception from Release is swallowed.
        try { _signal.Release(); }
        catch { }
    }

    private void EnsurePump()
    {
        // Double-checked start: the unlocked test keeps later writes lock-free, and the recheck
        // under the lock stops concurrent first writes from starting two threads.
        if (_pump != null) return;
        lock (_startLock)
        {
            if (_pump != null) return;
            _pump = new Thread(PumpLoop)
            {
                IsBackground = true,
                Name = "AndroidAudioPlayback"
            };
            _pump.Start();
        }
    }

    private void PumpLoop()
    {
        try
        {
            EnsureTrack();
        }
        catch
        {
            _failed = true;
            DrainAndDrop();
            return;
        }

        while (!_disposed)
        {
            // The wait is bounded at 200 ms, so the loop rechecks the dispose flag even when no
            // writes arrive.
            try { _signal.Wait(200); }
            catch { break; }

            while (!_disposed && _queue.TryDequeue(out var buf))
            {
                Interlocked.Add(ref _queuedBytes, -buf.Length);
                try
                {
                    // WRITE_BLOCKING (default) — back-pressure when the track is full.
                    _track?.Write(buf, 0, buf.Length);
                }
                catch { }
            }
        }
    }

    private void DrainAndDrop()
    {
        while (_queue.TryDequeue(out var dropped))
            Interlocked.Add(ref _queuedBytes, -dropped.Length);
    }

    private void EnsureTrack()
    {
        if (_track != null) return;

        var channelOut = _channels == 1
            ? ChannelOut.Mono
            : ChannelOut.Stereo;

        var minChunk = AudioTrack.GetMinBufferSize(_rate, channelOut, Encoding.Pcm16bit);
        // If the platform reports no usable minimum, a quarter second of audio is used instead;
        // the final buffer is always at least 150 ms.
        if (minChunk <= 0) minChunk = _bytesPerSec / 4;
        var bufferSize = Math.Max(minChunk, _bytesPerSec * 150 / 1000);

        var track = new AudioTrack(
            Android.Media.Stream.Music,
            _rate,
            channelOut,
            Encoding.Pcm16bit,
            bufferSize,
            AudioTrackMode.Stream);

        // An uninitialized track is released and reported by throwing, which PumpLoop turns into
        // the failed state.
        if (track.State != AudioTrackState.Initialized)
        {
            try { track.Release(); }
            catch { }
            throw new InvalidOperationException("AudioTrack failed to initialize");
        }

        track.Play();
        _track = track;
    }

    public void Dispose()
    {
        _disposed = true;
        try { _signal.Release(); } catch { }
        // Gives the pump up to 300 ms to exit before the track is torn down.
        try { _pump?.Join(300); } catch { }

        // Clearing the field first makes the pump's null-conditional write skip the track being
        // released.
        var t = _track;
        _track = null;
        if (t != null)
        {
            try { t.Stop(); } catch { }
            try { t.Release(); } catch { }
            try { t.Dispose(); } catch { }
        }

        DrainAndDrop();
    }
}
