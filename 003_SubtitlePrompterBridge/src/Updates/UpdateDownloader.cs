using App.Text;
using Subtitles;
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Updates;

// The manifest's address is the string table's; SUBTITLE_PROMPTER_UPDATE_SERVER points runs and tests at a stand-in.
internal sealed class UpdateDownloader(HttpMessageHandler? handler) : IDisposable
{
    private readonly HttpClient http = new(handler ?? new HttpClientHandler()) { Timeout = TimeSpan.FromMinutes(10) };
    private readonly Uri manifestUri = new(Environment.GetEnvironmentVariable("SUBTITLE_PROMPTER_UPDATE_SERVER") is { Length: > 0 } server ? server : StringTable.GetString246());

    public async Task<string> DownloadManifestTextAsync(CancellationToken token)
    {
        using var response = await SendAsync(manifestUri, token);
        return await response.Content.ReadAsStringAsync();
    }

    public async Task DownloadPackageAsync(PackageManifest manifest, string path, Action<double> progress, CancellationToken token)
    {
        using var response = await SendAsync(new Uri(manifestUri, manifest.Url), token);
        var total = response.Content.Headers.ContentLength ?? 0;
        try
        {
            using var input = await response.Content.ReadAsStreamAsync();
            using var output = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
            var buffer = new byte[81920];
            long done = 0;
            int read;
            while ((read = await input.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
            {
                output.Write(buffer, 0, read);
                done += read;
                if (total > 0) progress(done * 100.0 / total);
            }
        }
        catch (IOException e) { throw new UpdateException(StringTable.GetString1167(), e); }
    }

    private async Task<HttpResponseMessage> SendAsync(Uri uri, CancellationToken token)
    {
        HttpResponseMessage response;
        try { response = await http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, token); }
        catch (HttpRequestException e) { throw new UpdateException(StringTable.GetString1167(), e); }
        catch (TaskCanceledException e) when (!token.IsCancellationRequested) { throw new UpdateException(StringTable.GetString1168(), e); }
        if (response.IsSuccessStatusCode) return response;
        response.Dispose();
        throw new UpdateException(StringTable.GetString1175(), null);
    }

    public void Dispose() => http.Dispose();
}
