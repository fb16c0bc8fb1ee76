namespace Subtitles
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    interface IPanelScheduler
    {
        bool Deferred { get; }
        bool HasEarlyPanels { get; }

        Task ScheduleAsync(Action<ProgressReport> progress, CancellationToken token);

        Task ProcessAsync(Action<ProgressReport> progress, CancellationToken token);
    }
}
