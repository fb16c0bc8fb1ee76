namespace Subtitles
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    interface IPanelLoader
    {
        Task LoadPanelAsync(string package, PackageManifest manifest, CancellationToken token);
        Task LoadAllAsync(CancellationToken token);
        Task LoadWithProgressAsync(Action<int> progress);
        Task LoadAsync();
        Task RefreshAsync();
    }
}
