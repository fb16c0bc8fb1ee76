/*
 * Declares a lookup of an installed release by version string and an asynchronous, cancellable
 * package install driven by an update offer.
 */
namespace Subtitles
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Licensing;

    interface IPanelProvider
    {
        ReleaseInfo FindInstalledRelease(string version);
        Task InstallPackageAsync(string package, UpdateOffer offer, Action<ProgressReport> progress, CancellationToken token);
    }
}
