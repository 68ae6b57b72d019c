namespace RemoteViewer.Client.Services;

/// <summary>Password-authenticated key exchange state of a peer link.</summary>
internal sealed class JpakeHandshake
{
}
