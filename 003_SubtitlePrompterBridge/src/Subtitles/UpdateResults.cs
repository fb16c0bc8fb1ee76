namespace Subtitles;

internal sealed class ProcessEntry<TPid, TStart>(TPid pid, TStart start)
{
    public TPid pid { get; } = pid;
    public TStart start { get; } = start;
}

internal sealed class DownloadProgress<TOk, TExecute, TPhase, TPercent, TError, TUrl, TCanCancel>(TOk ok, TExecute execute, TPhase phase, TPercent percent, TError error, TUrl url, TCanCancel canCancel)
{
    public TOk ok { get; } = ok;
    public TExecute execute { get; } = execute;
    public TPhase phase { get; } = phase;
    public TPercent percent { get; } = percent;
    public TError error { get; } = error;
    public TUrl url { get; } = url;
    public TCanCancel canCancel { get; } = canCancel;
}
