using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using TcpHolePunching;
using TcpHolePunching.Messages;

namespace RemoteViewer.Client.Services;

/// <summary>Everything needed to reach the introducer: address, admin password, display name, and the gateway's URL and token.</summary>
public sealed record IntroducerInfo(string Ip, int Port, string PwAdmin, string Name,
                                    string GatewayUrl = "", string GatewayToken = "");

/// <summary>A desktop session's connection to the introducer server + a fan over its mesh peer-links.</summary>
public sealed partial class IntroducerConnection
{
    /// <summary>Failed-authentication bookkeeping per key, counted within a one-minute window.</summary>
    internal sealed partial class AuthThrottle
    {
        private readonly ConcurrentDictionary<string, Rec> _map = new();
        private static readonly TimeSpan Window = TimeSpan.FromMinutes(1);

        private sealed class Rec
        {
            public int Fails;
            public DateTime WindowStart;
            public DateTime LockUntil;
        }
    }

    /// <summary>One link to a mesh peer: direct TCP (outbound or inbound), UDP, or a gateway WebSocket, plus its end-to-end crypto.</summary>
    private sealed class PeerLink
    {
        public required string Name { get; set; }
        public TcpHolePunching.NetworkPeer? Outbound { get; set; }   // direct TCP connect still alive
        public uint PeerUdpSession;                     // peer's UDP session id
        public IPEndPoint? UdpPeer;                     // the peer's UDP endpoint
        public volatile bool UdpReady;                  // UDP path to this peer is usable
        public DateTime UdpLastRxUtc;                   // last UDP packet received from this peer
        public DateTime Created { get; } = DateTime.UtcNow;
        /// <summary>The peer's external endpoint.</summary>
        public required IPEndPoint External { get; init; }
        /// <summary>Inbound channel the peer dialed us on.</summary>
        public PeerChannel? Inbound { get; set; }
        /// <summary>Gateway-hosted path: this link talks over a WebSocket relayed by the gateway instead of a direct TCP path.</summary>
        public WsPeerChannel? Ws { get; set; }
        public volatile bool PeerReady;
        /// <summary>When set and the crypto is ready, outbound frames leave wrapped in an encrypted message.</summary>
        public volatile bool Secure;
        /// <summary>In-progress reassembly of an incoming file push.</summary>
        public System.IO.MemoryStream? Incoming { get; set; }
        public string? IncomingName { get; set; }
        public string? IncomingDir { get; set; }
        public string? IncomingRelDir { get; set; }
        public long IncomingTotal { get; set; }
        public readonly object CryptoGate = new();
        public PeerCrypto? Crypto;
        public JpakeHandshake? Jpake;
        public volatile bool Dead;              // set if a send threw or the inbound channel refused the frame
        public bool UdpOffered;                 // we've offered the peer our UDP endpoints at least once

        public bool Send(byte[] frame, bool viaUdp = false, bool interCoded = false, UdpTransport udp = null, bool priority = false)
        {
            // Once the link is secure and its crypto is ready, every path carries the encrypted form; if encryption fails the frame is dropped.
            byte[] toSend = frame;
            // Crypto is read once into a local so the Ready check and Encrypt act on the same
            // instance even if the field is swapped meanwhile.
            var crypto = Secure ? Crypto : null;
            if (crypto != null && crypto.Ready)
            {
                try { toSend = new ScreenImageDataMessage { sMessage = "ENC", bData = crypto.Encrypt(frame) }.GetBytes(); }
                catch { return false; }
            }

            // UdpPeer is snapshotted so a concurrent change cannot null it between the check and
            // the send.
            var peerUdp = UdpPeer;
            if (viaUdp && UdpReady && udp != null && peerUdp != null)
            {
                // A UDP failure never marks the link dead; the frame falls through to the
                // WebSocket or TCP path.
                try { udp.Send(peerUdp, PeerUdpSession, toSend, interCoded); return true; }
                catch { /* fall through to the other paths */ }
            }

            // Gateway-hosted path: frame rides the WebSocket.
            if (Ws != null) return Ws.SendRaw(toSend, priority);

            // Direct TCP path: prefer the outbound link; if that socket's gone, write into the inbound channel the peer dialed us on.
            try
            {
                var s = Outbound?.Socket;
                // A socket that reports not connected is skipped in favour of the inbound channel
                // rather than treated as a failure.
                if (s != null && s.Connected) { s.Send(toSend); return true; }
                if (Inbound != null)
                {
                    if (Inbound.SendRaw(toSend)) return true;
                    // A refused inbound write marks the link dead, so callers can drop it.
                    Dead = true;
                    return false;
                }
            }
            catch { Dead = true; }
            // Reached with no usable path, or after a throw; with no path at all, Dead stays
            // unchanged.
            return false;
        }

        /// <summary>
        /// Each step has its own catch so one failing close never skips the others.
        /// </summary>
        public void Close()
        {
            try { Inbound?.Close(); } catch { }
            try { Outbound?.ShutdownAndClose(); } catch { }
            try { Ws?.Close(); } catch { }
            // Drop any partially received push.
            try { Incoming?.Dispose(); } catch { }
        }
    }
}
