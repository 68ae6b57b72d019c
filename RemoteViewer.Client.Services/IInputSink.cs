namespace RemoteViewer.Client.Services;

/// <summary>
/// Platform input-injection seam.
/// </summary>
public interface IInputSink
{
    /// <summary>Injects a mouse/keyboard input message.</summary>
    void Inject(string msg);
    /// <summary>Injects text directly into the focused control.</summary>
    void InjectText(string text);
    /// <summary>Injects a mouse-wheel delta.</summary>
    void InjectWheel(int delta);
    /// <summary>Toggles the OS input-method composition mode.</summary>
    void InjectImeToggle(bool hanja);
    /// <summary>Ctrl+Alt+Del (SAS).</summary>
    bool SendSecureAttention();
    /// <summary>Current pointer pixel (null on failure).</summary>
    (int X, int Y)? QueryPointer();
    /// <summary>Current screen size (for normalized-coordinate conversion etc.).</summary>
    (int w, int h) ScreenSize();
}
