// Stand-in for the outside TcpHolePunching library, which no package registry serves:
// only the members the project calls.
using System.Net.Sockets;

namespace TcpHolePunching;

/// <summary>A peer reached over a connected TCP socket.</summary>
public class NetworkPeer
{
    public NetworkPeer(Socket socket) => Socket = socket;

    public Socket Socket { get; }

    /// <summary>Shuts the socket down both ways, then closes it.</summary>
    public void ShutdownAndClose()
    {
        try { Socket.Shutdown(SocketShutdown.Both); }
        finally { Socket.Close(); }
    }
}
