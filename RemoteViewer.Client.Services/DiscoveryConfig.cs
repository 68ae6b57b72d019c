namespace RemoteViewer.Client.Services;

/// <summary>
/// Server-delivered discovery info: the well-known discovery file URL and the
/// default WebSocket gateway endpoint.
/// </summary>
public static class DiscoveryConfig
{
    /// <summary>Well-known, no-setting-needed URL of the server-delivered discovery file.</summary>
    public const string Url = "https://rv-feed.example/rv/discovery.dat";

    /// <summary>
    /// WebSocket gateway endpoint: both legs connect *outbound* to this gateway.
    /// </summary>
    public const string GatewayWsUrl = "wss://rv-feed.example:8443/ws";
}
