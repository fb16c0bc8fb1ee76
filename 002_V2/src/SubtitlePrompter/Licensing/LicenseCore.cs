/*
 * Works out how this application may run on the current machine: as a signed offline licence, as a
 * licence confirmed online by a server, as a local trial, or in free mode. Licence tokens are
 * built by BuildPayload and SignPayload, and checked by ValidateLicenseText against the embedded
 * public key and the machine code. Trial and online state live in files under the data directory,
 * and the online state is sealed with a key that includes MachineCode. CurrentStatus tries these
 * sources in a fixed order and returns the first that applies. The same canonical JSON writer and
 * AES-GCM/Deflate helpers serve both the licence token and the local state.
 */
using System.Globalization;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Resources;

namespace SubtitlePrompter.Licensing;

public static class LicenseCore
{
    /// <summary>
    /// Written into every payload by BuildPayload and SignPayload, and required by
    /// ValidateLicenseText on both the activation wrapper and the decrypted payload, so changing it
    /// makes every existing token fail the schema check.
    /// </summary>
    public const int SchemaVersion = 4;
    public const string SchemaName = "sealed-license-v4";
    public const string ProductVersion = "1.7.8";
    /// <summary>
    /// Used as the length of every new trial, as one of only two durations ReadTrialWindow accepts
    /// from a state file, and as a constant reported by StatusJson.
    /// </summary>
    public const int DefaultTrialDays = 14;

    /// <summary>
    /// Besides verifying signatures, this text is hashed into both CredentialSealKey and SealKey,
    /// so replacing it also makes existing licence bodies and sealed online state impossible to
    /// decrypt.
    /// </summary>
    public static readonly string PublicKeyPem = StringTable.GetText279();

    /// <summary>
    /// Mutable status record shared by every path in this class; each producer sets only the fields
    /// it knows, and the rest keep the table defaults below, so callers must not treat an empty
    /// field as an error.
    /// </summary>
    public sealed class ValidationResult
    {
        public bool Ok;
        public bool Licensed;
        public bool Trial;
        public bool Grace;
        public bool Locked;
        public bool Offline;
        public bool CheckDue;
        public bool ServerConfirmed;
        public int DaysRemaining;

        public string Reason = StringTable.GetText022();
        public string Mode = StringTable.GetText082();
        public string Message = StringTable.GetText022();
        public string Tier = StringTable.GetText082();
        public string Edition = StringTable.GetText082();
        public string Customer = StringTable.GetText022();
        public string LicenseId = StringTable.GetText022();
        public string Expires = StringTable.GetText022();
        public string Source = StringTable.GetText022();
        public string LicenseType = StringTable.GetText022();
        public string ServerUrl = StringTable.GetText022();
        public string ActivationCode = StringTable.GetText022();
        public JsonElement[] ActivationHistory = Array.Empty<JsonElement>();
        public string LastValidatedAt = StringTable.GetText022();
        public List<string> Features = new();
    }

    public static bool IsLifetime(ValidationResult status)
    {
        // Two cases count as lifetime, and both need Licensed: Expires equals the same no-expiry
        // text that BuildPayload writes when no expiry is given, or LicenseType matches a table
        // value and Expires parses, read as UTC when it has no offset, to exactly the fixed
        // far-future instant below. A value one second earlier is not lifetime.
        return status.Licensed
            && (string.Equals(status.Expires, StringTable.GetText077(), StringComparison.OrdinalIgnoreCase)
                || (string.Equals(status.LicenseType, StringTable.GetText096(), StringComparison.OrdinalIgnoreCase)
                    && DateTimeOffset.TryParse(
                        status.Expires,
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.AssumeUniversal,
                        out DateTimeOffset expirySentinel)
                    && expirySentinel == new DateTimeOffset(2199, 12, 31, 23, 59, 59, TimeSpan.Zero)));
    }

    public static string AppDataDir()
    {
        // On Linux the environment base directory is used only when it is set and fully qualified;
        // a relative value falls back to a directory under the user profile, and the same two
        // application segments are appended in every branch.
        if (OperatingSystem.IsLinux())
        {
            var xdgDataHome = Environment.GetEnvironmentVariable(StringTable.GetText162());
            if (string.IsNullOrWhiteSpace(xdgDataHome) || !Path.IsPathFullyQualified(xdgDataHome))
                xdgDataHome = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), StringTable.GetText163(), StringTable.GetText164());
            return Path.Combine(xdgDataHome, StringTable.GetText165(), StringTable.GetText166());
        }
        // macOS uses its environment directory only when one is set; otherwise control falls
        // through to the generic branch below rather than to a macOS-specific default.
        if (OperatingSystem.IsMacOS())
        {
            var applicationSupport = Environment.GetEnvironmentVariable(StringTable.GetText167());
            if (!string.IsNullOrWhiteSpace(applicationSupport))
                return Path.Combine(applicationSupport, StringTable.GetText168(), StringTable.GetText169(), StringTable.GetText165(), StringTable.GetText166());
        }
        var local = Environment.GetEnvironmentVariable(StringTable.GetText170());
        if (string.IsNullOrWhiteSpace(local))
            local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        return Path.Combine(local, StringTable.GetText165(), StringTable.GetText166());
    }

    /// <summary>
    /// Each path helper takes an optional data directory so that tests and callers holding a
    /// directory skip AppDataDir; a null value resolves the per-platform directory on every call.
    /// </summary>
    public static string LicensePath(string? dataDir = null) =>
        Path.Combine(dataDir ?? AppDataDir(), StringTable.GetText171());

    public static string LegacyLicensePath(string? dataDir = null) =>
        Path.Combine(dataDir ?? AppDataDir(), StringTable.GetText172());

    public static string TrialStatePath(string? dataDir = null) =>
        Path.Combine(dataDir ?? AppDataDir(), StringTable.GetText173());

    public static string OnlineStatePath(string? dataDir = null) =>
        Path.Combine(dataDir ?? AppDataDir(), StringTable.GetText174());

    /// <summary>Stable machine binding: SHA-256 of OS-specific machine identifiers.</summary>
    public static string MachineCode()
    {
        // The platform probe comes first; when it yields null or whitespace, the machine name and
        // user name are joined instead. Because the input is trimmed and lowercased before
        // hashing, case changes in the identifier do not change the code.
        var raw = LinuxMachineIdProbe();
        if (string.IsNullOrWhiteSpace(raw))
            raw = Environment.MachineName + StringTable.GetText175() + Environment.UserName;
        raw = StringTable.GetText176() + raw.Trim().ToLowerInvariant();
        using var sha = SHA256.Create();
        var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(raw));
        // The hash is 32 bytes. Substring(0, 32) keeps the first 32 characters of the converted
        // text, and the Range below cuts them into eight 4-character groups at offsets 0, 4, …,
        // 28, which are joined with the table separator.
        var hex = BitConverter.ToString(hash).Replace(StringTable.GetText177(), StringTable.GetText022()).Substring(0, 32);
        return StringTable.GetText178() + string.Join(StringTable.GetText177(),
            Enumerable.Range(0, 8).Select(i => hex.Substring(i * 4, 4)));
    }

    /// <summary>
    /// Despite its name, this probe handles Linux, macOS and Windows in turn, and returns an empty
    /// string for any other platform and for every failure; the Windows branch alone can return
    /// null, when the registry value is missing or not a string.
    /// </summary>
    private static string? LinuxMachineIdProbe()
    {
        if (OperatingSystem.IsLinux())
        {
            try
            {
                var path = StringTable.GetText179();
                var mid = File.ReadAllText(path).Trim();
                // A value read from the identifier file is used only when it matches the table
                // pattern; anything else becomes empty, so MachineCode falls back to the machine
                // and user names.
                return System.Text.RegularExpressions.Regex.IsMatch(mid, StringTable.GetText180())
                    ? mid
                    : StringTable.GetText022();
            }
            catch { return StringTable.GetText022(); }
        }

        if (OperatingSystem.IsMacOS())
        {
            try
            {
                var psi = new System.Diagnostics.ProcessStartInfo(
                    StringTable.GetText181(),
                    StringTable.GetText182())
                { RedirectStandardOutput = true, UseShellExecute = false, CreateNoWindow = true };
                using var proc = System.Diagnostics.Process.Start(psi);
                // Standard output is read to the end before WaitForExit so the child cannot block
                // on a full pipe; the 2000 ms wait only bounds cleanup after the output is already
                // in hand.
                var output = proc?.StandardOutput.ReadToEnd() ?? StringTable.GetText022();
                proc?.WaitForExit(2000);
                // The identifier is the text after the table marker up to the next double quote;
                // if the marker is missing or the quote comes right after it, nothing is taken and
                // the empty result below is returned.
                var index = output.IndexOf(StringTable.GetText183(), StringComparison.Ordinal);
                if (index >= 0)
                {
                    index += StringTable.GetText183().Length;
                    var end = output.IndexOf('"', index);
                    if (end > index) return output.Substring(index, end - index);
                }
            }
            catch { }
            return StringTable.GetText022();
        }

        if (!OperatingSystem.IsWindows())
            return StringTable.GetText022();

        try
        {
            using var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(StringTable.GetText184());
            return key?.GetValue(StringTable.GetText185()) as string;
        }
        catch { return StringTable.GetText022(); }
    }

    // ---------------------------------------------------------------- payload
    public static Dictionary<string, object> BuildPayload(
        string machine, string customer, string tier, string starts, string expires,
        int deviceAllowance, int subscriptionDays, int graceDays, string note = "")
    {
        // NormalizeTier runs first and throws for any tier it does not accept, so no payload is
        // ever built for an unsupported tier.
        tier = NormalizeTier(tier);
        var features = FeaturesForTier(tier);
        var issuedAt = DateTime.UtcNow;
        return new Dictionary<string, object>(StringComparer.Ordinal)
        {
            [StringTable.GetText071()] = StringTable.GetText186(),
            [StringTable.GetText187()] = SchemaVersion,
            [StringTable.GetText188()] = StringTable.GetText189() + issuedAt.ToString(StringTable.GetText190(),
                CultureInfo.InvariantCulture) + StringTable.GetText177() + Guid.NewGuid().ToString(StringTable.GetText086())[..12],
            [StringTable.GetText191()] = (machine ?? StringTable.GetText022()).Trim(),
            [StringTable.GetText192()] = (customer ?? StringTable.GetText022()).Trim(),
            [StringTable.GetText193()] = (note ?? StringTable.GetText022()).Trim(),
            [StringTable.GetText194()] = tier,
            [StringTable.GetText195()] = features,
            [StringTable.GetText196()] = issuedAt.ToString(StringTable.GetText095(),
                CultureInfo.InvariantCulture),
            [StringTable.GetText197()] = string.IsNullOrWhiteSpace(starts)
                ? issuedAt.ToString(StringTable.GetText095(),
                    CultureInfo.InvariantCulture)
                : starts.Trim(),
            [StringTable.GetText198()] = string.IsNullOrWhiteSpace(expires) ? StringTable.GetText077() : expires.Trim(),
            [StringTable.GetText199()] = Math.Max(1, deviceAllowance),
            [StringTable.GetText200()] = Math.Max(0, subscriptionDays),
            [StringTable.GetText201()] = Math.Max(0, graceDays),
        };
    }

    public static string NormalizeTier(string tier)
    {
        // Null becomes empty, and the value is trimmed and lowercased before the single accepted
        // value is compared, so padded or upper-case spellings of that tier are accepted and
        // everything else throws.
        tier = (tier ?? StringTable.GetText022()).Trim().ToLowerInvariant();
        if (tier == StringTable.GetText078()) return StringTable.GetText078();
        throw new InvalidOperationException(StringTable.GetText202());
    }

    public static List<string> FeaturesForTier(string tier)
    {
        // The tier is checked again here, so an unknown tier throws instead of producing an empty
        // feature list.
        tier = NormalizeTier(tier);
        var features = new List<string> { StringTable.GetText078() };
        return features;
    }

    /// <summary>PEM private key (PKCS#1 or PKCS#8).</summary>
    public static string SignPayload(Dictionary<string, object> payload, string privateKeyPem)
    {
        // The format and schema keys are overwritten on the caller's dictionary before
        // canonicalising, so the signed content always carries the current schema even if the
        // payload came from elsewhere.
        if (payload == null) throw new ArgumentNullException(StringTable.GetText203());
        if (string.IsNullOrWhiteSpace(privateKeyPem))
            throw new InvalidOperationException(StringTable.GetText204());
        payload[StringTable.GetText071()] = StringTable.GetText186();
        payload[StringTable.GetText187()] = SchemaVersion;
        var canonical = Canonicalize(payload);
        // The canonical JSON is compressed and encrypted with the credential key; the RSA
        // signature then covers the base64url body text itself, not the plaintext, which is why
        // ValidateLicenseText can verify the signature before decrypting anything.
        var body = Base64UrlEncode(CredentialSealEncrypt(Encoding.UTF8.GetBytes(canonical)));
        using var rsa = RsaFromPem(privateKeyPem);
        var sig = rsa.SignData(Encoding.UTF8.GetBytes(body), HashAlgorithmName.SHA256,
            RSASignaturePadding.Pkcs1);
        return StringTable.GetText205() + body + StringTable.GetText085() + Base64UrlEncode(sig) + Environment.NewLine;
    }

    // ----------------------------------------------------------- verification
    public static ValidationResult ValidateLicenseText(string jsonText, string currentMachine)
    {
        // The result starts as a failure with Ok false; each early return keeps that state and
        // changes only Message, and every exception below, including PayloadDate's, ends up in
        // Message through the final catch.
        var st = new ValidationResult
        {
            Ok = false, Licensed = false, Mode = StringTable.GetText063(),
            Message = StringTable.GetText206(),
        };
        try
        {
            var trimmedLicense = (jsonText ?? StringTable.GetText022()).Trim();
            // Input starting with the table prefix is an activation wrapper: a JSON object whose
            // format and schema must match, and whose token string is then checked exactly like a
            // bare token.
            if (trimmedLicense.StartsWith(StringTable.GetText207(), StringComparison.Ordinal))
            {
                using var activationDoc = JsonDocument.Parse(trimmedLicense);
                JsonElement container = activationDoc.RootElement;
                if (container.ValueKind != JsonValueKind.Object)
                {
                    st.Message = StringTable.GetText208();
                    return st;
                }
                container = activationDoc.RootElement;
                var activation = container.EnumerateObject()
                    .ToDictionary(p => p.Name, p => p.Value.Clone(), StringComparer.Ordinal);
                if (!activation.TryGetValue(StringTable.GetText071(), out var format) || format.ValueKind != JsonValueKind.String ||
                    format.GetString() != StringTable.GetText186() || Num(activation, StringTable.GetText187()) != SchemaVersion)
                {
                    st.Message = StringTable.GetText209();
                    return st;
                }
                if (!activation.TryGetValue(StringTable.GetText210(), out var tokenElement) || tokenElement.ValueKind != JsonValueKind.String)
                {
                    st.Message = StringTable.GetText211();
                    return st;
                }
                trimmedLicense = tokenElement.GetString() ?? StringTable.GetText022();
            }
            // A bare token must split on '.' into exactly three parts with the expected first part
            // and two non-blank parts; a dot inside either base64url part is impossible, because
            // that alphabet has no dots.
            var parts = trimmedLicense.Split('.');
            if (parts.Length != 3 || parts[0] != StringTable.GetText212() || string.IsNullOrWhiteSpace(parts[1]) || string.IsNullOrWhiteSpace(parts[2]))
            {
                st.Message = StringTable.GetText213();
                return st;
            }
            var body = parts[1];
            var sig = Base64UrlDecode(parts[2]);
            // The signature is checked before the body is decrypted or parsed, so a body that was
            // not signed with the matching private key never reaches decryption or JSON parsing.
            using (var rsa = RsaFromPublicPem(PublicKeyPem))
            {
                if (!rsa.VerifyData(Encoding.UTF8.GetBytes(body), sig, HashAlgorithmName.SHA256,
                    RSASignaturePadding.Pkcs1))
                {
                    st.Message = StringTable.GetText214();
                    return st;
                }
            }
            Dictionary<string, JsonElement> payload;
            using (var payloadDoc = JsonDocument.Parse(Encoding.UTF8.GetString(CredentialSealDecrypt(Base64UrlDecode(body)))))
            {
                JsonElement container = payloadDoc.RootElement;
                if (container.ValueKind != JsonValueKind.Object)
                {
                    st.Message = StringTable.GetText215();
                    return st;
                }
                container = payloadDoc.RootElement;
                payload = container
                    .EnumerateObject()
                    .ToDictionary(p => p.Name, p => p.Value.Clone(), StringComparer.Ordinal);
            }
            if (Str(payload, StringTable.GetText071()) != StringTable.GetText186() || Num(payload, StringTable.GetText187()) != SchemaVersion)
            {
                st.Message = StringTable.GetText216();
                return st;
            }
            var machine = Str(payload, StringTable.GetText191());
            // The machine binding is compared case-insensitively, so a token whose machine code
            // differs from MachineCode only in letter case still matches.
            if (!StringComparer.OrdinalIgnoreCase.Equals(machine, currentMachine))
            {
                st.Message = StringTable.GetText217();
                return st;
            }
            var tier = NormalizeTier(Str(payload, StringTable.GetText194()));
            var validFrom = PayloadDate(Str(payload, StringTable.GetText197()));
            if (validFrom is not null)
            {
                var localToday = DateTime.UtcNow.Date;
                // Both sides are UTC calendar dates, so a licence becomes valid at UTC midnight of
                // its start date whatever the local time zone.
                if (localToday < validFrom.Value.Date)
                {
                    st.Message = StringTable.GetText218();
                    return st;
                }
            }
            var expires = Str(payload, StringTable.GetText198());
            var graceDays = Math.Max(0, Num(payload, StringTable.GetText201()));
            var expiry = ParseYmd(expires);
            var today = DateTime.UtcNow.Date;
            // Grace is counted in whole UTC days after expiry. With expiry on the 10th and 3 grace
            // days, the 10th itself is fully licensed, the 11th to the 13th are in grace, and from
            // the 14th pastGrace holds. No expiry date means neither flag can be set.
            var pastGrace = expiry.HasValue && today > expiry.Value.Date.AddDays(graceDays);
            var inGrace = expiry.HasValue && today > expiry.Value.Date && today <= expiry.Value.Date.AddDays(graceDays);
            if (pastGrace)
            {
                // Past grace the result is Ok but not Licensed, and tier, edition and features are
                // emptied; CurrentStatus relies on Licensed being false here to fall through to
                // online and trial checks.
                st.Ok = true; st.Mode = StringTable.GetText025();
                st.Message = StringTable.GetText219();
                st.Tier = StringTable.GetText082();
                st.Edition = StringTable.GetText082();
                st.Features = new List<string>();
                return st;
            }
            st.Ok = true; st.Licensed = true; st.Grace = inGrace;
            st.Mode = inGrace ? StringTable.GetText079() : tier;
            st.Message = inGrace ? StringTable.GetText220() : StringTable.GetText106();
            st.Tier = tier; st.Edition = tier;
            st.Customer = Str(payload, StringTable.GetText192());
            st.LicenseId = Str(payload, StringTable.GetText188());
            st.Expires = string.IsNullOrWhiteSpace(expires) ? StringTable.GetText077() : expires;
            st.Features = FeaturesForTier(tier);
            // Within grace the expiry is already past, so the difference is negative and is
            // clamped to 0; a licence without an expiry reports 9999 days.
            st.DaysRemaining = expiry.HasValue ? Math.Max(0, (int)(expiry.Value.Date - today).TotalDays) : 9999;
        }
        catch (Exception e) { st.Message = e.Message; }
        return st;
    }

    // ----------------------------------------------------------------- trial
    public static ValidationResult TrialOrFreeStatus(string dataDir, bool startTrial = true)
    {
        // Uses the current UTC time; the inner method takes the time as a parameter so that its
        // day counting can be driven with a fixed clock.
        return EvaluateTrialState(dataDir, startTrial, DateTimeOffset.UtcNow);
    }

    /// <summary>
    /// Reads the trial window (start, end) from the trial state. Malformed state
    /// surfaces as InvalidDataException.
    /// </summary>
    private static (DateTimeOffset Start, DateTimeOffset End) ReadTrialWindow(JsonObject state)
    {
        // The start text must parse, or InvalidDataException is thrown. A missing duration counts
        // as 7 days, and any duration other than 7 or DefaultTrialDays is rejected.
        DateTime startLocal;
        var startText = state[StringTable.GetText221()]?.GetValue<string>();
        if (!DateTime.TryParse(startText, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out startLocal))
            throw new InvalidDataException(StringTable.GetText222());
        var durationDays = state[StringTable.GetText223()]?.GetValue<int>() ?? 7;
        if (durationDays != 7 && durationDays != DefaultTrialDays)
            throw new InvalidDataException(StringTable.GetText224());
        DateTimeOffset started;
        // An exact start timestamp, when present, wins. Older state holding only the start text is
        // taken as UTC midnight of that date, after converting the parsed value to UTC.
        if (state.TryGetPropertyValue(StringTable.GetText225(), out var startedNode))
        {
            var startedText = startedNode?.GetValue<string>() ?? StringTable.GetText022();
            started = DateTimeOffset.ParseExact(startedText, StringTable.GetText070(),
                CultureInfo.InvariantCulture);
        }
        else
        {
            started = new DateTimeOffset(startLocal.ToUniversalTime().Date, TimeSpan.Zero);
        }
        return (started, started.AddDays(durationDays));
    }

    /// <summary>
    /// Returns the trial end as Unix seconds only while the window is open, meaning started at or
    /// before now and ending strictly after now; a missing file, non-object JSON or any listed
    /// parse or access failure gives null instead of an exception.
    /// </summary>
    internal static long? ReadActiveTrialExpiry(string dataDir, DateTimeOffset nowUtc)
    {
        try
        {
            var text = File.ReadAllText(TrialStatePath(dataDir));
            var node = JsonNode.Parse(text) as JsonObject;
            if (node is null)
            {
                return null;
            }

            var (started, ends) = ReadTrialWindow(node);
            var bound = ends.ToUnixTimeSeconds();
            return started <= nowUtc && bound > nowUtc.ToUnixTimeSeconds()
                ? bound
                : null;
        }
        catch (Exception exception) when (
            exception is IOException
            or InvalidDataException
            or UnauthorizedAccessException
            or JsonException
            or InvalidOperationException
            or FormatException
            or ArgumentException)
        {
            return null;
        }
    }

    internal static ValidationResult EvaluateTrialState(string dataDir, bool startTrial, DateTimeOffset nowUtc)
    {
        // All reads and writes of the trial file happen under a named mutex derived from the file
        // path, so two processes starting at once cannot both create a trial or read a
        // half-written file.
        var path = TrialStatePath(dataDir);
        var days = 0;
        try
        {
            // The full path is hashed so the mutex name has a fixed length and valid characters;
            // on Windows it is upper-cased first, because paths there ignore case and different
            // spellings of one file must share one mutex.
            var normalized = Path.GetFullPath(path);
            if (OperatingSystem.IsWindows())
                normalized = normalized.ToUpperInvariant();
            var hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(normalized)));
            using var mutex = new Mutex(false, StringTable.GetText226() + hash);
            try { mutex.WaitOne(); }
            catch (AbandonedMutexException) { }
            try
            {
                var existed = File.Exists(path);
                var node = existed ? JsonNode.Parse(File.ReadAllText(path, Encoding.UTF8))!.AsObject() : new JsonObject();
                if (existed)
                {
                    var (started, ends) = ReadTrialWindow(node);
                    // Remaining days are rounded up and clamped to the window length. For a 14-day
                    // window, 11.5 days left gives 12, any time after the end gives 0, and a clock
                    // set before the start would give more than 14 and is capped at 14.
                    days = Math.Clamp((int)Math.Ceiling((ends - nowUtc).TotalDays), 0, (int)(ends - started).TotalDays);
                }
                else if (!startTrial)
                {
                    // When no trial exists and none should be started, this reports that a trial
                    // is still available with the full default length, without writing anything.
                    return new ValidationResult
                    {
                        Ok = true, Mode = StringTable.GetText227(), Message = StringTable.GetText228(),
                        DaysRemaining = DefaultTrialDays,
                    };
                }
                else
                {
                    var startedUtc = nowUtc.ToUniversalTime();
                    var startedDate = startedUtc.ToString(StringTable.GetText095(), CultureInfo.InvariantCulture);
                    // An existing identifier is kept; on this path the object is always new, so a
                    // fresh GUID is written.
                    if (node[StringTable.GetText229()] is null)
                        node[StringTable.GetText229()] = Guid.NewGuid().ToString(StringTable.GetText086());
                    node[StringTable.GetText223()] = DefaultTrialDays;
                    node[StringTable.GetText221()] = startedDate;
                    node[StringTable.GetText230()] = startedDate;
                    node[StringTable.GetText225()] = startedUtc.ToString(
                        StringTable.GetText070(), CultureInfo.InvariantCulture);
                    Directory.CreateDirectory(dataDir);
                    // The new state is written to a uniquely named temporary file and then moved
                    // over the target, so readers never see a partly written file; the finally
                    // removes the temporary file if the move did not happen.
                    var temp = path + StringTable.GetText085() + Guid.NewGuid().ToString(StringTable.GetText086()) + StringTable.GetText087();
                    try
                    {
                        File.WriteAllText(temp, node.ToJsonString());
                        File.Move(temp, path, overwrite: true);
                    }
                    finally
                    {
                        if (File.Exists(temp))
                            File.Delete(temp);
                    }
                    days = DefaultTrialDays;
                }
            }
            finally { mutex.ReleaseMutex(); }
        }
        catch { }
        if (days > 0)
            return new ValidationResult
            {
                Ok = true, Mode = StringTable.GetText231(), Message = StringTable.GetText232(), Licensed = false,
                Trial = true, Locked = false, Tier = StringTable.GetText078(), Edition = StringTable.GetText233(),
                Features = new List<string> { StringTable.GetText078() }, DaysRemaining = days,
            };
        return new ValidationResult
        {
            Ok = true, Mode = StringTable.GetText082(), Message = StringTable.GetText234(), Locked = false,
            Tier = StringTable.GetText082(), Edition = StringTable.GetText082(), Features = new List<string>(),
        };
    }

    /// <summary>Structured status as JSON.</summary>
    public static string StatusJson(ValidationResult status, string dataDir, string machine)
    {
        // A sorted dictionary with ordinal order makes the JSON keys come out in the same order on
        // every run; the machine code is written under two keys, and several entries are fixed
        // constants, not status fields.
        var obj = new SortedDictionary<string, object?>(StringComparer.Ordinal)
        {
            [StringTable.GetText060()] = status.Ok,
            [StringTable.GetText235()] = status.Mode,
            [StringTable.GetText064()] = status.Message,
            [StringTable.GetText236()] = status.Licensed,
            [StringTable.GetText231()] = status.Trial,
            [StringTable.GetText079()] = status.Grace,
            [StringTable.GetText237()] = status.Offline,
            [StringTable.GetText238()] = status.CheckDue,
            [StringTable.GetText239()] = status.ServerConfirmed,
            [StringTable.GetText240()] = status.Reason,
            [StringTable.GetText241()] = false,
            [StringTable.GetText194()] = status.Tier,
            [StringTable.GetText242()] = status.Edition,
            [StringTable.GetText195()] = status.Features,
            [StringTable.GetText191()] = machine,
            [StringTable.GetText243()] = machine,
            [StringTable.GetText192()] = status.Customer,
            [StringTable.GetText188()] = status.LicenseId,
            [StringTable.GetText244()] = status.Source,
            [StringTable.GetText032()] = status.LicenseType,
            [StringTable.GetText245()] = status.ActivationCode,
            [StringTable.GetText096()] = IsLifetime(status),
            [StringTable.GetText066()] = status.ActivationHistory,
            [StringTable.GetText075()] = status.LastValidatedAt,
            [StringTable.GetText198()] = status.Expires,
            [StringTable.GetText246()] = status.DaysRemaining,
            [StringTable.GetText227()] = true,
            [StringTable.GetText223()] = DefaultTrialDays,
            [StringTable.GetText187()] = StringTable.GetText048(),
            [StringTable.GetText247()] = dataDir,
        };
        return JsonSerializer.Serialize(obj) + Environment.NewLine;
    }

    // ---------------------------------------------------------------- online
    public static string LicenseServerUrl() =>
        (Environment.GetEnvironmentVariable(StringTable.GetText113())
            ?? Environment.GetEnvironmentVariable(StringTable.GetText114())
            ?? StringTable.GetText035()).TrimEnd('/');

    public static ValidationResult CurrentStatus(string dataDir, string machine)
    {
        // An offline licence wins only when it is Licensed; a past-grace or invalid token falls
        // through to the online state.
        if (File.Exists(LicensePath(dataDir)))
        {
            var offline = ValidateLicenseText(File.ReadAllText(LicensePath(dataDir)), machine);
            if (offline.Licensed) return offline;
        }
        try
        {
            // Any failure while reading the online state, such as a missing, tampered or
            // foreign-machine file, is ignored so the trial check still runs.
            if (OnlineStatus(dataDir) is { } online) return online;
        }
        catch { }
        // Falls back with startTrial true, so asking for the current status can create the trial
        // state file on first use.
        return TrialOrFreeStatus(dataDir);
    }

    /// <summary>Status from the sealed online state; null when there is none or it has expired.</summary>
    public static ValidationResult? OnlineStatus(string dataDir)
    {
        // Unsealing throws when the file is tampered with or was sealed on another machine,
        // because SealKey includes MachineCode; the caller must handle that.
        if (!File.Exists(OnlineStatePath(dataDir))) return null;
        var state = UnsealLocalState(File.ReadAllText(OnlineStatePath(dataDir)));
        var expires = StateString(state, StringTable.GetText031());
        // Days are rounded up, so 0.2 days left counts as 1 and the licence stays active until the
        // stored expiry passes; an unparsable expiry throws.
        var days = (int)Math.Ceiling((DateTimeOffset.Parse(expires, CultureInfo.InvariantCulture) - DateTimeOffset.UtcNow).TotalDays);
        if (days <= 0) return null;
        return new ValidationResult
        {
            Ok = true, Licensed = true, ServerConfirmed = true, Mode = StringTable.GetText078(),
            Message = StringTable.GetText106(), Tier = StringTable.GetText078(), Edition = StringTable.GetText078(),
            Features = FeaturesForTier(StringTable.GetText078()), Source = StringTable.GetText073(), Expires = expires,
            LicenseType = StateString(state, StringTable.GetText032()), DaysRemaining = days,
            LastValidatedAt = StateString(state, StringTable.GetText075()),
            ActivationHistory = state.TryGetValue(StringTable.GetText066(), out var history) && history.ValueKind == JsonValueKind.Array
                ? history.EnumerateArray().ToArray() : Array.Empty<JsonElement>(),
        };
    }

    /// <summary>Sends the key to the licence server (activate or validate path); an accepted key is sealed into the online state.</summary>
    public static ValidationResult OnlineLicense(string dataDir, string machine, string key, string endpoint)
    {
        // Source is set at once so every failure result names the online path; on success the
        // returned result is rebuilt from the saved state instead.
        var st = new ValidationResult { Mode = StringTable.GetText063(), Source = StringTable.GetText073() };
        try
        {
            var request = new Dictionary<string, object>
            {
                [StringTable.GetText043()] = key,
                [StringTable.GetText044()] = machine,
                [StringTable.GetText045()] = machine,
                [StringTable.GetText046()] = StringTable.GetText097(),
                [StringTable.GetText047()] = ProductVersion,
                [StringTable.GetText049()] = StringTable.GetText050(),
            };
            // The call blocks on async HTTP for up to 20 seconds; the URL is LicenseServerUrl,
            // with trailing slashes removed, followed by the endpoint argument.
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
            using var response = http.PostAsync(LicenseServerUrl() + endpoint, new StringContent(
                JsonSerializer.Serialize(request), Encoding.UTF8, StringTable.GetText052())).GetAwaiter().GetResult();
            var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            Dictionary<string, JsonElement> answer;
            // A body that is not a JSON object becomes an empty dictionary, so the checks below
            // fail and the HTTP status code builds the message.
            try { answer = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(text) ?? new(); }
            catch (JsonException) { answer = new(); }
            // Both response flags must be JSON true. The message is the server's own when it is
            // non-empty, otherwise a generic text for a 2xx status, otherwise a prefix followed by
            // the numeric status code, such as 403.
            if (!StateBool(answer, StringTable.GetText060()) || !StateBool(answer, StringTable.GetText061()))
            {
                st.Reason = StateString(answer, StringTable.GetText063());
                st.Message = StateString(answer, StringTable.GetText064()) is { Length: > 0 } message ? message
                    : response.IsSuccessStatusCode ? StringTable.GetText142()
                    : StringTable.GetText057() + (int)response.StatusCode;
                return st;
            }
            var expires = DateTimeOffset.Parse(StateString(answer, StringTable.GetText031()), CultureInfo.InvariantCulture);
            Directory.CreateDirectory(dataDir);
            // The key, normalised expiry, licence type, history and local validation time are
            // sealed with the machine-bound key, so the saved file only works on this machine.
            File.WriteAllText(OnlineStatePath(dataDir), SealLocalState(new Dictionary<string, object?>
            {
                [StringTable.GetText071()] = StringTable.GetText072(),
                [StringTable.GetText024()] = key,
                [StringTable.GetText031()] = expires.ToString(StringTable.GetText070(), CultureInfo.InvariantCulture),
                [StringTable.GetText032()] = StateString(answer, StringTable.GetText032()),
                [StringTable.GetText066()] = answer.GetValueOrDefault(StringTable.GetText066()),
                [StringTable.GetText075()] = DateTimeOffset.UtcNow.ToString(StringTable.GetText070(), CultureInfo.InvariantCulture),
            }));
            // Re-reads the saved state so the result matches what later calls to CurrentStatus
            // see; an expiry already in the past yields null there and falls back to the trial.
            return OnlineStatus(dataDir) ?? TrialOrFreeStatus(dataDir);
        }
        catch (Exception e) { st.Message = StringTable.GetText033() + e.Message; }
        return st;
    }

    /// <summary>Checks the saved key online again; a key the server refuses is removed.</summary>
    public static ValidationResult RefreshOnline(string dataDir, string machine)
    {
        // A missing or unreadable state file throws into the catch and the status is simply
        // recomputed.
        try
        {
            var state = UnsealLocalState(File.ReadAllText(OnlineStatePath(dataDir)));
            var st = OnlineLicense(dataDir, machine, StateString(state, StringTable.GetText024()), StringTable.GetText036());
            // The saved key is deleted only when the server gave a reason; network or parsing
            // failures set only Message and leave Reason empty, so the state survives an outage.
            if (!st.Ok && st.Reason.Length > 0) File.Delete(OnlineStatePath(dataDir));
        }
        catch { }
        return CurrentStatus(dataDir, machine);
    }

    // ------------------------------------------------------------ canonical
    /// <summary>
    /// Canonical JSON with ordinally sorted keys and compact separators.
    /// </summary>
    public static string Canonicalize(Dictionary<string, object> obj)
    {
        // The same payload always gives the same text because keys are sorted ordinally at every
        // level; SignPayload and SealLocalState both depend on this to produce repeatable bytes.
        var sb = new StringBuilder();
        WriteValue(sb, obj);
        return sb.ToString();
    }

    private static void WriteValue(StringBuilder sb, object? v)
    {
        if (v is null) { sb.Append(StringTable.GetText248()); return; }
        if (v is JsonElement el)
        {
            WriteElement(sb, el);
            return;
        }
        if (v is string s)
        {
            sb.Append(JsonSerializer.Serialize(s));
            return;
        }
        if (v is bool b) { sb.Append(b ? StringTable.GetText250() : StringTable.GetText249()); return; }
        // Only integer types are written by hand with the invariant culture; other numeric and
        // unlisted types fall to JsonSerializer at the end.
        if (v is int or long or short or byte)
        {
            sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
            return;
        }
        // Strings are handled above, so this branch sees only string sequences such as feature
        // lists; a null item is written as the empty table string.
        if (v is IEnumerable<string> sl)
        {
            sb.Append('[');
            var first = true;
            foreach (var item in sl)
            {
                if (!first) sb.Append(',');
                first = false;
                sb.Append(JsonSerializer.Serialize(item ?? StringTable.GetText022()));
            }
            sb.Append(']');
            return;
        }
        if (v is IDictionary<string, object> d)
        {
            sb.Append('{');
            var first = true;
            foreach (var key in d.Keys.OrderBy(k => k, StringComparer.Ordinal))
            {
                // One table key is left out of every dictionary level, and WriteElement skips the
                // same name inside JSON objects.
                if (key == StringTable.GetText251()) continue;
                if (!first) sb.Append(',');
                first = false;
                sb.Append(JsonSerializer.Serialize(key));
                sb.Append(':');
                WriteValue(sb, d[key]);
            }
            sb.Append('}');
            return;
        }
        sb.Append(JsonSerializer.Serialize(v));
    }

    private static void WriteElement(StringBuilder sb, JsonElement el)
    {
        switch (el.ValueKind)
        {
            case JsonValueKind.Object:
                sb.Append('{');
                var object_first = true;
                foreach (var prop in el.EnumerateObject()
                    .Where(p => p.Name != StringTable.GetText251())
                    .OrderBy(p => p.Name, StringComparer.Ordinal))
                {
                    if (!object_first) sb.Append(',');
                    object_first = false;
                    sb.Append(JsonSerializer.Serialize(prop.Name));
                    sb.Append(':');
                    WriteElement(sb, prop.Value);
                }
                sb.Append('}');
                break;
            case JsonValueKind.Array:
                sb.Append('[');
                var array_first = true;
                foreach (var item in el.EnumerateArray())
                {
                    if (!array_first) sb.Append(',');
                    array_first = false;
                    WriteElement(sb, item);
                }
                sb.Append(']');
                break;
            case JsonValueKind.String:
                sb.Append(JsonSerializer.Serialize(el.GetString() ?? StringTable.GetText022()));
                break;
            case JsonValueKind.Number:
                // Numbers keep their original raw text, so a value parsed from JSON is written
                // exactly as it arrived, without reformatting.
                sb.Append(el.GetRawText());
                break;
            case JsonValueKind.True:
                sb.Append(StringTable.GetText250()); break;
            case JsonValueKind.False:
                sb.Append(StringTable.GetText249()); break;
            default:
                sb.Append(StringTable.GetText248()); break;
        }
    }

    public static string ToPrettyJson(Dictionary<string, object> obj) =>
        JsonSerializer.Serialize(obj, new JsonSerializerOptions { WriteIndented = true }) + Environment.NewLine;

    // ---------------------------------------------------------- local state

    public static string SealLocalState(IDictionary<string, object?> obj)
    {
        // The dictionary is copied with ordinal comparison before canonicalising; null values
        // become the JSON null literal.
        if (obj == null) throw new ArgumentNullException(StringTable.GetText252());
        var canonical = Canonicalize(new Dictionary<string, object>(obj!, StringComparer.Ordinal));
        var body = Base64UrlEncode(SealEncrypt(Encoding.UTF8.GetBytes(canonical)));
        var mac = Base64UrlEncode(StateHmac(body));
        // The HMAC covers the base64url body text, so UnsealLocalState can reject a changed body
        // before decrypting it.
        return StringTable.GetText253() + body + StringTable.GetText085() + mac + Environment.NewLine;
    }

    public static Dictionary<string, JsonElement> UnsealLocalState(string text)
    {
        var parts = (text ?? StringTable.GetText022()).Trim().Split('.');
        // Input must have exactly three dot-separated parts with the expected first part; any
        // other shape throws.
        if (parts.Length != 3 || parts[0] != StringTable.GetText254())
            throw new InvalidOperationException(StringTable.GetText255());
        var expected = Base64UrlEncode(StateHmac(parts[1]));
        // FixedTimeEquals also returns false when the lengths differ, so a shortened MAC fails
        // here and no exception comes from the comparison.
        if (!CryptographicOperations.FixedTimeEquals(
                Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(parts[2])))
            throw new InvalidOperationException(StringTable.GetText256());
        using var payload = JsonDocument.Parse(
            Encoding.UTF8.GetString(SealDecrypt(Base64UrlDecode(parts[1]))));
        if (payload.RootElement.ValueKind != JsonValueKind.Object)
            throw new InvalidOperationException(StringTable.GetText257());
        return payload.RootElement.EnumerateObject()
                   .ToDictionary(p => p.Name, p => p.Value.Clone(), StringComparer.Ordinal);
    }

    public static string StateString(Dictionary<string, JsonElement> obj, string key)
    {
        // A missing key or a non-string value gives the empty table string, never null, so callers
        // can test Length directly.
        if (!obj.TryGetValue(key, out var v) || v.ValueKind != JsonValueKind.String) return StringTable.GetText022();
        return v.GetString() ?? StringTable.GetText022();
    }

    public static int StateInt(Dictionary<string, JsonElement> obj, string key)
    {
        if (!obj.TryGetValue(key, out var v)) return 0;
        // A number must fit in Int32; 4.5 or a value above the Int32 range gives 0, and a numeric
        // string such as "4" parses to 4.
        if (v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var n)) return n;
        if (v.ValueKind == JsonValueKind.String && int.TryParse(v.GetString(), out n)) return n;
        return 0;
    }

    public static bool StateBool(Dictionary<string, JsonElement> obj, string key)
    {
        // Only the JSON literal true counts; the string "true" or the number 1 gives false.
        return obj.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.True;
    }

    private static byte[] SealEncrypt(byte[] data)
    {
        // The data is compressed before encryption; a fresh random 12-byte nonce per call means
        // sealing the same state twice gives different output.
        var payload = Deflate(data);
        var nonce = new byte[12];
        using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(nonce);
        var cipher = new byte[payload.Length];
        var tag = new byte[16];
        using (var aead = new AesGcm(SealKey(), tag.Length))
            aead.Encrypt(nonce, payload, cipher, tag, Encoding.UTF8.GetBytes(StringTable.GetText258()));
        // Blob layout: byte 0 is version 1, bytes 1 to 12 are the nonce, bytes 13 to 28 are the
        // tag, and the ciphertext starts at byte 29.
        var blob = new byte[1 + nonce.Length + tag.Length + cipher.Length];
        blob[0] = 1;
        Buffer.BlockCopy(nonce, 0, blob, 1, nonce.Length);
        Buffer.BlockCopy(tag, 0, blob, 1 + nonce.Length, tag.Length);
        Buffer.BlockCopy(cipher, 0, blob, 1 + nonce.Length + tag.Length, cipher.Length);
        return blob;
    }

    private static byte[] SealDecrypt(byte[] blob)
    {
        // A blob must be longer than 29 bytes, meaning at least one ciphertext byte, and must
        // start with version 1. A 40-byte blob yields 11 ciphertext bytes.
        if (blob == null || blob.Length <= 29 || blob[0] != 1)
            throw new InvalidOperationException(StringTable.GetText257());
        var nonce = blob.Skip(1).Take(12).ToArray();
        var tag = blob.Skip(13).Take(16).ToArray();
        var cipher = blob.Skip(29).ToArray();
        var payload = new byte[cipher.Length];
        using (var aead = new AesGcm(SealKey(), 16))
            aead.Decrypt(nonce, cipher, tag, payload, Encoding.UTF8.GetBytes(StringTable.GetText258()));
        return Inflate(payload);
    }

    private static byte[] StateHmac(string body)
    {
        using var h = new HMACSHA256(SealKey());
        return h.ComputeHash(Encoding.UTF8.GetBytes(body ?? StringTable.GetText022()));
    }

    /// <summary>
    /// The key includes MachineCode, so state sealed on one machine cannot be unsealed on another;
    /// the public key text has two table fragments removed before hashing.
    /// </summary>
    private static byte[] SealKey()
    {
        using var sha = SHA256.Create();
        return sha.ComputeHash(Encoding.UTF8.GetBytes(
            StringTable.GetText259() + MachineCode() + StringTable.GetText175() +
            PublicKeyPem.Replace(StringTable.GetText260(), StringTable.GetText022())
                .Replace(StringTable.GetText261(), StringTable.GetText022())));
    }

    /// <summary>
    /// Same blob layout as SealEncrypt, but keyed by CredentialSealKey and bound to a different
    /// associated-data text, so licence bodies and local state cannot be swapped for one another.
    /// </summary>
    private static byte[] CredentialSealEncrypt(byte[] data)
    {
        var payload = Deflate(data);
        var nonce = new byte[12];
        using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(nonce);
        var cipher = new byte[payload.Length];
        var tag = new byte[16];
        using (var aGcm = new AesGcm(CredentialSealKey(), tag.Length))
            aGcm.Encrypt(nonce, payload, cipher, tag, Encoding.UTF8.GetBytes(StringTable.GetText186()));
        var blob = new byte[1 + nonce.Length + tag.Length + cipher.Length];
        blob[0] = 1;
        Buffer.BlockCopy(nonce, 0, blob, 1, nonce.Length);
        Buffer.BlockCopy(tag, 0, blob, 1 + nonce.Length, tag.Length);
        Buffer.BlockCopy(cipher, 0, blob, 1 + nonce.Length + tag.Length, cipher.Length);
        return blob;
    }

    private static byte[] CredentialSealDecrypt(byte[] blob)
    {
        if (blob == null || blob.Length <= 29 || blob[0] != 1)
            throw new InvalidOperationException(StringTable.GetText262());
        var nonce = blob.Skip(1).Take(12).ToArray();
        var tag = blob.Skip(13).Take(16).ToArray();
        var cipher = blob.Skip(29).ToArray();
        var payload = new byte[cipher.Length];
        using (var aGcm = new AesGcm(CredentialSealKey(), 16))
            aGcm.Decrypt(nonce, cipher, tag, payload, Encoding.UTF8.GetBytes(StringTable.GetText186()));
        return Inflate(payload);
    }

    /// <summary>
    /// This key depends only on the public key text and not on the machine, so any installation can
    /// decrypt a signed licence body; the machine check happens afterwards against the payload
    /// field.
    /// </summary>
    private static byte[] CredentialSealKey()
    {
        using var sha = SHA256.Create();
        return sha.ComputeHash(Encoding.UTF8.GetBytes(
            StringTable.GetText263() +
            PublicKeyPem.Replace(StringTable.GetText260(), StringTable.GetText022())
                .Replace(StringTable.GetText261(), StringTable.GetText022())));
    }

    private static byte[] Deflate(byte[] data)
    {
        using var ms = new MemoryStream();
        // leaveOpen keeps the memory stream usable after the DeflateStream is disposed, which
        // writes the final compressed block before ToArray reads it.
        using (var ds = new DeflateStream(ms, CompressionLevel.SmallestSize, leaveOpen: true))
            ds.Write(data, 0, data.Length);
        return ms.ToArray();
    }

    private static byte[] Inflate(byte[] data)
    {
        using var ms = new MemoryStream(data);
        using var ds = new DeflateStream(ms, CompressionMode.Decompress);
        using var outStream = new MemoryStream();
        ds.CopyTo(outStream);
        return outStream.ToArray();
    }

    private static string Base64UrlEncode(byte[] data) =>
        Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    /// <summary>
    /// Padding trimmed by Base64UrlEncode is restored from the length: a 4-byte input encodes to 6
    /// characters, and 6 mod 4 is 2. A remainder of 1 cannot come from any byte count and throws.
    /// </summary>
    private static byte[] Base64UrlDecode(string text)
    {
        var s = (text ?? StringTable.GetText022()).Replace('-', '+').Replace('_', '/');
        switch (s.Length % 4)
        {
            case 2: s += StringTable.GetText264(); break;
            case 3: s += StringTable.GetText265(); break;
            case 0: break;
            default: throw new FormatException(StringTable.GetText266());
        }
        return Convert.FromBase64String(s);
    }

    private static string Str(Dictionary<string, JsonElement> d, string key)
    {
        if (!d.TryGetValue(key, out var v) || v.ValueKind != JsonValueKind.String) return StringTable.GetText022();
        return v.GetString() ?? StringTable.GetText022();
    }

    /// <summary>
    /// Duplicates StateInt's rules for licence payloads: a number must fit in Int32, and a numeric
    /// string is accepted; a missing key, 4.5 or a non-numeric value all give 0.
    /// </summary>
    private static int Num(Dictionary<string, JsonElement> d, string key)
    {
        if (!d.TryGetValue(key, out var v)) return 0;
        if (v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var n)) return n;
        if (v.ValueKind == JsonValueKind.String && int.TryParse(v.GetString(), out n)) return n;
        return 0;
    }

    private static DateTime? PayloadDate(string value)
    {
        // Blank text and the no-expiry text both mean no date; the exact table format is tried
        // first, and then a general invariant-culture parse, both read as UTC.
        if (string.IsNullOrWhiteSpace(value) || value.Equals(StringTable.GetText077(), StringComparison.OrdinalIgnoreCase)) return null;
        if (DateTime.TryParseExact(value.Trim(), StringTable.GetText095(),
            CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var ymd))
            return ymd.Date;
        if (DateTime.TryParse(value.Trim(), CultureInfo.InvariantCulture,
            DateTimeStyles.AssumeUniversal, out var fallback))
            return fallback.Date;
        // Any other text throws; ValidateLicenseText's catch turns this into its Message.
        throw new InvalidOperationException(StringTable.GetText267() + value);
    }

    private static DateTime? ParseYmd(string value) => PayloadDate(value);

    private static RSA RsaFromPublicPem(string pem)
    {
        var rsa = RSA.Create();
        // The key must be a SubjectPublicKeyInfo block under the table label; a missing header or
        // footer throws from PemBody.
        var der = PemBody(pem, StringTable.GetText268());
        rsa.ImportSubjectPublicKeyInfo(der, out _);
        return rsa;
    }

    private static RSA RsaFromPem(string pem)
    {
        var rsa = RSA.Create();
        // The PKCS#1 marker is checked first and the PKCS#8 marker second; a key with neither is
        // rejected.
        if (pem.Contains(StringTable.GetText269()))
        {
            var der = PemBody(pem, StringTable.GetText270());
            rsa.ImportRSAPrivateKey(der, out _);
            return rsa;
        }
        if (pem.Contains(StringTable.GetText271()))
        {
            var der = PemBody(pem, StringTable.GetText272());
            rsa.ImportPkcs8PrivateKey(der, out _);
            return rsa;
        }
        throw new InvalidOperationException(StringTable.GetText273());
    }

    private static byte[] PemBody(string pem, string label)
    {
        if (string.IsNullOrWhiteSpace(pem))
        {
            throw new InvalidOperationException(StringTable.GetText274());
        }

        var header = StringTable.GetText275() + label + StringTable.GetText276();
        var footer = StringTable.GetText277() + label + StringTable.GetText276();
        var start = pem.IndexOf(header, StringComparison.Ordinal);
        var end = pem.IndexOf(footer, StringComparison.Ordinal);
        // Both markers must be present and the footer must come after the header; otherwise the
        // exception names the label that was looked for.
        if (start < 0 || end < 0 || end <= start)
        {
            throw new InvalidOperationException(StringTable.GetText278() + label);
        }

        start += header.Length;
        // All whitespace between the markers, including line breaks, is removed before base64
        // decoding, so PEM wrapped at any line width decodes the same.
        return Convert.FromBase64String(new string(pem[start..end].Where(c => !char.IsWhiteSpace(c)).ToArray()));
    }
}
