namespace Licensing;

internal sealed class ResultInfo<TOk, TError>(TOk ok, TError error)
{
    public TOk ok { get; } = ok;
    public TError error { get; } = error;
}

internal sealed class DialogueLine<TStart, TText, TSpeaker, TActor>(TStart start, TText text, TSpeaker speaker, TActor actor)
{
    public TStart start { get; } = start;
    public TText text { get; } = text;
    public TSpeaker speaker { get; } = speaker;
    public TActor actor { get; } = actor;
}

internal sealed class CopyResult<TOk, TRequestId>(TOk ok, TRequestId requestId)
{
    public TOk ok { get; } = ok;
    public TRequestId requestId { get; } = requestId;
}

internal sealed class PendingOperation<TOk, TPending, TCancelled>(TOk ok, TPending pending, TCancelled cancelled)
{
    public TOk ok { get; } = ok;
    public TPending pending { get; } = pending;
    public TCancelled cancelled { get; } = cancelled;
}

internal sealed class ProjectBackup<TOk, TPath, TBackup, TReloadFailed, TProject, TSettings>(TOk ok, TPath path, TBackup backup, TReloadFailed reloadFailed, TProject project, TSettings settings)
{
    public TOk ok { get; } = ok;
    public TPath path { get; } = path;
    public TBackup backup { get; } = backup;
    public TReloadFailed reloadFailed { get; } = reloadFailed;
    public TProject project { get; } = project;
    public TSettings settings { get; } = settings;
}

internal sealed class Quintuple<TOk, TToken, TCues, TEditable, TCanAdd>(TOk ok, TToken token, TCues cues, TEditable editable, TCanAdd canAdd)
{
    public TOk ok { get; } = ok;
    public TToken token { get; } = token;
    public TCues cues { get; } = cues;
    public TEditable editable { get; } = editable;
    public TCanAdd canAdd { get; } = canAdd;
}

internal sealed class ReloadResult<TOk, TBackup, TReloadFailed>(TOk ok, TBackup backup, TReloadFailed reloadFailed)
{
    public TOk ok { get; } = ok;
    public TBackup backup { get; } = backup;
    public TReloadFailed reloadFailed { get; } = reloadFailed;
}

internal sealed class CueRecord<TId, TRow, TStart, TEnd, TText, TSpeaker, TActor, TExplicitEnd, TStartFormat, TEndFormat, TEndEditable, TSpeakerEditable>(TId id, TRow row, TStart start, TEnd end, TText text, TSpeaker speaker, TActor actor, TExplicitEnd explicitEnd, TStartFormat startFormat, TEndFormat endFormat, TEndEditable endEditable, TSpeakerEditable speakerEditable)
{
    public TId id { get; } = id;
    public TRow row { get; } = row;
    public TStart start { get; } = start;
    public TEnd end { get; } = end;
    public TText text { get; } = text;
    public TSpeaker speaker { get; } = speaker;
    public TActor actor { get; } = actor;
    public TExplicitEnd explicitEnd { get; } = explicitEnd;
    public TStartFormat startFormat { get; } = startFormat;
    public TEndFormat endFormat { get; } = endFormat;
    public TEndEditable endEditable { get; } = endEditable;
    public TSpeakerEditable speakerEditable { get; } = speakerEditable;
}
