using System.IO.Compression;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace SubtitlePrompter;

/// <summary>Downloads only a selected small PPTX/SVG shared publicly on Яндекс.Диск.</summary>
public static class YandexPublicDocument
{
    /// <summary>
    /// A 64 MiB cap (67,108,864 bytes). It is checked against the reported size, the Content-Length
    /// header and the running byte count of the download.
    /// </summary>
    private const long MaxBytes = 64L * 1024 * 1024;
    /// <summary>
    /// Read appends ?public_key=&lt;escaped sharing URL&gt; here for metadata, and /download plus
    /// the same query for the file link.
    /// </summary>
    private const string Api = "https://cloud-api.yandex.net/v1/disk/public/resources";

    /// <summary>Returns true when a user-pasted Яндекс.Диск sharing URL needs public-resource resolution.</summary>
    /// <param name="value">User or preset public-media address.</param>
    public static bool IsPublicUrl(string value)
    {
        // Normalising first lets a link pasted with a trailing period or stray closing parenthesis
        // still pass the checks below.
        value = NormalizeUrl(value);
        // Only an absolute HTTPS URL on the default port with no user info is considered; any
        // other value, including an unparsable one, returns false.
        if (!Uri.TryCreate(value, UriKind.Absolute, out Uri? uri) || uri.Scheme != Uri.UriSchemeHttps || !uri.IsDefaultPort || uri.UserInfo.Length > 0) return false;
        // Direct-download addresses count as public so Read can turn them into a sharing URL
        // through ResolveDirectDocument.
        if (IsDownloadUrl(uri)) return true;
        string host = uri.Host.ToLowerInvariant();
        return new[]
        {
            "yadi.sk", "disk.yandex.ru", "disk.yandex.com", "disk.yandex.az"
        }.Contains(host) && (uri.AbsolutePath.StartsWith("/i/", StringComparison.Ordinal) || uri.AbsolutePath.StartsWith("/d/", StringComparison.Ordinal) || uri.AbsolutePath == "/public");
    }

    /// <summary>Removes trailing sentence punctuation that users often copy beyond the Яндекс.Диск URL.</summary>
    /// <param name="value">Raw private site text or an explicit media path.</param>
    public static string NormalizeUrl(string? value)
    {
        // Null becomes an empty string, so the result is never null; whitespace is trimmed first
        // so the punctuation check sees the real end.
        value = (value ?? "").Trim();
        while (value.EndsWith(".") || value.EndsWith(")") && value.Count(ch => ch == ')') > value.Count(ch => ch == '(')) value = value[..^1];
        return value;
    }

    /// <summary>Identifies Yandex.Disk direct-download URLs, which are not sharing-page URLs.</summary>
    /// <param name="uri">Parsed public URL to inspect.</param>
    private static bool IsDownloadUrl(Uri uri)
    {
        string[] hosts = { "downloader.disk.yandex.ru", "disk.yandex.ru" };
        // The pattern accepts /get, /i/get and anything below them, but not /getx, so ordinary /i/
        // or /d/ sharing links return false.
        return hosts.Contains(uri.Host) && Regex.IsMatch(uri.AbsolutePath, @"^/(?:i/)?get(?:/|$)");
    }

    /// <summary>Resolves the allow-listed Yandex.Disk download endpoints to their transient signed CDN URL.</summary>
    /// <param name="client">Caller-owned client without automatic redirects.</param>
    /// <param name="url">HTTPS source whose host already passed IsPublicUrl.</param>
    private static string ResolveDirectDocument(HttpClient client, string url, CancellationToken cancel)
    {
        // Sharing URLs come back unchanged; only direct-download addresses need the extra round
        // trip below.
        if (!IsDownloadUrl(new Uri(url))) return url;
        using HttpResponseMessage redirect = GetPublicDocument(client, url, cancel);
        // That endpoint answers with HTML rather than the file; at most 2 MiB of it is read and
        // decoded as UTF-8.
        string html = System.Text.Encoding.UTF8.GetString(ReadWithLimit(redirect.Content, 2 * 1024 * 1024, cancel));
        // The first double-quoted href attribute is taken, with a one-second regex timeout
        // bounding the match.
        Match href = Regex.Match(html, "href=\"([^\"]+)\"", RegexOptions.IgnoreCase | RegexOptions.Singleline, TimeSpan.FromSeconds(1));
        if (!href.Success) throw new InvalidOperationException("Яндекс.Диск отклонил прямое скачивание файла.");
        using JsonDocument sign = JsonDocument.Parse(href.Groups[1].Value);
        // The href value itself is parsed as JSON and must hold sign.download_url as a string;
        // otherwise this throws, or Parse raises JsonException, which Read maps to a user message.
        if (!sign.RootElement.TryGetProperty("sign", out JsonElement s) || !s.TryGetProperty("download_url", out JsonElement target) || target.ValueKind != JsonValueKind.String)
            throw new InvalidOperationException("Яндекс.Диск отклонил прямое скачивание файла.");
        string result = NormalizeUrl(target.GetString());
        // The result must be a sharing URL and not another download URL, which stops this
        // resolution from recursing.
        if (!IsPublicUrl(result) || IsDownloadUrl(new Uri(result))) throw new InvalidOperationException("Яндекс.Диск вернул недопустимые данные публичного файла.");
        return result;
    }

    /// <summary>Downloads a verified 64 MiB-bounded PPTX/SVG into a temporary file, projects it, and deletes it.</summary>
    /// <typeparam name="T">Converter result type.</typeparam>
    /// <param name="publicUrl">Public Яндекс.Диск sharing URL whose host already passed IsPublicUrl.</param>
    /// <param name="reader">Projection that reads the verified temporary file.</param>
    /// <param name="client">Reusable caller-owned client for batch projection.</param>
    public static T Read<T>(string publicUrl, Func<string, T> reader, HttpClient? client = null)
    {
        publicUrl = NormalizeUrl(publicUrl);
        if (!IsPublicUrl(publicUrl)) throw new InvalidOperationException("Ожидалась публичная ссылка Яндекс.Диска.");
        // Only a client created here is disposed in finally; a passed-in client stays open for
        // batch use.
        bool own = client is null;
        // With automatic redirects off, GetPublicDocument sees each 3xx and validates its target.
        // The 20-second timeout bounds each request, and the token below bounds the whole call to
        // 60 seconds.
        client ??= new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(20) };
        using CancellationTokenSource operation = new(TimeSpan.FromSeconds(60));
        // Stays null until a path is chosen, so finally deletes only a file this call named.
        string? temp = null;
        // HTTP, cancellation and JSON exceptions are rethrown as InvalidOperationException with a
        // user message, including any raised by reader; InvalidOperationException thrown inside
        // passes through unchanged.
        try
        {
            // A direct-download link is replaced by the sharing URL it refers to, because the
            // public API below is keyed by sharing URL.
            publicUrl = ResolveDirectDocument(client, publicUrl, operation.Token);
            // The whole sharing URL is escaped so its slashes and any query become a single
            // public_key value.
            string query = "?public_key=" + Uri.EscapeDataString(publicUrl);
            using JsonDocument meta = GetJson(client, Api + query, operation.Token);
            JsonElement root = meta.RootElement;
            // Folders and other resource types are rejected here.
            if (!root.TryGetProperty("type", out JsonElement type) || type.GetString() != "file") throw new InvalidOperationException("Яндекс.Диск указывает не на файл.");
            string name = root.TryGetProperty("name", out JsonElement n) ? n.GetString() ?? "" : "";
            // The extension comes from the server-reported name, lower-cased, so "Plan.XLSX" gives
            // ".xlsx"; a missing name yields an empty extension, which the next check rejects.
            string extension = Path.GetExtension(name).ToLowerInvariant();
            if (!new[] { ".xlsx", ".xlsm", ".docx", ".csv", ".tsv", ".txt" }.Contains(extension)) throw new InvalidOperationException("Публичный файл должен быть XLSX/XLSM/DOCX/CSV/TSV/TXT.");
            // The reported size only allows an early rejection; a missing or non-integer size is
            // let through, and the streaming count still enforces the cap.
            if (root.TryGetProperty("size", out JsonElement size) && size.TryGetInt64(out long reported) && reported > MaxBytes) throw new InvalidOperationException("Публичный документ Яндекс.Диска слишком большой.");
            // The /download response's href is a disposable direct URL to the
            // same public resource, preventing accidental download of siblings.
            using JsonDocument dl = GetJson(client, Api + "/download" + query, operation.Token);
            // href must be a string; its host is checked later by GetPublicDocument against the
            // allow list.
            if (!dl.RootElement.TryGetProperty("href", out JsonElement href) || href.ValueKind != JsonValueKind.String) throw new InvalidOperationException("Яндекс.Диск вернул недопустимые данные публичного файла.");
            string url = href.GetString()!;
            // A GUID name in the temp folder keeps concurrent reads apart and keeps the extension
            // for the reader; FileMode.CreateNew below fails rather than overwrite an existing
            // file.
            temp = Path.Combine(Path.GetTempPath(), "yandex-public-" + Guid.NewGuid().ToString("N") + extension);
            using (HttpResponseMessage r = GetPublicDocument(client, url, operation.Token))
            {
                // When Content-Length is present, an oversized body is rejected before any byte is
                // written.
                if (r.Content.Headers.ContentLength is long expected && expected > MaxBytes) throw new InvalidOperationException("Публичный документ Яндекс.Диска слишком большой.");
                using Stream input = r.Content.ReadAsStream();
                using FileStream output = new(temp, FileMode.CreateNew, FileAccess.Write, FileShare.None);
                byte[] buffer = new byte[81920]; long total = 0; int read;
                // The running total is checked before each write, so no more than 64 MiB reaches
                // disk even without a header. ReadAsync is awaited synchronously, which keeps the
                // 60-second token in force.
                while ((read = input.ReadAsync(buffer.AsMemory(), operation.Token).AsTask().GetAwaiter().GetResult()) > 0) { total += read; if (total > MaxBytes) throw new InvalidOperationException("Публичный документ Яндекс.Диска слишком большой."); output.Write(buffer, 0, read); }
            }
            // XLSX, XLSM and DOCX are ZIP containers, so an archive with more than 10,000 entries
            // or over 256 MiB of declared uncompressed size is refused before reader sees it. CSV,
            // TSV and TXT skip this check.
            if (extension is ".xlsx" or ".xlsm" or ".docx") using (ZipArchive archive = ZipFile.OpenRead(temp)) if (archive.Entries.Count > 10000 || archive.Entries.Sum(b => b.Length) > 256L * 1024 * 1024) throw new InvalidOperationException("Публичный документ Яндекс.Диска слишком большой.");
            // reader runs while the file still exists; finally deletes it right after, so reader
            // must not keep the path.
            return reader(temp);
        }
        catch (HttpRequestException) { throw new InvalidOperationException("Не удалось открыть публичный документ Яндекс.Диска."); }
        catch (OperationCanceledException) { throw new InvalidOperationException("Не удалось открыть публичный документ Яндекс.Диска."); }
        catch (JsonException) { throw new InvalidOperationException("Яндекс.Диск вернул недопустимые данные публичного файла."); }
        finally { if (temp is not null) try { File.Delete(temp); } catch {} if (own) client.Dispose(); }
    }

    /// <summary>Reads a bounded response body before it is deserialized.</summary>
    private static byte[] ReadWithLimit(HttpContent content, int limit, CancellationToken cancel)
    {
        // A declared length above limit fails before reading; without the header, the loop below
        // enforces the same limit.
        if (content.Headers.ContentLength is long expected && expected > limit) throw new InvalidOperationException("Яндекс.Диск вернул недопустимые данные публичного файла.");
        using Stream input = content.ReadAsStream();
        using MemoryStream output = new();
        byte[] buffer = new byte[81920]; int n;
        // The sum is checked before writing. With the 1 MiB limit, 1,040,000 buffered bytes plus
        // an 81,920-byte chunk makes 1,121,920 > 1,048,576, so it throws.
        while ((n = input.ReadAsync(buffer.AsMemory(), cancel).AsTask().GetAwaiter().GetResult()) > 0)
        { if (output.Length + n > limit) throw new InvalidOperationException("Яндекс.Диск вернул недопустимые данные публичного файла."); output.Write(buffer, 0, n); }
        return output.ToArray();
    }

    /// <summary>Retrieves the small Яндекс.Диск JSON response with a 1 MiB cap.</summary>
    /// <param name="client">Caller-owned client.</param>
    /// <param name="url">Disk API URL.</param>
    private static JsonDocument GetJson(HttpClient client, string url, CancellationToken cancel)
    {
        using HttpResponseMessage r = client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel).GetAwaiter().GetResult();
        // The request goes straight to the client, not through GetPublicDocument; with a
        // redirect-disabled client a 3xx is not a success status and fails here.
        RequireSuccess(r);
        byte[] body = ReadWithLimit(r.Content, 1024 * 1024, cancel);
        // The caller owns and disposes the returned JsonDocument; malformed JSON surfaces as
        // JsonException.
        return JsonDocument.Parse(body);
    }

    /// <summary>Fetches a verified endpoint while re-validating each redirect so HTTPS data cannot escape through HTTP.</summary>
    /// <param name="client">Caller-owned client whose automatic redirects are disabled.</param>
    /// <param name="url">Initial HTTPS URL.</param>
    private static HttpResponseMessage GetPublicDocument(HttpClient client, string url, CancellationToken cancel)
    {
        // At most five requests: four redirects can be followed, and a fifth consecutive 3xx ends
        // in the throw after the loop.
        for (int attempt = 0; attempt < 5; attempt++)
        {
            // Every hop, the first included, must use HTTPS on the default port with no user info,
            // on an allowed host or a subdomain of one; cdn.yastatic.net passes, notyastatic.net
            // does not.
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri? uri) || uri.Scheme != Uri.UriSchemeHttps || !uri.IsDefaultPort || uri.UserInfo.Length > 0 || !new[] { "yadi.sk", "disk.yandex.ru", "downloader.disk.yandex.ru", "yastatic.net" }.Any(allowed => uri.Host == allowed || uri.Host.EndsWith("." + allowed, StringComparison.OrdinalIgnoreCase))) throw new InvalidOperationException("Яндекс.Диск вернул недопустимые данные публичного файла.");
            // Any hop whose path starts with /public/api is refused with the direct-download
            // rejection message.
            if (uri.AbsolutePath.StartsWith("/public/api", StringComparison.Ordinal)) throw new InvalidOperationException("Яндекс.Диск отклонил прямое скачивание файла.");
            // ResponseHeadersRead returns once headers arrive, so callers can check lengths and
            // stream the body themselves.
            HttpResponseMessage response = client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancel).GetAwaiter().GetResult();
            // A Location header is resolved against the current URL, so relative targets work, and
            // the redirect response is disposed before the next hop. A 3xx without Location falls
            // through to RequireSuccess and fails.
            if ((int)response.StatusCode >= 300 && (int)response.StatusCode < 400 && response.Headers.Location is not null)
            { url = new Uri(uri, response.Headers.Location).AbsoluteUri; response.Dispose(); continue; }
            // On success the caller takes ownership of the response; on an error status it is
            // disposed before the exception propagates.
            try { RequireSuccess(response); return response; }
            catch { response.Dispose(); throw; }
        }
        throw new InvalidOperationException("Яндекс.Диск вернул недопустимые данные публичного файла.");
    }

    /// <summary>Converts Яндекс.Диск status codes into user-facing Cyrillic errors.</summary>
    /// <param name="response">HTTP response.</param>
    private static void RequireSuccess(HttpResponseMessage response)
    {
        // 401 and 403 get the access-rights message, 404 the not-found message, and any other
        // non-2xx status the generic failure.
        if (response.StatusCode is System.Net.HttpStatusCode.Unauthorized or System.Net.HttpStatusCode.Forbidden) throw new InvalidOperationException("Публичная ссылка скрыта правами доступа на Яндекс.Диске.");
        if (response.StatusCode == System.Net.HttpStatusCode.NotFound) throw new InvalidOperationException("Публичная ссылка больше не найдена на Яндекс.Диске.");
        if (!response.IsSuccessStatusCode) throw new InvalidOperationException("Не удалось открыть публичный документ Яндекс.Диска.");
    }
}

/// <summary>Downloads small public PPTX/SVG files on Mail.ru's OpenAPI disk.</summary>
public static class MailRuPublicDocument
{
    private const long MaxBytes = 64L * 1024 * 1024;
    /// <summary>
    /// Read calls folder for file information and dispatcher for a download server under this base.
    /// </summary>
    private const string Api = "https://cloud.mail.ru/api/v2/";

    /// <summary>Returns true for https://cloud.mail.ru/public/{id}/{...path...}.</summary>
    /// <param name="value">User-pasted URL.</param>
    public static bool IsPublicUrl(string value)
    {
        Uri? uri;
        // The host must be exactly cloud.mail.ru, and the path needs /public/ plus at least two
        // non-empty segments, such as /public/AbCd/report.docx; /public/AbCd alone fails.
        return Uri.TryCreate(YandexPublicDocument.NormalizeUrl(value), UriKind.Absolute, out uri) && uri.Scheme == Uri.UriSchemeHttps && uri.IsDefaultPort && uri.UserInfo.Length == 0 && uri.Host == "cloud.mail.ru" && Regex.IsMatch(uri.AbsolutePath, "^/public/[^/]+/[^/]+");
    }

    /// <summary>Downloads a small Mail.ru public PPTX/SVG to a temp file, projects it, and removes it.</summary>
    /// <typeparam name="T">Conversion result type.</typeparam>
    /// <param name="publicUrl">Verified URL.</param>
    /// <param name="reader">Source projection from verified temp file.</param>
    /// <param name="client">Optional reusable batch client.</param>
    public static T Read<T>(string publicUrl, Func<string, T> reader, HttpClient? client = null)
    {
        publicUrl = YandexPublicDocument.NormalizeUrl(publicUrl);
        if (!IsPublicUrl(publicUrl)) throw new InvalidOperationException("Ожидалась публичная ссылка Mail.ru.");
        // Only a client created here is disposed; it disables automatic redirects so
        // GetPublicDocument can validate every hop.
        bool own = client is null; client ??= new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(20) };
        using CancellationTokenSource operation = new(TimeSpan.FromSeconds(60));
        string? temp = null;
        // Besides HTTP, cancellation and JSON errors, InvalidDataException (for example from
        // ZipFile.OpenRead on a damaged archive) is mapped to a user message.
        try
        {
            // Drops the leading /public and any trailing slashes, so /public/AbCd/report.docx/
            // becomes /AbCd/report.docx, which serves both for the lookup and in the download URL.
            string path = new Uri(publicUrl).AbsolutePath.Substring("/public".Length).TrimEnd('/');
            using JsonDocument info = GetJson(client, Api + "folder?weblink=" + Uri.EscapeDataString(path), operation.Token);
            // Result checks the envelope status and returns the body object.
            JsonElement body = Result(info);
            // Anything but a single file, such as a shared folder, is rejected.
            if (!body.TryGetProperty("type", out JsonElement type) || type.GetString() != "file") throw new InvalidOperationException("Mail.ru указывает не на один файл.");
            string name = body.TryGetProperty("name", out JsonElement n) ? n.GetString() ?? "" : "";
            string ext = Path.GetExtension(name).ToLowerInvariant();
            string[] allowed = { ".xlsx", ".xlsm", ".docx", ".csv", ".tsv", ".txt" };
            if (!allowed.Contains(ext)) throw new InvalidOperationException("Публичный файл должен быть XLSX/XLSM/DOCX/CSV/TSV/TXT.");
            // As with Yandex, the reported size only allows an early rejection; Copy enforces the
            // cap while streaming.
            if (body.TryGetProperty("size", out JsonElement size) && size.TryGetInt64(out long reported) && reported > MaxBytes) throw new InvalidOperationException("Публичный документ Mail.ru слишком большой.");
            using JsonDocument server = GetJson(client, Api + "dispatcher?odnr=4", operation.Token);
            if (!Result(server).TryGetProperty("get", out JsonElement getters)) throw new InvalidOperationException("Mail.ru вернул неверные данные публичного файла.");
            // A non-empty array yields its first element. A non-array value is used directly, and
            // an empty array fails the object check below.
            JsonElement first = getters.ValueKind == JsonValueKind.Array && getters.GetArrayLength() > 0 ? getters[0] : getters;
            if (first.ValueKind != JsonValueKind.Object || !first.TryGetProperty("url", out JsonElement get) || get.ValueKind != JsonValueKind.String) throw new InvalidOperationException("Mail.ru вернул неверные данные публичного файла.");
            // The server base, without trailing slash, is joined with /public/ and the weblink
            // path; GetPublicDocument then checks that host.
            string url = get.GetString()!.TrimEnd('/') + "/public/" + path;
            // Preserve the suffix so ZipFile/WPF choose the right reader.
            temp = Path.Combine(Path.GetTempPath(), "mailru-public-" + Guid.NewGuid().ToString("N") + ext);
            // The response and file stream are closed before the ZIP check reopens the file;
            // CreateNew refuses an existing path, and Copy enforces the 64 MiB cap.
            using (HttpResponseMessage r = GetPublicDocument(client, url, operation.Token)) using (FileStream f = new(temp, FileMode.CreateNew, FileAccess.Write, FileShare.None)) Copy(r.Content, f, MaxBytes, operation.Token);
            // The same OOXML limits apply here; CSV, TSV and TXT are not opened as archives.
            if (ext is ".xlsx" or ".xlsm" or ".docx") using (ZipArchive archive = ZipFile.OpenRead(temp)) if (archive.Entries.Count > 10000 || archive.Entries.Sum(b => b.Length) > 256L * 1024 * 1024) throw new InvalidOperationException("Публичный документ Mail.ru слишком большой.");
            // The file exists only until finally runs, so reader must finish with it before
            // returning.
            return reader(temp);
        }
        catch (HttpRequestException) { throw new InvalidOperationException("Не удалось открыть публичный документ Mail.ru."); }
        catch (OperationCanceledException) { throw new InvalidOperationException("Не удалось открыть публичный документ Mail.ru."); }
        catch (JsonException) { throw new InvalidOperationException("Mail.ru вернул неверные данные публичного файла."); }
        catch (InvalidDataException) { throw new InvalidOperationException("Mail.ru вернул неверные данные публичного файла."); }
        finally { if (temp is not null) try { File.Delete(temp); } catch {} if (own) client.Dispose(); }
    }

    /// <summary>Reads and validates API status before returning the nested body.</summary>
    /// <param name="root">Mail.ru OpenAPI response.</param>
    private static JsonElement Result(JsonDocument root)
    {
        JsonElement result = root.RootElement;
        // The envelope must carry an integer status, which is checked with the HTTP rules, so a
        // 404 inside a 200 response still gives the not-found message.
        if (!result.TryGetProperty("status", out JsonElement status) || !status.TryGetInt32(out int code)) throw new InvalidOperationException("Mail.ru вернул неверные данные публичного файла.");
        RequireSuccess(code);
        // The returned element lives only as long as the JsonDocument that the caller disposes.
        if (!result.TryGetProperty("body", out JsonElement body) || body.ValueKind != JsonValueKind.Object) throw new InvalidOperationException("Mail.ru вернул неверные данные публичного файла.");
        return body;
    }

    /// <summary>Issues a validated small internal JSON request.</summary>
    /// <param name="client">HTTP client.</param>
    /// <param name="url">Safe API URL.</param>
    private static JsonDocument GetJson(HttpClient client, string url, CancellationToken cancel)
    {
        using HttpResponseMessage r = GetPublicDocument(client, url, cancel); using MemoryStream output = new(); Copy(r.Content, output, 1024 * 1024, cancel); return JsonDocument.Parse(output.ToArray());
    }

    /// <summary>Copies a response body with the same 64 MiB bound used elsewhere.</summary>
    /// <param name="content">Mail.ru download response.</param>
    /// <param name="output">Temporary source file.</param>
    /// <param name="limit">Maximum bytes accepted.</param>
    private static void Copy(HttpContent content, Stream output, long limit, CancellationToken cancel)
    {
        // A declared length over limit fails before reading. The caller picks the limit: 1 MiB for
        // JSON, 64 MiB for downloads.
        if (content.Headers.ContentLength is long expected && expected > limit) throw new InvalidOperationException("Публичный документ Mail.ru слишком большой.");
        using Stream input = content.ReadAsStream(); byte[] buffer = new byte[81920]; long total = 0; int n;
        // total is updated before the check, so a chunk that would cross limit is never written;
        // output is left open because the caller owns it.
        while ((n = input.ReadAsync(buffer.AsMemory(), cancel).AsTask().GetAwaiter().GetResult()) > 0) { total += n; if (total > limit) throw new InvalidOperationException("Публичный документ Mail.ru слишком большой."); output.Write(buffer, 0, n); }
    }

    /// <summary>Fetches a verified endpoint while re-validating each redirect so HTTPS data cannot escape through HTTP.</summary>
    /// <param name="client">Caller-owned client whose automatic redirects are disabled.</param>
    /// <param name="url">Initial HTTPS URL.</param>
    private static HttpResponseMessage GetPublicDocument(HttpClient client, string url, CancellationToken cancel)
    {
        for (int attempt = 0; attempt < 5; attempt++)
        {
            // API calls and the download both pass this check: cloud.mail.ru, mail.ru,
            // storage.mail.ru or any subdomain of them. There is no path restriction.
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri? uri) || uri.Scheme != Uri.UriSchemeHttps || !uri.IsDefaultPort || uri.UserInfo.Length > 0 || !new[] { "cloud.mail.ru", "mail.ru", "storage.mail.ru" }.Any(allowed => uri.Host == allowed || uri.Host.EndsWith("." + allowed, StringComparison.OrdinalIgnoreCase))) throw new InvalidOperationException("Mail.ru вернул неверные данные публичного файла.");
            HttpResponseMessage response = client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancel).GetAwaiter().GetResult();
            // Relative Location values resolve against the current URL; the 3xx response is
            // disposed before the next try.
            if ((int)response.StatusCode >= 300 && (int)response.StatusCode < 400 && response.Headers.Location is not null)
            { url = new Uri(uri, response.Headers.Location).AbsoluteUri; response.Dispose(); continue; }
            // On success the caller owns the response; otherwise it is disposed and the
            // status-specific exception propagates.
            try { RequireSuccess((int)response.StatusCode); return response; }
            catch { response.Dispose(); throw; }
        }
        throw new InvalidOperationException("Mail.ru вернул неверные данные публичного файла.");
    }

    /// <summary>Converts Mail.ru HTTP status codes to Cyrillic user diagnostics.</summary>
    /// <param name="status">HTTP status code.</param>
    private static void RequireSuccess(int status)
    {
        // Shared by HTTP responses and the JSON status field: 401/403 and 404 get their own
        // messages, and any other code outside 200–299 gets the generic one.
        if (status is 403 or 401) throw new InvalidOperationException("Mail.ru скрыл публичную ссылку.");
        if (status == 404) throw new InvalidOperationException("Mail.ru не нашел публичную ссылку.");
        if (status is < 200 or >= 300) throw new InvalidOperationException("Не удалось открыть публичный документ Mail.ru.");
    }
}

/// <summary>Downloads small public PPTX/SVG files from Google Docs, Slides, or Drive sharing.</summary>
public static class GooglePublicDocument
{
    /// <summary>Converts a verified Google URL to its public file export and deletes the transient file.</summary>
    /// <typeparam name="T">Conversion result type.</typeparam>
    /// <param name="url">Public Google URL.</param>
    /// <param name="reader">Projection that reads the temporary source.</param>
    /// <param name="client">Optional caller-owned client.</param>
    public static T Read<T>(string url, Func<string, T> reader, HttpClient? client = null)
    {
        // There is no normalisation here: the URL must already be an HTTPS docs.google.com link on
        // the default port with no user info.
        if (!Uri.TryCreate(url, UriKind.Absolute, out Uri? original) || original.Scheme != Uri.UriSchemeHttps || original.Host != "docs.google.com" || !original.IsDefaultPort || original.UserInfo.Length > 0)
            throw new InvalidOperationException("Ожидалась публичная ссылка Google.");
        // Any path not under /spreadsheets/ is treated as a document and exported as DOCX;
        // spreadsheets export as XLSX.
        bool isSpreadsheet = original.AbsolutePath.StartsWith("/spreadsheets/", StringComparison.Ordinal);
        string kind = isSpreadsheet ? "spreadsheets" : "document";
        string ext = isSpreadsheet ? "xlsx" : "docx";
        // Only published links of the form /{kind}/d/e/{id}/pub match. /spreadsheets/d/e/ABC/pub
        // gives id ABC, while an /edit link or a /presentation/ path leaves the group empty.
        string id = Regex.Match(original.AbsolutePath, "^/" + kind + "/d/e/([^/]+)/pub$").Groups[1].Value;
        if (id.Length == 0) throw new InvalidOperationException("Ожидалась публичная ссылка Google.");
        // Ownership works as in the other readers; the deadline that follows is 15 seconds for
        // spreadsheets and 60 for documents.
        bool own = client is null; client ??= new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(20) };
        using CancellationTokenSource operation = new(TimeSpan.FromSeconds(isSpreadsheet ? 15 : 60));
        // The path is fixed before try so finally can always try to delete it, even when nothing
        // was written.
        string source = Path.Combine(Path.GetTempPath(), "google-public-" + Guid.NewGuid().ToString("N") + "." + ext);
        try
        {
            Uri export = new("https://docs.google.com/" + kind + "/d/e/" + id + "/pub?output=" + ext);
            // At most five requests; five consecutive redirects fall through to the access-error
            // throw after the loop.
            for (int hops = 0; hops < 5; hops++)
            {
                // Every hop must use HTTPS on the default port with no user info, on
                // docs.google.com, drive.google.com or a googleusercontent.com subdomain.
                if (export.Scheme != Uri.UriSchemeHttps || !export.IsDefaultPort || export.UserInfo.Length > 0 || !(export.Host == "docs.google.com" || export.Host == "drive.google.com" || export.Host.EndsWith(".googleusercontent.com", StringComparison.OrdinalIgnoreCase)))
                    throw new InvalidOperationException("Google отклонил небезопасный адрес файла.");
                using HttpResponseMessage response = client.GetAsync(export, HttpCompletionOption.ResponseHeadersRead, operation.Token).GetAwaiter().GetResult();
                // A relative target resolves against the current hop; the using statement disposes
                // the redirect response at the end of the iteration.
                if ((int)response.StatusCode >= 300 && (int)response.StatusCode < 400 && response.Headers.Location is not null) { export = new Uri(export, response.Headers.Location); continue; }
                if (response.StatusCode is System.Net.HttpStatusCode.Unauthorized or System.Net.HttpStatusCode.Forbidden) throw new InvalidOperationException("Google отклонил небезопасный адрес файла.");
                if (!response.IsSuccessStatusCode) throw new InvalidOperationException("Не удалось открыть публичный документ Google.");
                // A declared length over 64 MiB fails before reading.
                if (response.Content.Headers.ContentLength is long expected && expected > 64L * 1024 * 1024) throw new InvalidOperationException("Публичный документ Google слишком большой.");
                // A confirmation/HTML body must be rejected instead of being treated as OOXML by ZipFile.
                if ((response.Content.Headers.ContentType?.MediaType ?? "").Contains("html")) throw new InvalidOperationException("Google отклонил небезопасный адрес файла.");
                // The iteration that reaches this point always returns or throws, so the file is
                // written at most once and CreateNew cannot collide with an earlier write.
                using (Stream input = response.Content.ReadAsStream())
                using (FileStream output = new(source, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                {
                    byte[] buffer = new byte[81920]; int n;
                    // output.Length + n is checked before writing, so the file stays within 64
                    // MiB.
                    while ((n = input.ReadAsync(buffer.AsMemory(), operation.Token).AsTask().GetAwaiter().GetResult()) > 0) { if (output.Length + n > 64L * 1024 * 1024) throw new InvalidOperationException("Публичный документ Google слишком большой."); output.Write(buffer, 0, n); }
                }
                // The archive must have at most 10,000 entries and 256 MiB declared uncompressed,
                // and must contain xl/workbook.xml or word/document.xml. A non-ZIP body throws
                // InvalidDataException, which maps to the access message.
                using (ZipArchive archive = ZipFile.OpenRead(source)) { if (archive.Entries.Count > 10000 || archive.Entries.Sum(b => b.Length) > 256L * 1024 * 1024) throw new InvalidOperationException("Публичный документ Google слишком большой."); if (archive.GetEntry(isSpreadsheet ? "xl/workbook.xml" : "word/document.xml") is null) throw new InvalidOperationException("Google не дал открыть этот документ: проверьте доступ «по ссылке» или сначала публикацию."); }
                // finally deletes the temporary file as soon as reader returns.
                return reader(source);
            }
            throw new InvalidOperationException("Google не дал открыть этот документ: проверьте доступ «по ссылке» или сначала публикацию.");
        }
        catch (HttpRequestException) { throw new InvalidOperationException("Не удалось открыть публичный документ Google."); }
        catch (OperationCanceledException) { throw new InvalidOperationException("Не удалось открыть публичный документ Google."); }
        catch (InvalidDataException) { throw new InvalidOperationException("Google не дал открыть этот документ: проверьте доступ «по ссылке» или сначала публикацию."); }
        finally { try { File.Delete(source); } catch {} if (own) client.Dispose(); }
    }
}
