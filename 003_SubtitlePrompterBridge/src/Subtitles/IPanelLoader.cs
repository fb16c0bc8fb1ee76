/*
 * Declares the asynchronous steps for staging, installing and running a panel package host.
 */
namespace Subtitles
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    interface IPanelLoader
    {
        Task StagePackageAsync(string package, PackageManifest manifest, CancellationToken token);
        Task CloseHostAsync(CancellationToken token);
        /// <summary>
        /// Progress arrives as a plain integer, and this step takes no cancellation token.
        /// </summary>
        Task InstallFilesAsync(Action<int> progress);
        Task StartHostAsync();
        Task ReopenHostAsync();
    }
}
