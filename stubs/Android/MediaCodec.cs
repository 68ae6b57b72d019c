// Stand-in for Android's MediaCodec, MediaFormat and Java.Nio.ByteBuffer: the members the app's H.264
// decoder calls, decoding for real through Debian's libavcodec (package ffmpeg) by P/Invoke. Output is
// YUV420 planar (colour format 19) with width, height and color-format in OutputFormat.
using System.Runtime.InteropServices;
using Java.Nio;

namespace Java.Nio
{
    public class ByteBuffer
    {
        private readonly byte[] _data;
        private int _position, _limit;

        internal ByteBuffer(byte[] data) { _data = data; _limit = data.Length; }

        internal byte[] Array => _data;
        public int Remaining() => _limit - _position;
        public ByteBuffer Clear() { _position = 0; _limit = _data.Length; return this; }
        /// <summary>
        /// The new position is not checked, unlike Java's ByteBuffer.position, which throws
        /// IllegalArgumentException when the position is past the limit.
        /// </summary>
        public ByteBuffer Position(int newPosition) { _position = newPosition; return this; }

        public ByteBuffer Put(byte[] src)
        {
            // Overflow here throws InvalidOperationException, where Android throws
            // Java.Nio.BufferOverflowException.
            if (src.Length > Remaining()) throw new InvalidOperationException("BufferOverflowException");
            src.CopyTo(_data, _position);
            _position += src.Length;
            return this;
        }

        public ByteBuffer Get(byte[] dst)
        {
            if (dst.Length > Remaining()) throw new InvalidOperationException("BufferUnderflowException");
            System.Array.Copy(_data, _position, dst, 0, dst.Length);
            _position += dst.Length;
            return this;
        }
    }
}

namespace Android.Views
{
    public class Surface { }
}

namespace Android.Media
{
    public class MediaCrypto { }

    [Flags] public enum MediaCodecConfigFlags { None = 0, Encode = 1 }
    [Flags] public enum MediaCodecBufferFlags { None = 0, KeyFrame = 1, CodecConfig = 2, EndOfStream = 4 }
    public enum MediaCodecInfoState { OutputBuffersChanged = -3, OutputFormatChanged = -2, TryAgainLater = -1 }
    public enum MediaCodecCapabilities { Formatyuv420planar = 19, Formatyuv420semiplanar = 21 }

    public class MediaFormat
    {
        public const string KeyMime = "mime", KeyWidth = "width", KeyHeight = "height",
            KeyColorFormat = "color-format", KeyStride = "stride", KeySliceHeight = "slice-height";

        private readonly Dictionary<string, object> _values = new();

        public static MediaFormat CreateVideoFormat(string mime, int width, int height)
        {
            var f = new MediaFormat();
            f._values[KeyMime] = mime;
            f.SetInteger(KeyWidth, width);
            f.SetInteger(KeyHeight, height);
            return f;
        }

        public bool ContainsKey(string name) => _values.ContainsKey(name);
        public void SetInteger(string name, int value) => _values[name] = value;
        public int GetInteger(string name) => _values.TryGetValue(name, out var v) && v is int i
            ? i : throw new InvalidOperationException("no integer " + name);
    }

    public sealed unsafe class MediaCodec
    {
        public sealed class BufferInfo
        {
            public int Offset { get; set; }
            public int Size { get; set; }
            public long PresentationTimeUs { get; set; }
            public MediaCodecBufferFlags Flags { get; set; }
        }

        private const int H264CodecId = 27, EAgain = -11, Yuv420p = 0, Yuvj420p = 12, InputCapacity = 4 << 20;
        private IntPtr _ctx, _frame;
        private readonly ByteBuffer _input = new(new byte[InputCapacity]);
        private bool _inputTaken, _started;
        private readonly Queue<(byte[] Yuv, long Pts)> _ready = new();
        private readonly Dictionary<int, ByteBuffer> _held = new();
        private int _nextIndex, _width, _height;

        private MediaCodec() { }

        public MediaFormat OutputFormat { get; private set; } = new();

        public static MediaCodec CreateDecoderByType(string type)
        {
            if (type != "video/avc") throw new ArgumentException("no decoder for " + type);
            return new MediaCodec();
        }

        /// <summary>
        /// The format's size and the surface and crypto arguments are ignored, while Android
        /// configures the codec from the format.
        /// </summary>
        public void Configure(MediaFormat? format, Android.Views.Surface? surface, MediaCrypto? crypto, MediaCodecConfigFlags flags)
        {
            if ((flags & MediaCodecConfigFlags.Encode) != 0) throw new ArgumentException("decoder only");
            IntPtr codec = Av.avcodec_find_decoder(H264CodecId);
            if (codec == IntPtr.Zero) throw new InvalidOperationException("libavcodec has no H.264 decoder");
            _ctx = Av.avcodec_alloc_context3(codec);
            IntPtr opts = IntPtr.Zero;
            Av.av_dict_set(&opts, "threads", "1", 0);
            Av.av_dict_set(&opts, "flags", "low_delay", 0);
            int r = Av.avcodec_open2(_ctx, codec, &opts);
            Av.av_dict_free(&opts);
            if (r < 0) throw new InvalidOperationException("avcodec_open2 failed: " + r);
            _frame = Av.av_frame_alloc();
        }

        public void Start()
        {
            if (_ctx == IntPtr.Zero) throw new InvalidOperationException("not configured");
            _started = true;
        }

        /// <summary>
        /// The timeout is ignored and only one input buffer, index 0, exists. Android's MediaCodec
        /// can wait up to the timeout.
        /// </summary>
        public int DequeueInputBuffer(long timeoutUs)
        {
            if (!_started) throw new InvalidOperationException("not started");
            if (_inputTaken) return (int)MediaCodecInfoState.TryAgainLater;
            _inputTaken = true;
            return 0;
        }

        public ByteBuffer? GetInputBuffer(int index) => index == 0 && _inputTaken ? _input : null;

        /// <summary>
        /// Decoding happens synchronously inside this call, so frames are ready by the time it
        /// returns, whereas Android's MediaCodec decodes asynchronously.
        /// </summary>
        public void QueueInputBuffer(int index, int offset, int size, long presentationTimeUs, MediaCodecBufferFlags flags)
        {
            if (index != 0 || !_inputTaken) throw new InvalidOperationException("input buffer not dequeued");
            _inputTaken = false;
            if (size <= 0) return;
            // The packet owns av_malloc'ed bytes with the zeroed padding libavcodec reads past the end.
            byte* data = (byte*)Av.av_malloc((nuint)size + 64);
            new Span<byte>(data + size, 64).Clear();
            Marshal.Copy(_input.Array, offset, (IntPtr)data, size);
            IntPtr pkt = Av.av_packet_alloc();
            Av.av_packet_from_data(pkt, data, size);
            int r = Av.avcodec_send_packet(_ctx, pkt);
            Av.av_packet_free(&pkt);
            if (r < 0 && r != EAgain) throw new InvalidOperationException("avcodec_send_packet failed: " + r);
            while ((r = Av.avcodec_receive_frame(_ctx, _frame)) >= 0) _ready.Enqueue((CopyFrame(), presentationTimeUs));
            if (r != EAgain) throw new InvalidOperationException("avcodec_receive_frame failed: " + r);
        }

        /// <summary>AVFrame: data[8] at 0, linesize[8] at 64, width at 104, height at 108, format at 116.</summary>
        private byte[] CopyFrame()
        {
            byte* f = (byte*)_frame;
            int w = *(int*)(f + 104), h = *(int*)(f + 108), format = *(int*)(f + 116);
            if (format != Yuv420p && format != Yuvj420p) throw new InvalidOperationException("pixel format " + format);
            var yuv = new byte[w * h + 2 * ((w + 1) / 2) * ((h + 1) / 2)];
            int at = 0;
            for (int plane = 0; plane < 3; plane++)
            {
                int pw = plane == 0 ? w : (w + 1) / 2, ph = plane == 0 ? h : (h + 1) / 2;
                byte* src = ((byte**)f)[plane];
                int stride = ((int*)(f + 64))[plane];
                for (int y = 0; y < ph; y++, at += pw) Marshal.Copy((IntPtr)(src + y * stride), yuv, at, pw);
            }
            _width = w;
            _height = h;
            return yuv;
        }

        /// <summary>
        /// The timeout is ignored. The output format is reported before the first frame and again
        /// whenever the size changes, and it never carries stride or slice-height keys.
        /// </summary>
        public int DequeueOutputBuffer(BufferInfo info, long timeoutUs)
        {
            if (!_started) throw new InvalidOperationException("not started");
            if (_ready.Count == 0) return (int)MediaCodecInfoState.TryAgainLater;
            if (!OutputFormat.ContainsKey(MediaFormat.KeyWidth) || OutputFormat.GetInteger(MediaFormat.KeyWidth) != _width
                || OutputFormat.GetInteger(MediaFormat.KeyHeight) != _height)
            {
                var f = MediaFormat.CreateVideoFormat("video/raw", _width, _height);
                f.SetInteger(MediaFormat.KeyColorFormat, (int)MediaCodecCapabilities.Formatyuv420planar);
                OutputFormat = f;
                return (int)MediaCodecInfoState.OutputFormatChanged;
            }
            var (yuv, pts) = _ready.Dequeue();
            int index = _nextIndex++;
            _held[index] = new ByteBuffer(yuv);
            info.Offset = 0;
            info.Size = yuv.Length;
            info.PresentationTimeUs = pts;
            info.Flags = MediaCodecBufferFlags.None;
            return index;
        }

        public ByteBuffer? GetOutputBuffer(int index) => _held.TryGetValue(index, out var b) ? b : null;

        /// <summary>
        /// The render flag is ignored, because there is no surface to draw on.
        /// </summary>
        public void ReleaseOutputBuffer(int index, bool render) => _held.Remove(index);

        /// <summary>
        /// The decoder context is kept, so Start works again without Configure. On Android, stop
        /// leaves the codec uninitialized until it is configured again.
        /// </summary>
        public void Stop()
        {
            _started = false;
            _ready.Clear();
            _held.Clear();
        }

        public void Release()
        {
            Stop();
            IntPtr ctx = _ctx, frame = _frame;
            if (ctx != IntPtr.Zero) Av.avcodec_free_context(&ctx);
            if (frame != IntPtr.Zero) Av.av_frame_free(&frame);
            _ctx = _frame = IntPtr.Zero;
        }
    }

    internal static unsafe class Av
    {
        private const string Codec = "avcodec", Util = "avutil";

        static Av()
        {
            // Debian names the libraries by their major version: take whichever FFmpeg 5-7 is installed.
            NativeLibrary.SetDllImportResolver(typeof(Av).Assembly, (name, _, _) =>
            {
                int[] majors = name == Codec ? new[] { 61, 60, 59 } : name == Util ? new[] { 59, 58, 57 } : Array.Empty<int>();
                foreach (int m in majors)
                    if (NativeLibrary.TryLoad($"lib{name}.so.{m}", out IntPtr h)) return h;
                return IntPtr.Zero;
            });
        }

        [DllImport(Codec)] public static extern IntPtr avcodec_find_decoder(int id);
        [DllImport(Codec)] public static extern IntPtr avcodec_alloc_context3(IntPtr codec);
        [DllImport(Codec)] public static extern int avcodec_open2(IntPtr ctx, IntPtr codec, IntPtr* options);
        [DllImport(Codec)] public static extern void avcodec_free_context(IntPtr* ctx);
        [DllImport(Codec)] public static extern IntPtr av_packet_alloc();
        [DllImport(Codec)] public static extern int av_packet_from_data(IntPtr pkt, byte* data, int size);
        [DllImport(Codec)] public static extern void av_packet_free(IntPtr* pkt);
        [DllImport(Codec)] public static extern int avcodec_send_packet(IntPtr ctx, IntPtr pkt);
        [DllImport(Codec)] public static extern int avcodec_receive_frame(IntPtr ctx, IntPtr frame);
        [DllImport(Util)] public static extern IntPtr av_malloc(nuint size);
        [DllImport(Util)] public static extern IntPtr av_frame_alloc();
        [DllImport(Util)] public static extern void av_frame_free(IntPtr* frame);
        [DllImport(Util)] public static extern int av_dict_set(IntPtr* dict, string key, string value, int flags);
        [DllImport(Util)] public static extern void av_dict_free(IntPtr* dict);
    }
}
