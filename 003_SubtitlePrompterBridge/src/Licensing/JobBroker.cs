/*
 * Queues operation requests from callers under a source key, hands them out one at a time to the
 * prompter page polling for that source, and keeps the page's answers so the caller that made each
 * request can collect it by id. Each POST from the prompter page can carry its current launch
 * document, which is held for 8 seconds, and the result of an earlier job. One lock guards the two
 * dictionaries, and jobs older than three minutes are dropped at the start of each HandleRequest
 * call.
 */
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Licensing;

internal sealed class JobBroker
{
    private readonly object gate = new();
    private readonly Dictionary<string, Job> jobs = [];
    // The launch document of every source whose prompter is currently open.
    private readonly Dictionary<string, (JsonNode Document, DateTime At)> documents = [];

    internal JsonNode? GetDocument(string source)
    {
        lock (gate)
        {
            // Only a clone of the document's "href" member is returned, and only while the
            // snapshot is under 8 seconds old; otherwise the result is null.
            return documents.TryGetValue(source, out var held) && DateTime.UtcNow - held.At < TimeSpan.FromSeconds(8)
                ? held.Document["href"]?.DeepClone()
                : null;
        }
    }

    internal string? HandleRequest(string source, string remote, bool isPrompterPage, string method, string text, string id)
    {
        lock (gate)
        {
            // The purge runs before any branch, so a job whose result is never collected is
            // dropped after three minutes.
            foreach (var stale in jobs
                .Where(pair => DateTime.UtcNow - pair.Value.Created > TimeSpan.FromMinutes(3))
                .Select(pair => pair.Key).ToArray())
                jobs.Remove(stale);

            if (isPrompterPage)
            {
                if (method == "POST")
                {
                    // A body that parses to JSON null becomes an empty object, so every lookup
                    // below yields null.
                    var root = JsonNode.Parse(text)?.AsObject() ?? [];
                    if (root["document"] is JsonObject snapshot)
                        documents[source] = (snapshot.DeepClone(), DateTime.UtcNow);
                    var returnedId = root["id"]?.GetValue<string>() ?? "";
                    // A result is stored only when the job belongs to this same source, so one
                    // source's page cannot answer another source's job.
                    if (jobs.TryGetValue(returnedId, out var returned) && returned.Source == source)
                        returned.Result = root["response"]?.DeepClone() ?? new JsonObject { ["ok"] = false };
                    // A "done" flag ends the exchange without handing out another job.
                    if (root["done"]?.GetValue<bool>() ?? false) return "null";
                }
                // Marking the job delivered means each job goes to the page once; if nothing is
                // pending the page gets the literal "null".
                var delivered = jobs.Values.FirstOrDefault(job => job.Source == source && !job.Delivered);
                if (delivered is null) return "null";
                delivered.Delivered = true;
                return new JsonObject
                {
                    ["ok"] = true,
                    ["request"] = new JsonObject { ["id"] = delivered.Id, ["owner"] = delivered.Owner, ["operation"] = delivered.Operation, ["payload"] = delivered.Payload.DeepClone() }
                }.ToJsonString();
            }

            if (method == "launch" && string.IsNullOrEmpty(id))
            {
                // With no id, the caller gets the launch document minus its "href", and only while
                // it is at most 8 seconds old.
                if (!documents.TryGetValue(source, out var held) || DateTime.UtcNow - held.At > TimeSpan.FromSeconds(8))
                    return "{\"ok\":false,\"error\":\"no launch document\"}";
                var copy = held.Document.DeepClone();
                copy.AsObject().Remove("href");
                return new JsonObject { ["ok"] = true, ["document"] = copy }.ToJsonString();
            }

            // The page asks only about its own job.
            if (method == "launch")
            {
                // The owner must begin with the caller's remote address plus "|", so only the
                // address that created the job can read its result.
                if (!jobs.TryGetValue(id, out var job) || job.Source != source || !job.Owner.StartsWith(remote + "|", StringComparison.Ordinal))
                    return "{\"ok\":false,\"error\":\"unknown request\"}";
                return job.Result is null ? "{\"ok\":false,\"error\":\"not finished\"}" : job.Result.ToJsonString();
            }

            var request = JsonNode.Parse(text)?.AsObject() ?? [];
            var operation = request["operation"]?.GetValue<string>();
            var launchId = request["launchId"]?.GetValue<string>() ?? "";
            // Requests are rejected unless launchId is 16 to 80 characters long and the operation
            // is one of the four names listed.
            if (launchId.Length < 16 || launchId.Length > 80 || (operation != "fetchText" && operation != "fetchDataUrl" && operation != "loadScript" && operation != "loadDefinition"))
                return "{\"ok\":false,\"error\":\"rejected\"}";
            var owner = remote + "|" + launchId;

            // Jobs that are delivered but not yet answered still count, so a fifth unfinished job
            // for a source is refused as busy.
            if (jobs.Values.Count(job => job.Source == source && job.Result is null) >= 4)
                return "{\"ok\":false,\"error\":\"busy\"}";
            // The "N" format gives 32 hex digits with no hyphens.
            var newJob = new Job { Id = Guid.NewGuid().ToString("N"), Owner = owner, Source = source, Operation = operation };
            newJob.Payload = request["payload"]?.DeepClone() ?? new JsonObject();
            jobs[newJob.Id] = newJob;
            return new JsonObject { ["ok"] = true, ["id"] = newJob.Id }.ToJsonString();
        }
    }

    private sealed class Job
    {
        internal string Id = "", Owner = "", Source = "", Operation = "";
        internal JsonNode Payload = null!;
        internal JsonNode? Result;
        internal bool Delivered;
        internal DateTime Created = DateTime.UtcNow;
    }
}
