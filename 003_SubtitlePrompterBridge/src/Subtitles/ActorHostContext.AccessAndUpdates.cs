/*
 * Gates and serves the bridge's HTTP endpoints and drives a separate update worker process.
 * AuthorizeRequest, HandleAccessGrant, HandleRelayRequest and HandleVideoRequest check the peer
 * address, headers and per-source actor access before handing work to actorAccess, actorRelay or
 * actorVideo. A per-source control file on disk acts as a flag that limits which mutating requests
 * are accepted and is reported back in relay state. HandleUpdateRequest runs a ticketed flow under
 * updateGate: one action issues a ticket held for five minutes, an approval consumes it, prepares
 * a job directory and starts the worker, and later actions poll or signal that job through files
 * in the directory. updateJobId, updateWorkerPid and updateWorkerStart together identify the
 * current worker, and RestoreUpdateWorker can repopulate them from a pending deferred job.
 */
using System.Diagnostics;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using App.Text;
using Updates;

namespace Subtitles;

internal sealed partial class ActorHostContext : ApplicationContext
{
    const string DefaultSource = "audition";
    /// <summary>
    /// The PID and the process start time in UTC ticks are stored as a pair so IsUpdateWorkerAlive
    /// can tell a reused PID from the original worker.
    /// </summary>
    private int updateWorkerPid;
    private long updateWorkerStart;
    private readonly HotkeyWindow _hotkeys;
    private volatile bool _shutdownRequested;
    /// <summary>
    /// Only two distinct files can result: one for the source equal to GetString267 and one shared
    /// by every other source, so all other sources toggle the same flag.
    /// </summary>
    private string GetControlFilePath(string source) => Path.Combine(actorControlDirectory, source == StringTable.GetString267() ? StringTable.GetString269() : StringTable.GetString268());
    private bool ControlFileExists(string source) => File.Exists(GetControlFilePath(source));
    /// <summary>
    /// Reuses a stored token when it is exactly 64 characters and matches the pattern, and
    /// otherwise overwrites the file with a new one. Any failure is swallowed, so the freshly
    /// generated value is returned even if it could not be persisted, and a later run will then
    /// produce a different token.
    /// </summary>
    private static string LoadOrCreateAccessToken()
    {
        // The candidate is built before the try block so a value exists to return whatever happens
        // on disk.
        string value = Guid.NewGuid().ToString(StringTable.GetString105()) + Guid.NewGuid().ToString(StringTable.GetString105());
        try
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringTable.GetString270(), StringTable.GetString271(), StringTable.GetString272());
            if (File.Exists(path))
            {
                string current = File.ReadAllText(path).Trim();
                if (current.Length == 64 && Regex.IsMatch(current, StringTable.GetString273())) return current;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllText(path, value);
        }
        catch { }
        return value;
    }
    private string ResolveKeyIdentity(string fallback, string sessionId) => fallback;
    private static string GetSourceName() => StringTable.GetString274();
    /// <summary>
    /// A null result means the request may proceed, and any non-null response is sent instead.
    /// Checks run in a fixed order: the loopback exemption, the path exemptions, the mutating-shape
    /// filter, the actor access check, the control-file restriction, then the source match.
    /// </summary>
    private HttpResponse AuthorizeRequest(HttpRequest request, string source, string remote)
    {
        // Loopback peers bypass every later check, including the control-file restriction. A
        // remote string that does not parse as an IP address falls through to the remaining
        // checks.
        if (IPAddress.TryParse(remote, out IPAddress? address) && IPAddress.IsLoopback(address)) return null;
        if (!request.Path.StartsWith(StringTable.GetString275(), StringComparison.Ordinal) || request.Path == StringTable.GetString276() || request.Path == StringTable.GetString277()) return null;
        bool mutating = request.Path == StringTable.GetString278() || (request.Path == StringTable.GetString279() && request.Method == StringTable.GetString165()) || (request.Path == StringTable.GetString280() && request.Method == StringTable.GetString155());
        // Under the guarded prefix, only the three mutating path and method combinations go any
        // further; every other request there, and any request that carries header 281, gets 403.
        if (!mutating || request.Headers.ContainsKey(StringTable.GetString281())) return HttpResponse.Create(StringTable.GetString282(), StringTable.GetString283(), 403);
        if (!HasActorAccess(request, source, remote)) return HttpResponse.FromText(StringTable.GetString284());
        // While the control file for this source exists, requests using method 155 are refused
        // unless they target path 278 with a body field equal to GetString173.
        if (request.Method == StringTable.GetString155() && ControlFileExists(source))
        {
            bool allowed = false;
            if (request.Path == StringTable.GetString278())
            {
                // A malformed body or a non-string field throws, leaving allowed false, so the
                // request is refused.
                try { allowed = JsonNode.Parse(request.Body)?[StringTable.GetString163()]?.GetValue<string>() == StringTable.GetString173(); }
                catch { }
            }
            if (!allowed) return HttpResponse.FromText(StringTable.GetString285());
        }
        if (request.Path == StringTable.GetString280())
        {
            try
            {
                // A missing or empty source field is accepted, a different source gets 403, and an
                // unparseable body or a non-string value gets 400.
                string requestedSource = JsonNode.Parse(request.Body)?[StringTable.GetString286()]?.GetValue<string>();
                if (!string.IsNullOrEmpty(requestedSource) && requestedSource != source) return HttpResponse.Create(StringTable.GetString282(), StringTable.GetString283(), 403);
            }
            catch { return HttpResponse.Create(StringTable.GetString287(), StringTable.GetString283(), 400); }
        }
        return null;
    }
    /// <summary>
    /// A missing header yields false without calling actorAccess.
    /// </summary>
    private bool HasActorAccess(HttpRequest request, string source, string remote) => request.Headers.TryGetValue(StringTable.GetString288(), out string value) && actorAccess.HasAccess(source, remote, value);
    private HttpResponse HandleAccessGrant(HttpRequest request, string source, string remote)
    {
        // Only method 155 requests from a non-local address pass, and only when they carry the
        // exact value for header 289 and do not carry header 281.
        if (request.Method != StringTable.GetString155() || request.Headers.ContainsKey(StringTable.GetString281()) || !request.Headers.TryGetValue(StringTable.GetString289(), out string value) || value != StringTable.GetString290() || !Licensing.LocalAddressGuard.IsRemoteAddress(remote)) return HttpResponse.Create(StringTable.GetString282(), StringTable.GetString283(), 403);
        // The limit applies to the string length, not the byte count: a 2049-character body is
        // rejected with 413.
        if ((request.Body?.Length ?? 0) > 2048) return HttpResponse.Create(StringTable.GetString291(), StringTable.GetString283(), 413);
        // Each field may be absent and is then passed as null; a parse error or a non-string field
        // returns the fixed GetString174 text instead.
        try { JsonNode body = JsonNode.Parse(request.Body); return HttpResponse.FromText(actorAccess.RequestAccess(source, remote, body?[StringTable.GetString170()]?.GetValue<string>(), body?[StringTable.GetString292()]?.GetValue<string>(), body?[StringTable.GetString293()]?.GetValue<string>()).ToJsonString()); }
        catch { return HttpResponse.FromText(StringTable.GetString174()); }
    }
    /// <summary>
    /// The host path is restricted to loopback peers and needs no actor header, while every other
    /// relay path needs actor access. Both accept only methods 165 and 155 and bodies up to 2097152
    /// characters.
    /// </summary>
    private HttpResponse HandleRelayRequest(HttpRequest request, string source, string remote)
    {
        bool host = request.Path == StringTable.GetString294(), loopback = IPAddress.TryParse(remote, out IPAddress? address) && IPAddress.IsLoopback(address);
        if (request.Headers.ContainsKey(StringTable.GetString281()) || (host && !loopback)) return HttpResponse.Create(StringTable.GetString282(), StringTable.GetString283(), 403);
        if (!host && !HasActorAccess(request, source, remote)) return HttpResponse.FromText(StringTable.GetString284());
        if (request.Method != StringTable.GetString165() && request.Method != StringTable.GetString155()) return HttpResponse.Create(StringTable.GetString295(), StringTable.GetString283(), 405);
        if ((request.Body?.Length ?? 0) > 2097152) return HttpResponse.Create(StringTable.GetString291(), StringTable.GetString283(), 413);
        try
        {
            if (host && request.Method == StringTable.GetString155())
            {
                JsonNode root = JsonNode.Parse(request.Body);
                // A follow-request object is answered and returned at once; a missing or non-true
                // accept value counts as false.
                if (root?[StringTable.GetString296()] is JsonObject followRequest) return HttpResponse.FromText(new JsonObject { [StringTable.GetString158()] = actorAccess.AnswerRequest(source, followRequest[StringTable.GetString156()]?.GetValue<string>(), followRequest[StringTable.GetString297()]?.GetValue<bool>() == true) }.ToJsonString());
                if (root?[StringTable.GetString298()] is JsonValue setting && setting.TryGetValue(out bool enabled))
                {
                    string flagPath = GetControlFilePath(source);
                    // The response reads the flag back from disk, so it reflects whether the file
                    // actually exists after the write or delete.
                    if (enabled) { Directory.CreateDirectory(Path.GetDirectoryName(flagPath)!); File.WriteAllText(flagPath, StringTable.GetString299()); } else File.Delete(flagPath);
                    return HttpResponse.FromText(new JsonObject { [StringTable.GetString158()] = true, [StringTable.GetString298()] = ControlFileExists(source) }.ToJsonString());
                }
            }
            // Method 165 is forwarded as "launch" and any other allowed method is forwarded as its
            // own string; the id query parameter is passed through.
            string result = actorRelay.HandleRequest(source, remote, host, request.Method == StringTable.GetString165() ? "launch" : request.Method, request.Body, GetQueryParameter(request.Query, StringTable.GetString156()));
            if (host)
            {
                // Host responses are enriched with the actor key, the device list, whether a video
                // viewer exists for the source, and the control flag. A relay result that is not a
                // JSON object makes the indexer throw, and the request then returns GetString174.
                JsonNode state = JsonNode.Parse(result) ?? new JsonObject(); state[StringTable.GetString300()] = actorKey; state[StringTable.GetString301()] = actorAccess.ListDevices(source); state[StringTable.GetString302()] = actorVideo.HasViewerForSource(source); state[StringTable.GetString298()] = ControlFileExists(source); result = state.ToJsonString();
            }
            else if (request.Method == StringTable.GetString165() && string.IsNullOrEmpty(GetQueryParameter(request.Query, StringTable.GetString156())))
            {
                // For a method 165 request with no id, only the data object gets the control flag;
                // if the result parses to null it is returned unchanged.
                JsonNode state = JsonNode.Parse(result);
                if (state?[StringTable.GetString136()] is JsonObject data) data[StringTable.GetString298()] = ControlFileExists(source);
                result = state?.ToJsonString() ?? result;
            }
            return HttpResponse.FromText(result);
        }
        catch { return HttpResponse.FromText(StringTable.GetString174()); }
    }
    /// <summary>
    /// Returns false when the path is not the viewer path or under its prefix, leaving the request
    /// to other handlers. Otherwise it writes the full response straight to the stream and returns
    /// true, whatever the outcome.
    /// </summary>
    private bool HandleVideoRequest(HttpRequest request, int port, string remote, Stream stream)
    {
        // The port selects the source, so the access check and all later work use the source bound
        // to the listening port.
        if (request.Path != StringTable.GetString303() && !request.Path.StartsWith(StringTable.GetString304(), StringComparison.Ordinal)) return false;
        if (request.Headers.ContainsKey(StringTable.GetString281()) || !HasActorAccess(request, GetSourceByPort(port), remote)) { LocalVideoHandler.WriteResponse(stream, 403, StringTable.GetString305(), StringTable.GetString283()); return true; }
        try
        {
            string source = GetSourceByPort(port);
            // A method 155 body over 2048 characters skips this branch and falls through to 405.
            if (request.Path == StringTable.GetString303() && request.Method == StringTable.GetString155() && (request.Body?.Length ?? 0) <= 2048)
            {
                // A body that parses to anything other than an object becomes an ArgumentException
                // and is answered with 400.
                JsonObject input = JsonNode.Parse(request.Body) as JsonObject ?? throw new ArgumentException(StringTable.GetString306());
                JsonObject state = actorVideo.UpdateViewer(source, remote, input, actorRelay.GetDocument(source));
                LocalVideoHandler.WriteResponse(stream, 200, state.ToJsonString(), StringTable.GetString307());
            }
            else if (request.Path != StringTable.GetString303() && (request.Method == StringTable.GetString165() || request.Method == StringTable.GetString308())) actorVideo.ServeViewerStream(source, remote, request.Path[(StringTable.GetString303().Length + 1)..], request.Method, request.Headers, stream);
            else LocalVideoHandler.WriteResponse(stream, 405, StringTable.GetString295(), StringTable.GetString283());
        }
        catch (JsonException) { LocalVideoHandler.WriteResponse(stream, 400, StringTable.GetString306(), StringTable.GetString283()); }
        catch (ArgumentException) { LocalVideoHandler.WriteResponse(stream, 400, StringTable.GetString306(), StringTable.GetString283()); }
        catch (InvalidOperationException) { LocalVideoHandler.WriteResponse(stream, 400, StringTable.GetString306(), StringTable.GetString283()); }
        catch (UnauthorizedAccessException) { LocalVideoHandler.WriteResponse(stream, 403, StringTable.GetString309(), StringTable.GetString283()); }
        catch (FileNotFoundException) { LocalVideoHandler.WriteResponse(stream, 404, StringTable.GetString309(), StringTable.GetString283()); }
        catch (DirectoryNotFoundException) { LocalVideoHandler.WriteResponse(stream, 404, StringTable.GetString309(), StringTable.GetString283()); }
        catch (IOException) { }
        return true;
    }
    /// <summary>
    /// Reattaches to a pending deferred job: if no worker or finished marker exists, it starts the
    /// worker copy in the job directory; otherwise it reads the worker's PID and start ticks from
    /// the status file. Only the listed exception types are swallowed.
    /// </summary>
    private void RestoreUpdateWorker()
    {
        try
        {
            string jobId = TempFolders.FindPendingJobId(Path.Combine(PackageUpdater.ToolRoot, StringTable.GetString310()));
            if (jobId.Length == 0) return;
            string jobDirectory = GetUpdateJobDirectory(jobId);
            UpdateJob job = JsonSerializer.Deserialize<UpdateJob>(File.ReadAllText(Path.Combine(jobDirectory, StringTable.GetString311())));
            // The job is adopted only when it is marked deferred and its stored id matches its
            // directory's id.
            if (job?.Deferred != true || job.Id != jobId) return;
            if (!TempFolders.HasWorkerOrFinished(jobDirectory))
            {
                using var process = Process.Start(new ProcessStartInfo(UpdateHelpers.ResolveSafePath(jobDirectory, StringTable.GetString312())) { UseShellExecute = false, CreateNoWindow = true, WindowStyle = ProcessWindowStyle.Hidden, ArgumentList = { StringTable.GetString313(), jobDirectory } });
                // Process.Start can return null, in which case the PID and start fields keep their
                // previous values.
                if (process is not null) { updateWorkerPid = process.Id; updateWorkerStart = process.StartTime.ToUniversalTime().Ticks; }
            }
            else using (JsonDocument status = JsonDocument.Parse(File.ReadAllText(Path.Combine(jobDirectory, StringTable.GetString314())))) { updateWorkerPid = status.RootElement.GetProperty(StringTable.GetString315()).GetInt32(); updateWorkerStart = status.RootElement.GetProperty(StringTable.GetString316()).GetInt64(); }
            updateJobId = jobId;
        }
        catch (Exception exception) when (exception is IOException or JsonException or UpdateException or System.ComponentModel.Win32Exception) { }
    }
    private bool IsUpdateWorkerAlive()
    {
        // A worker or finished marker on disk counts as alive without looking at any process.
        if (updateJobId.Length > 0 && TempFolders.HasWorkerOrFinished(GetUpdateJobDirectory(updateJobId))) return true;
        // The start-time comparison rejects a different process that has taken over the stored
        // PID. GetProcessById throws ArgumentException when no such process exists, which is
        // reported as not alive.
        try { using Process process = Process.GetProcessById(updateWorkerPid); return process.StartTime.ToUniversalTime().Ticks == updateWorkerStart && !process.HasExited; }
        catch (ArgumentException) { return false; }
        catch (InvalidOperationException) { return false; }
    }
    private string GetUpdateJobDirectory(string jobId) => UpdateHelpers.ResolveSafePath(Path.Combine(PackageUpdater.ToolRoot, StringTable.GetString310()), jobId);
    /// <summary>
    /// Requires method 155, port 39761 or 39762, a loopback peer, no header 281, and a header 317
    /// equal, ignoring case, to one of two prefixes followed by the port. For example, on port
    /// 39762 the value must be GetString318 or GetString319 with "39762" appended.
    /// </summary>
    internal static bool IsLoopbackAuthorized(string method, IDictionary<string, string> headers, string remote, int port) => method == StringTable.GetString155() && (port == 39761 || port == 39762) && IPAddress.TryParse(remote, out IPAddress? address) && IPAddress.IsLoopback(address) && !headers.ContainsKey(StringTable.GetString281()) && headers.TryGetValue(StringTable.GetString317(), out string host) && (host.Equals(StringTable.GetString318() + port.ToString(), StringComparison.OrdinalIgnoreCase) || host.Equals(StringTable.GetString319() + port.ToString(), StringComparison.OrdinalIgnoreCase));
    private HttpResponse HandleUpdateRequest(HttpRequest request, int port, string remote)
    {
        if (!IsLoopbackAuthorized(request.Method, request.Headers, remote, port)) return HttpResponse.Create(StringTable.GetString282(), StringTable.GetString283(), 403);
        try
        {
            // A null body is measured as the GetString46 fallback; anything over 8192 characters
            // is refused before parsing.
            if ((request.Body ?? StringTable.GetString46()).Length > 8192) throw new UpdateException(StringTable.GetString320(), null);
            using JsonDocument document = JsonDocument.Parse(request.Body);
            JsonElement root = document.RootElement; int delay = 0; string tracked = StringTable.GetString46();
            // On port 39762 only, an envelope carrying property 321 supplies a delay and a tracked
            // value, and its inner object replaces root for the rest of the dispatch.
            if (port == 39762 && root.TryGetProperty(StringTable.GetString321(), out JsonElement supplied)) { delay = supplied.GetInt32(); tracked = root.GetProperty(StringTable.GetString322()).GetString(); root = root.GetProperty(StringTable.GetString323()); }
            string action = root.GetProperty(StringTable.GetString324()).GetString();
            lock (updateGate)
            {
                if (action == StringTable.GetString325())
                {
                    // The keys are copied into a list first, because removing entries while
                    // enumerating the dictionary itself would invalidate the enumerator.
                    UpdateJob ticket = PackageUpdater.CreateJob(root, GetSourceByPort(port), delay, tracked); foreach (string tracking in new List<string>(updateTickets.Keys)) if (updateTickets[tracking].Expires < DateTime.UtcNow) updateTickets.Remove(tracking);
                    // When more than 32 unexpired tickets remain, all of them are dropped before
                    // the new one is added, so at most 33 are ever held, each expiring five
                    // minutes after issue.
                    if (updateTickets.Count > 32) updateTickets.Clear(); updateTickets[ticket.Id] = (ticket, DateTime.UtcNow.AddMinutes(5));
                    // deferred in the reply reports whether some job is already pending in the
                    // jobs folder.
                    string installer = TempFolders.FindPendingJobId(Path.Combine(PackageUpdater.ToolRoot, StringTable.GetString310()));
                    return HttpResponse.FromText(JsonSerializer.Serialize(new { ok = true, update = true, download = true, install = ticket.RequiresInstaller, deferred = installer.Length > 0, cleanupId = ticket.Id, cleanupTarget = ticket.CurrentVersion }));
                }
                if (action == StringTable.GetString326())
                {
                    // The approval must be an explicit JSON true; a string or number is refused.
                    if (!root.TryGetProperty(StringTable.GetString327(), out JsonElement approved) || approved.ValueKind != JsonValueKind.True) throw new UpdateException(StringTable.GetString328(), null);
                    string id = root.GetProperty(StringTable.GetString329()).GetString() ?? StringTable.GetString46();
                    // The ticket is removed before its expiry is checked, so an expired ticket is
                    // consumed and cannot be retried.
                    if (!updateTickets.Remove(id, out var reviewed) || reviewed.Expires < DateTime.UtcNow) throw new UpdateException(StringTable.GetString330(), null);
                    if (reviewed.Update.Source != GetSourceByPort(port)) throw new UpdateException(StringTable.GetString320(), null);
                    // A previous job in any phase other than 333, 334 or 203 blocks a new one, but
                    // only while its worker is still alive.
                    if (updateJobId.Length > 0 && File.Exists(Path.Combine(GetUpdateJobDirectory(updateJobId), StringTable.GetString331())))
                    {
                        using JsonDocument current = JsonDocument.Parse(File.ReadAllText(Path.Combine(GetUpdateJobDirectory(updateJobId), StringTable.GetString331())));
                        string phase = current.RootElement.GetProperty(StringTable.GetString332()).GetString();
                        if (phase != StringTable.GetString333() && phase != StringTable.GetString334() && phase != StringTable.GetString203() && IsUpdateWorkerAlive()) throw new UpdateException(StringTable.GetString335(), null);
                    }
                    UpdateHelpers.PurgeStaleDirectories(Path.Combine(PackageUpdater.ToolRoot, StringTable.GetString310()));
                    string approvedVersion = root.GetProperty(StringTable.GetString336()).GetString();
                    // The approved version must be strictly newer than the ticket's current
                    // version: approving the same version as the current one is refused.
                    if (UpdateHelpers.ParseVersion(approvedVersion) <= UpdateHelpers.ParseVersion(reviewed.Update.CurrentVersion)) throw new UpdateException(StringTable.GetString337(), null);
                    bool executeAfter = root.TryGetProperty(StringTable.GetString338(), out JsonElement deferredValue) && deferredValue.ValueKind == JsonValueKind.True;
                    // A job run immediately first requires that no other bridge is running for the
                    // host PID, while a deferred job skips this check.
                    if (!executeAfter) PackageUpdater.EnsureNoOtherBridges(reviewed.Update.HostPid);
                    string installer = TempFolders.FindPendingJobId(Path.Combine(PackageUpdater.ToolRoot, StringTable.GetString310()));
                    if (installer.Length > 0) throw new UpdateException(StringTable.GetString335(), null);
                    var theme = root.TryGetProperty(StringTable.GetString339(), out JsonElement rawTheme) ? JsonSerializer.Deserialize<Dictionary<string, string>>(rawTheme.GetRawText()) : new Dictionary<string, string>();
                    // The language is set to GetString341 only on an exact match; any other value,
                    // or none, becomes GetString342.
                    var job = reviewed.Update.Copy(); job.ExpectedVersion = approvedVersion; job.Deferred = executeAfter; job.Language = root.TryGetProperty(StringTable.GetString340(), out JsonElement language) && language.GetString() == StringTable.GetString341() ? StringTable.GetString341() : StringTable.GetString342(); job.Theme = theme;
                    // A manual URL must pass ParseSecureUri, and its absolute form is what gets
                    // stored.
                    if (root.TryGetProperty(StringTable.GetString343(), out JsonElement manual)) { job = job.Copy(); job.ManualUrl = UpdateHelpers.ParseSecureUri(manual.GetString()).AbsoluteUri; }
                    string jobDirectory = GetUpdateJobDirectory(job.Id);
                    Directory.CreateDirectory(jobDirectory);
                    string workerPath = Path.Combine(jobDirectory, StringTable.GetString312());
                    if (!PackageUpdater.IsBridgeAssemblyBundled()) throw new UpdateException(StringTable.GetString344(), null);
                    // The overwrite argument is false, so an existing worker file in the directory
                    // makes File.Copy throw, and the request fails with the generic code.
                    File.Copy(job.BridgeExe, workerPath, false);
                    // The job and phase files are written before the worker starts so the worker
                    // finds them when it reads the directory.
                    UpdateHelpers.WriteJsonAtomically(Path.Combine(jobDirectory, StringTable.GetString311()), job);
                    UpdateHelpers.WriteJsonAtomically(Path.Combine(jobDirectory, StringTable.GetString331()), new { phase = StringTable.GetString345(), execute = true, deferred = false });
                    using Process process = Process.Start(new ProcessStartInfo(workerPath) { UseShellExecute = false, CreateNoWindow = true, WindowStyle = ProcessWindowStyle.Hidden, ArgumentList = { StringTable.GetString313(), jobDirectory } }) ?? throw new UpdateException(StringTable.GetString346(), null);
                    // Recording the PID, start ticks and job id ties later status and command
                    // actions to this worker.
                    updateWorkerPid = process.Id; updateWorkerStart = process.StartTime.ToUniversalTime().Ticks; updateJobId = job.Id;
                    return HttpResponse.FromText(JsonSerializer.Serialize(new { ok = true, jobId = job.Id }));
                }
                string jobId = root.GetProperty(StringTable.GetString347()).GetString();
                // Every later action must name the current job, and the id must be a GUID in
                // format 105, so a path-like id is refused before any directory is built.
                if (jobId != updateJobId || !Guid.TryParseExact(jobId, StringTable.GetString105(), out _)) throw new UpdateException(StringTable.GetString320(), null);
                string path = GetUpdateJobDirectory(jobId);
                if (action == StringTable.GetString127())
                {
                    string phaseJson = File.ReadAllText(Path.Combine(path, StringTable.GetString331()));
                    // If the phase is not 203, 333 or 334 and the worker is gone, the phase file
                    // is rewritten as abandoned with phase 203, and that record is returned
                    // instead of the stale one.
                    using (JsonDocument phase = JsonDocument.Parse(phaseJson)) { string current = phase.RootElement.GetProperty(StringTable.GetString332()).GetString(); if (current != StringTable.GetString203() && current != StringTable.GetString333() && current != StringTable.GetString334() && !IsUpdateWorkerAlive()) { var abandoned = new { ok = true, abandoned = true, phase = StringTable.GetString203(), error = StringTable.GetString346(), inProgress = false }; UpdateHelpers.WriteJsonAtomically(Path.Combine(path, StringTable.GetString331()), abandoned); phaseJson = JsonSerializer.Serialize(abandoned); } return HttpResponse.FromText(phaseJson); }
                }
                if (action == StringTable.GetString348() || action == StringTable.GetString349())
                {
                    // Both commands need a live worker. Action 349 also requires phase 203 and
                    // resets the phase to 345 before the command is written.
                    if (!IsUpdateWorkerAlive()) throw new UpdateException(StringTable.GetString346(), null);
                    if (action == StringTable.GetString349())
                    {
                        UpdateHelpers.PurgeStaleDirectories(Path.Combine(PackageUpdater.ToolRoot, StringTable.GetString310()));
                        using JsonDocument phase = JsonDocument.Parse(File.ReadAllText(Path.Combine(path, StringTable.GetString331()))); if (phase.RootElement.GetProperty(StringTable.GetString332()).GetString() != StringTable.GetString203()) throw new UpdateException(StringTable.GetString335(), null);
                        UpdateHelpers.WriteJsonAtomically(Path.Combine(path, StringTable.GetString331()), new { ok = true, phase = StringTable.GetString345(), execute = true, deferred = false });
                    }
                    // The command reaches the worker only through this file in the job directory.
                    UpdateHelpers.WriteJsonAtomically(Path.Combine(path, StringTable.GetString350()), new { action });
                    return HttpResponse.FromText(StringTable.GetString160());
                }
                if (action == StringTable.GetString351())
                {
                    using JsonDocument phase = JsonDocument.Parse(File.ReadAllText(Path.Combine(path, StringTable.GetString331()))); if (!IsUpdateWorkerAlive() || phase.RootElement.GetProperty(StringTable.GetString332()).GetString() != StringTable.GetString352()) throw new UpdateException(StringTable.GetString320(), null);
                    // A restart is allowed only while the worker is alive and in phase 352. It
                    // checks for other bridges with -1, and RestartAfterDelay runs on the thread
                    // pool so this response can still be returned.
                    PackageUpdater.EnsureNoOtherBridges(-1); ThreadPool.QueueUserWorkItem(RestartAfterDelay); return HttpResponse.FromText(StringTable.GetString160());
                }
                throw new UpdateException(StringTable.GetString320(), null);
            }
        }
        catch (Exception exception)
        {
            // UpdateException supplies its own code, UnauthorizedAccessException maps to 354 and
            // everything else to 353; the message is always the same constant, so exception
            // details are not returned.
            string code = exception is UpdateException named ? named.Code : exception is UnauthorizedAccessException ? StringTable.GetString354() : StringTable.GetString353();
            return HttpResponse.FromText(JsonSerializer.Serialize(new { ok = false, accepted = false, error = code, message = StringTable.GetString355() }));
        }
    }
}
