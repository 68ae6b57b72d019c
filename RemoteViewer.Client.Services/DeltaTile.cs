namespace RemoteViewer.Client.Services;

/// <summary>One changed screen region encoded as JPEG.</summary>
public struct DeltaTile
{
    public int X;
    public int Y;
    public int W;
    public int H;
    /// <summary>
    /// Holds the JPEG bytes for the region at X, Y sized W by H.
    /// </summary>
    public byte[] Jpeg;
}
