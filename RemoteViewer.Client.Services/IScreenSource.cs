using System.Collections.Generic;

namespace RemoteViewer.Client.Services;

/// <summary>
/// Platform screen-source seam: monitor selection, capture width/quality and
/// scaled BGRA capture. Each platform implementation keeps its own extras private.
/// </summary>
public interface IScreenSource
{
    int SelectedMonitor { get; set; }
    int CapWidth { get; set; }
    int CapQual { get; set; }
    bool CapPinned { get; }
    /// <summary>
    /// Each entry gives a monitor name with its left, top, width and height.
    /// </summary>
    IReadOnlyList<(string name, int l, int t, int w, int h)> GetMonitors();
    /// <summary>
    /// Returns false when no frame could be captured; maxWidth bounds the scaled width.
    /// </summary>
    bool TryCaptureScaledBgra(int maxWidth, out byte[] bgra, out int w, out int h);
}
