// The client services library in a few calls: dotnet run --project examples/ClientServices -- AA:BB:CC:DD:EE:FF
using RemoteViewer.Client.Services;

// Switches the process-wide language before printing the translated word.
Loc.Current = "ko";
Console.WriteLine($"Loc ({Loc.Current}): {Loc.T("Connection")}");

Console.WriteLine($"PeerCrypto: {PeerCrypto.SelfTest()}");

// A fixed example MAC address is used when no argument is given.
string mac = args.Length > 0 ? args[0] : "AA:BB:CC:DD:EE:FF";
// A null result means the text was not a valid MAC address.
byte[]? packet = WolSender.BuildMagicPacket(mac);
Console.WriteLine(packet == null ? $"Wake-on-LAN: '{mac}' is not a MAC address"
                                 : $"Wake-on-LAN packet for {mac} ({packet.Length} bytes): {Convert.ToHexString(packet)}");

var security = new SessionSecurity { RequireOneTimeCode = true };
string code = security.GenerateCode();
// This prints whether, with a one-time code required, the effective secret for "password" is the
// generated code.
Console.WriteLine($"One-time code: {code}; EffectiveSecret equals it: {security.EffectiveSecret("password") == code}");

Console.WriteLine($"Update check at {UpdateChecker.ManifestUrl} (current {UpdateChecker.CurrentText}):");
// The check awaits the update service, and a null result is printed as no update offered.
UpdateInfo? update = await UpdateChecker.CheckAsync();
Console.WriteLine(update == null ? "  no update offered" : $"  {update.Version} at {update.DownloadUrl}");
