namespace Subtitles
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Licensing;

    interface IPanelProvider
    {
        ReleaseInfo GetPanel(string name);
        Task FetchPanelAsync(string name, UpdateOffer offer, Action<ProgressReport> progress, CancellationToken token);
    }
}
