using System.Text.Json.Nodes;

namespace Subtitles;

// The devices that asked to follow a source's prompter, and the grants the host gave them (kept in a file).
internal sealed class ActorAccessStore
{
    private readonly object gate = new();
    private readonly List<Device> devices = [];
    private readonly string path;

    internal ActorAccessStore(Func<DateTime>? clock, string path)
    {
        this.path = path;
        try
        {
            foreach (JsonNode? item in JsonNode.Parse(File.ReadAllText(path)) as JsonArray ?? [])
                devices.Add(new Device { Source = (string)item!["source"]!, Id = (string)item["id"]!, Name = (string?)item["name"] ?? "", Code = (string)item["code"]!, Address = (string)item["address"]!, Token = (string)item["token"]! });
        }
        catch { }
    }

    internal bool HasAccess(string source, string remote, string token)
    {
        if (string.IsNullOrEmpty(token)) return false;
        lock (gate) return devices.Any(d => d.Token == token && d.Source == source && d.Address == remote);
    }

    internal JsonNode RequestAccess(string source, string remote, string id, string name, string code)
    {
        if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(code)) return new JsonObject { ["ok"] = false, ["error"] = "invalid request" };
        lock (gate)
        {
            var device = devices.FirstOrDefault(d => d.Source == source && d.Id == id);
            if (device != null && device.Code != code) return new JsonObject { ["ok"] = false, ["error"] = "rejected" };
            if (device == null) devices.Add(device = new Device { Source = source, Id = id, Code = code });
            if (device.Name != (name ?? "") || device.Address != remote) { device.Name = name ?? ""; device.Address = remote; if (device.Token != null) Save(); }
            return device.Token == null ? new JsonObject { ["ok"] = true, ["granted"] = false } : new JsonObject { ["ok"] = true, ["granted"] = true, ["token"] = device.Token };
        }
    }

    // The host's answer: allow grants the device a token, otherwise its request or grant is removed.
    internal bool AnswerRequest(string source, string id, bool allow)
    {
        lock (gate)
        {
            var device = devices.FirstOrDefault(d => d.Source == source && d.Id == id);
            if (device == null) return false;
            if (!allow) devices.Remove(device);
            else device.Token ??= Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
            Save();
            return true;
        }
    }

    internal JsonNode ListDevices(string source)
    {
        lock (gate) return new JsonArray(devices.Where(d => d.Source == source).Select(d => (JsonNode)new JsonObject { ["id"] = d.Id, ["name"] = d.Name, ["code"] = d.Code, ["address"] = d.Address, ["granted"] = d.Token != null }).ToArray());
    }

    private void Save()
    {
        var grants = new JsonArray(devices.Where(d => d.Token != null).Select(d => (JsonNode)new JsonObject { ["source"] = d.Source, ["id"] = d.Id, ["name"] = d.Name, ["code"] = d.Code, ["address"] = d.Address, ["token"] = d.Token }).ToArray());
        try { Directory.CreateDirectory(Path.GetDirectoryName(path)!); File.WriteAllText(path, grants.ToJsonString()); }
        catch { }
    }

    private sealed class Device { internal string Source = "", Id = "", Name = "", Code = "", Address = ""; internal string? Token; }
}
