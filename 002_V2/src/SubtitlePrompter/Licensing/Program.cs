using System.Text.Json;
using Resources;

namespace SubtitlePrompter.Licensing;

internal static class Program
{
    private static int Main(string[] args)
    {
        var dataDir = LicenseCore.AppDataDir();
        var machine = LicenseCore.MachineCode();
        var command = args.FirstOrDefault();
        if (command == StringTable.GetText010())
        {
            Console.WriteLine(JsonSerializer.Serialize(new Dictionary<string, object>
            {
                [StringTable.GetText060()] = true, [StringTable.GetText243()] = machine,
            }));
            return 0;
        }
        var key = command == StringTable.GetText015() ? Console.In.ReadToEnd().Trim() : null;
        var status = command == StringTable.GetText004() ? LicenseCore.CurrentStatus(dataDir, machine)
            : command == StringTable.GetText008() ? LicenseCore.RefreshOnline(dataDir, machine)
            : key is { Length: > 0 } ? LicenseCore.OnlineLicense(dataDir, machine, key, StringTable.GetText030())
            : new LicenseCore.ValidationResult
            {
                Mode = StringTable.GetText063(), Message = key == null ? StringTable.GetText021() : StringTable.GetText016(),
            };
        Console.Write(LicenseCore.StatusJson(status, dataDir, machine));
        return status.Ok ? 0 : 1;
    }
}
