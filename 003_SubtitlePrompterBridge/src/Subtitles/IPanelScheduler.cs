/*
 * Declares a scheduler that splits panel installation into an early batch and the remainder, each
 * asynchronous and cancellable.
 */
namespace Subtitles
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    interface IPanelScheduler
    {
        bool Deferred { get; }
        bool HasEarlyPanels { get; }

        Task InstallEarlyPanelsAsync(Action<ProgressReport> progress, CancellationToken token);

        Task InstallRemainingAsync(Action<ProgressReport> progress, CancellationToken token);
    }
}
