namespace RemoteViewer.Client.Services;

/// <summary>A newer build: its version, where to download it, release notes and optional SHA-256.</summary>
public sealed record UpdateInfo(Version Version, string DownloadUrl, string Notes, string? Sha256 = null);
