/*
 * Downloads a package to a file while reporting whole-number percentages, then checks it against a
 * SHA-256 hash. DownloadAsync streams the body in 128 KiB chunks under one 15-minute timeout and
 * aborts once more than Size bytes arrive. It calls VerifyChecksum only after the output file is
 * closed.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace Installer;

internal static class PackageDownloader
{
    private const string Url = "https://apps.example/subtitleprompter/downloads/SubtRec_MTC_1.7.9_Windows_x64.zip";

    private const string Sha256 = "CA89744A4885FB669A04B96F6361DF53D77B282999792582EFE8F3AF034271B2";

    /// <summary>
    /// Size serves as both the download cap and the progress divisor; with the default hash,
    /// VerifyChecksum also requires an exact length match.
    /// </summary>
    private const long Size = 82618563L;

    internal static async Task DownloadAsync(string destination, Action<int> progress)
    {
        using HttpClient http = new HttpClient();
        using CancellationTokenSource cancel = new CancellationTokenSource(TimeSpan.FromMinutes(15.0));
        using HttpResponseMessage response = await http.GetAsync(StringTables.StringTable.TextResource137(), HttpCompletionOption.ResponseHeadersRead, cancel.Token).ConfigureAwait(continueOnCapturedContext: false);
        response.EnsureSuccessStatusCode();
        await using (Stream input = await response.Content.ReadAsStreamAsync(cancel.Token).ConfigureAwait(continueOnCapturedContext: false)) {
            await using (FileStream output = File.Create(destination)) {
                byte[] buffer = new byte[131072];
                long received = 0L;
                // Starting at -1 makes the first chunk always report, even when it rounds down to
                // 0.
                int lastPercent = -1;
                int length;
                while ((length = await input.ReadAsync(buffer.AsMemory(), cancel.Token).ConfigureAwait(continueOnCapturedContext: false)) != 0) {
                    received += length;
                    if (received > Size) {
                        throw new InvalidDataException(StringTables.StringTable.TextResource138());
                    }

                    await output.WriteAsync(buffer.AsMemory(0, length), cancel.Token).ConfigureAwait(continueOnCapturedContext: false);
                    // Computed in long and truncated: 41309281 of 82618563 bytes gives about
                    // 49.99, reported as 49.
                    int percent = (int)(100L * received / Size);
                    if (percent != lastPercent) {
                        progress(percent);
                        lastPercent = percent;
                    }
                }
            }

            // Runs after the output stream is disposed, so the file is completely written and
            // closed before it is reopened for hashing.
            VerifyChecksum(destination, StringTables.StringTable.TextResource23());
        }
    }

    internal static void VerifyChecksum(string path, string expectedHash = "")
    {
        using FileStream fileStream = File.OpenRead(path);
        // A null or empty hash selects the default hash and adds the size check; an explicit hash
        // is compared alone, ignoring case.
        bool useDefault = string.IsNullOrEmpty(expectedHash);
        string expected = (useDefault ? StringTables.StringTable.TextResource31() : expectedHash);
        if ((useDefault && fileStream.Length != Size) || !string.Equals(Convert.ToHexString(SHA256.HashData(fileStream)), expected, StringComparison.OrdinalIgnoreCase)) {
            throw new InvalidDataException(StringTables.StringTable.TextResource32());
        }
    }
}
