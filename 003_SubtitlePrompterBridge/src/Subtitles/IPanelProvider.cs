namespace Subtitles
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Licensing;

    interface IPanelProvider
    {
        ReleaseInfo GetPanel(string version);
        Task FetchPanelAsync(string package, UpdateOffer offer, Action<ProgressReport> progress, CancellationToken token);
    }
}
