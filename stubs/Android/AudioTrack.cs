// Stand-in for Android's AudioTrack (the device's speaker): it plays nothing, and appends the PCM it is
// given to the file named by the environment variable RV_AUDIO_OUT when that is set.
namespace Android.Media
{
    public enum Stream { Music = 3 }
    public enum ChannelOut { Mono = 4, Stereo = 12 }
    public enum Encoding { Pcm16bit = 2 }
    public enum AudioTrackMode { Static = 0, Stream = 1 }
    public enum AudioTrackState { Uninitialized = 0, Initialized = 1 }

    public class AudioTrack : IDisposable
    {
        private readonly string? _out = Environment.GetEnvironmentVariable("RV_AUDIO_OUT");

        public AudioTrack(Stream streamType, int sampleRateInHz, ChannelOut channelConfig, Encoding audioFormat,
            int bufferSizeInBytes, AudioTrackMode mode)
        {
            State = sampleRateInHz > 0 && bufferSizeInBytes > 0 ? AudioTrackState.Initialized : AudioTrackState.Uninitialized;
        }

        public AudioTrackState State { get; private set; }

        /// <summary>20 ms of 16-bit audio.</summary>
        public static int GetMinBufferSize(int sampleRateInHz, ChannelOut channelConfig, Encoding audioFormat) =>
            sampleRateInHz / 50 * (channelConfig == ChannelOut.Mono ? 1 : 2) * 2;

        public void Play() { }

        public int Write(byte[] audioData, int offsetInBytes, int sizeInBytes)
        {
            if (State != AudioTrackState.Initialized) return -3;
            if (!string.IsNullOrEmpty(_out))
                using (var f = new FileStream(_out, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    f.Write(audioData, offsetInBytes, sizeInBytes);
            return sizeInBytes;
        }

        public void Stop() { }

        public void Release() => State = AudioTrackState.Uninitialized;

        public void Dispose() => Release();
    }
}
