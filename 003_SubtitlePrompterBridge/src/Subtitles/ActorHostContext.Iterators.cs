/*
 * Holds the helper classes of ActorHostContext that carry state for callbacks and iterators. Regex
 * match evaluators rewrite subtitle cue text by counting matches in order against a map of changed
 * cues. Small predicate and selector classes match cues, read configuration, escape CSV fields,
 * resolve colours and expire timestamped entries. Hand-written enumerator state machines produce
 * field diffs, candidate strings and host addresses. The evaluators share one rule: a running
 * index advances once per matched cue, so the nth match lines up with cue n, and each instance
 * fits a single pass over the text in document order.
 */
using AngleSharp.Css;
using AngleSharp.Css.Dom;
using AngleSharp.Css.Values;
using AngleSharp.Dom;
using App.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Subtitles
{
    internal sealed partial class ActorHostContext : ApplicationContext
    {
        private sealed partial class CueIndexCounter
        {
            /// <summary>
            /// Match evaluator that rewrites one matched block of cue text. The shared index counts
            /// cues across calls, so matches must arrive in document order. A cue whose number is a
            /// key in Rewriter.changes gets its timing and text regenerated, and every other cue
            /// comes back unchanged.
            /// </summary>
            internal string ReplaceMatch(Match y)
            {
                string text = y.Value;
                // In the GetString606 format, one match can hold several timestamps, and each
                // counts as its own cue. The block is rebuilt only if at least one of those cue
                // numbers was changed.
                if (Rewriter.FileExtension == StringTable.GetString606())
                {
                    var timestamps = Regex.Matches(text, StringTable.GetString619());
                    if (timestamps.Count == 0) return text;
                    var first = index;
                    // The index advances by the full timestamp count even when the block is left
                    // alone, which keeps later numbers aligned. For example, with index 4 and
                    // three timestamps, cues 4, 5 and 6 are checked and index becomes 7.
                    index += timestamps.Count;
                    if (!Enumerable.Range(first, timestamps.Count).Any(Rewriter.changes.ContainsKey)) return text;
                    // Every line of the block is regenerated, changed or not, by the formatter
                    // cached in Rewriter.FormatIndex. That formatter is set to FormatLrcLine on
                    // first use, and the lines are joined with Rewriter.newline.
                    return string.Join(Rewriter.newline, Enumerable.Range(first, timestamps.Count).Select(Rewriter.FormatIndex ??= new Func<int, string>(Rewriter.FormatLrcLine)));
                }
                // Other formats carry one cue per match, and the line pattern depends on whether
                // the extension equals GetString607.
                var pattern = Rewriter.FileExtension == StringTable.GetString607() ? StringTable.GetString1249() : StringTable.GetString1248();
                var line = Regex.Match(text, pattern);
                // A match that fails the line pattern is returned as-is and does not consume a cue
                // number.
                if (!line.Success) return text;
                int i = index++;
                if (!Rewriter.changes.TryGetValue(i, out var cue)) return text;
                // Times are held in seconds and written as whole units of 1/10 or 1/25 second. For
                // example, a start of 1.23 becomes 12 with factor 10, and Math.Round(30.75) = 31
                // with factor 25. Math.Round rounds an exact .5 to the even neighbour.
                var per = Rewriter.FileExtension == StringTable.GetString607() ? 10 : 25;
                var divider = Rewriter.FileExtension == StringTable.GetString607() ? StringTable.GetString896() : StringTable.GetString1244();
                var suffix = Rewriter.FileExtension == StringTable.GetString607() ? StringTable.GetString897() : StringTable.GetString512();
                // Group 1 of the line pattern is kept as the prefix. Start and end each follow the
                // divider and precede the suffix, and the cue text comes last with GetString402
                // replaced by GetString167.
                return line.Groups[1].Value + divider + Math.Round(cue.Start * per) + suffix + divider + Math.Round(cue.End * per) + suffix + cue.Text.Replace(StringTable.GetString402(), StringTable.GetString167());
            }
        }
        /// <summary>
        /// Match evaluator for a format where each match is one cue and only the start time is
        /// written. The index counts matches in order and serves as the cue number in
        /// context.changes and context.original.
        /// </summary>
        private sealed class CueMarkupWriter
        {
            public int index;
            public CueBlockRewriter context;
            public CueMarkupWriter() { }
            internal string EvaluateCue(Match y)
            {
                int i = index++;
                if (!context.changes.TryGetValue(i, out var cue)) return y.Value;
                // The rebuilt markup holds no end time, so an edit that moved a cue's end cannot
                // be expressed. It aborts the whole rewrite with an exception.
                if (cue.End != context.original[i].End) throw new InvalidOperationException(StringTable.GetString745());
                // The start is written in milliseconds, so 2.5 s gives 2500. The text is
                // HTML-encoded before GetString402 is replaced, so the replacement string itself
                // is not encoded.
                return StringTable.GetString1250() + Math.Round(cue.Start * 1000) + StringTable.GetString1251() + WebUtility.HtmlEncode(cue.Text).Replace(StringTable.GetString402(), StringTable.GetString1252()) + context.newline;
            }
        }
        /// <summary>
        /// Wraps the header list so a column number can be mapped to its header name through
        /// GetCell.
        /// </summary>
        private sealed class HeaderLookup
        {
            public List<string> headers;
            public HeaderLookup() { }
            internal string GetHeader(int y)
            {
                return ActorHostContext.GetCell(headers, y);
            }
        }
        #region Payload assembly
        /// <summary>
        /// Holds the parsed rows and one column index, so cues can be filtered and turned into
        /// DialogueLine records that carry that column's text.
        /// </summary>
        private sealed class JsonRowState
        {
            public int index;
            public List<List<string>> rows;
            public JsonRowState() { }
            /// <summary>
            /// True only when the cue came from a source row, a column was chosen (index not
            /// negative) and that cell holds non-blank text. BuildRow indexes rows by SourceRow
            /// directly, so it depends on this check having passed.
            /// </summary>
            internal bool HasSourceText(SubtitleCue y) => y.SourceRow >= 0 && index >= 0 && !string.IsNullOrWhiteSpace(ActorHostContext.GetCell(rows[y.SourceRow], index));
            /// <summary>
            /// Packs the cue's start, text and speaker, with the trimmed source cell as the fourth
            /// value.
            /// </summary>
            internal global::Licensing.DialogueLine<double, string, string, string> BuildRow(SubtitleCue y) => new global::Licensing.DialogueLine<double, string, string, string>(y.Start, y.Text, y.Speaker, ActorHostContext.GetCell(rows[y.SourceRow], index).Trim());
        }
        #endregion
        /// <summary>
        /// Carries what a background save needs. RunSave first refreshes from the shared document
        /// when the job is online, then picks the destination either automatically or through a
        /// dialog owned by owner.
        /// </summary>
        private sealed class SaveJob
        {
            public ActorHostContext app;
            public ConversionJob copy;
            public JsonElement original;
            public JsonElement draft;
            public bool automatic;
            public IWin32Window owner;
            public SaveJob() { }
            internal void RunSave()
            {
                try
                {
                    if (copy.Online) ActorHostContext.ReadSharedDocument(copy, original, draft, null);
                    if (automatic) app.PrepareDestination(copy);
                    else app.PromptForDestination(copy, owner);
                }
                catch (Exception y)
                {
                    // Any failure is recorded on the job rather than rethrown. The message and the
                    // completion flag are set together under _cueEditGate, so code taking the same
                    // lock sees both or neither.
                    lock (app._cueEditGate) { copy.Error = y.Message; copy.Complete = true; }
                }
            }
        }

        /// <summary>
        /// Turns one cue tuple (start, end, text, speaker, actor) into (column, value) pairs for
        /// the layout of edit, skipping columns the layout lacks.
        /// </summary>
        private sealed class ColumnSerializer
        {
            public SourceDocument edit;
            public ColumnSerializer() { }
            internal IEnumerable<(int, string)> SerializeRow((double, double, string, string, string) row)
            {
                // Start and text columns are written unconditionally, and timecodes use '.' as the
                // separator.
                yield return (edit.Layout.StartColumn, ActorHostContext.FormatTimecode(row.Item1, '.'));
                yield return (edit.Layout.TextColumn, row.Item3);
                if (edit.Layout.EndColumn >= 0) yield return (edit.Layout.EndColumn, ActorHostContext.FormatTimecode(row.Item2, '.'));
                // A speaker with no column to hold it is an error rather than being dropped.
                // Because this is an iterator, the exception surfaces during enumeration, after
                // the start, text and end pairs were already produced.
                if (edit.Layout.SpeakerColumn >= 0) yield return (edit.Layout.SpeakerColumn, row.Item4);
                else if (row.Item4.Length > 0) throw new InvalidOperationException(StringTable.GetString420());
                // An empty actor value is still written when the column exists. With no actor
                // column the value is dropped silently, unlike the speaker.
                if (edit.Layout.ActorColumn >= 0) yield return (edit.Layout.ActorColumn, row.Item5);
            }
            /// <summary>
            /// Predicate selecting pairs whose first item names the same table as edit.
            /// </summary>
            internal bool MatchesTable(Tuple<string, string> y) => y.Item1 == edit.Table;
        }
        #region Utility
        private sealed class CsvFieldEscaper
        {
            public char delimiter;
            public CsvFieldEscaper() { }
            internal string EscapeField(string y)
            {
                // A field is quoted only if it contains the delimiter, a double quote, CR or LF.
                // It is then wrapped in GetString527, with each inner GetString527 replaced by
                // GetString771. For example, with delimiter ';' the value a;b is wrapped, while ab
                // is returned unchanged.
                return y.IndexOfAny([delimiter, '"', '\r', '\n']) >= 0 ? StringTable.GetString527() + y.Replace(StringTable.GetString527(), StringTable.GetString771()) + StringTable.GetString527() : y;
            }
        }
        private sealed class CellLookup
        {
            public Dictionary<int, string> cells;
            public CsvFieldEscaper formatter;
            public CellLookup() { }
            /// <summary>
            /// Columns absent from the dictionary yield GetString46 and pass through the same
            /// escaping, so a sparse row can be written out column by column.
            /// </summary>
            internal string LookupCell(int y) => formatter.EscapeField(cells.GetValueOrDefault(y, StringTable.GetString46()));
        }
        private sealed class SourceOffsetMatcher
        {
            public int first;
            public int i;
            public Func<SubtitleCue, bool> predicate;
            public SourceOffsetMatcher() { }
            /// <summary>
            /// Matches the cue whose SourceIndex equals first + i. With first 10 and i 3, only the
            /// cue at source index 13 matches.
            /// </summary>
            internal bool MatchesIndex(SubtitleCue y) => y.SourceIndex == first + i;
        }
        private sealed class CopyApplier
        {
            public ConversionJob copy;
            public JsonElement original;
            public JsonElement draft;
            public CopyApplier() { }
            /// <summary>
            /// Applies one settings update to the job and returns true, so the call can be used as
            /// a predicate or selector.
            /// </summary>
            internal bool ApplyEdit(string y) { ActorHostContext.UpdateDocumentSettings(copy, y, original, draft); return true; }
        }
        private sealed class ConfigReader
        {
            public JsonDocument config;
            public ConfigReader() { }
            /// <summary>
            /// A missing property and a JSON null both give GetString46. JsonElement.GetString
            /// throws for a property that is neither a string nor null.
            /// </summary>
            internal string GetConfigString(string y) => config.RootElement.TryGetProperty(y, out var v) ? v.GetString() ?? StringTable.GetString46() : StringTable.GetString46();
            /// <summary>
            /// Reads the configured name again on each call and compares it ordinally with the
            /// table name.
            /// </summary>
            internal bool MatchesName(NamedTable y) => y.Name == this.GetConfigString(StringTable.GetString373());
        }
        /// <summary>
        /// Wraps the set of already claimed indices in one object, so several CueMatcher instances
        /// read and update the same set.
        /// </summary>
        private sealed class UsedIndexSet
        {
            public HashSet<int> used;
            public UsedIndexSet() { }
        }
        private sealed class CueMatcher
        {
            public JsonElement row;
            public double start;
            public double end;
            public UsedIndexSet usedIndices;
            public CueMatcher() { }
            /// <summary>
            /// Matches a (cue, index) pair to the JSON row. The index must not be claimed yet, the
            /// start must be within 0.001 of start, and text and speaker must equal the row's
            /// GetString224 and GetString226 values after NormalizeWhitespace. For example, starts
            /// 12.3455 and 12.3460 differ by 0.0005 and pass.
            /// </summary>
            internal bool MatchesCue((SubtitleCue, int) c) => !usedIndices.used.Contains(c.Item2) && Math.Abs(c.Item1.Start - start) < 0.001 && ActorHostContext.NormalizeWhitespace(c.Item1.Text) == ActorHostContext.NormalizeWhitespace(ActorHostContext.GetJsonString(row, StringTable.GetString224())) && ActorHostContext.NormalizeWhitespace(c.Item1.Speaker) == ActorHostContext.NormalizeWhitespace(ActorHostContext.GetJsonString(row, StringTable.GetString226()));
            /// <summary>
            /// Separate end-time test with the same 0.001 tolerance, kept apart from the main
            /// match.
            /// </summary>
            internal bool EndsNear((SubtitleCue, int) c) => Math.Abs(c.Item1.End - end) < 0.001;
        }
        private sealed class StyleColorResolver
        {
            public string html;
            public IStyleCollection styles;
            public StyleColorResolver() { }
            /// <summary>
            /// Callback that fills an AngleSharp virtual response with html as its content.
            /// </summary>
            internal void WriteHtml(AngleSharp.Io.VirtualResponse y) => y.Content(html);
            internal string ResolveColorProperty(IElement y, string property)
            {
                var value = styles.ComputeExplicitStyle(y).GetProperty(property)?.RawValue;
                // Only a CssColorValue with alpha 255 counts; partly transparent colours and
                // non-colour values give GetString46. The result is GetString778 followed by the
                // R, G and B bytes, each formatted with GetString1253.
                return value is not CssColorValue color || color.A != 255 ? StringTable.GetString46() : StringTable.GetString778() + color.R.ToString(StringTable.GetString1253()) + color.G.ToString(StringTable.GetString1253()) + color.B.ToString(StringTable.GetString1253());
            }
            /// <summary>
            /// Resolves in three passes. First it tries the element's own GetString1254 property
            /// unless that equals GetString846. Next it takes the first descendant with text, in
            /// document order, that has that property. Last it tries the GetString1256 property of
            /// those descendants from last to first, then of the element itself, skipping
            /// GetString832.
            /// </summary>
            internal string ResolveElementColor(IElement y)
            {
                var own = this.ResolveColorProperty(y, StringTable.GetString1254());
                if (own.Length > 0 && own != StringTable.GetString846()) return own;
                // ToList materialises the filtered descendants once, so the second loop can walk
                // the same list in reverse.
                var descendants = y.QuerySelectorAll(StringTable.GetString1255()).Where(DelegateCache.CacheHolder.HasElementText).ToList();
                foreach (var child in descendants)
                {
                    var color = this.ResolveColorProperty(child, StringTable.GetString1254());
                    if (color.Length > 0) return color;
                }
                // Descendants are taken last to first, and the element is appended so it is tried
                // only after all of them.
                foreach (var child in descendants.AsEnumerable().Reverse().Append(y))
                {
                    var color = this.ResolveColorProperty(child, StringTable.GetString1256());
                    if (color.Length > 0 && color != StringTable.GetString832()) return color;
                }
                return StringTable.GetString46();
            }
        }
        #endregion
        private sealed class ListenerRunner
        {
            public string source;
            public TcpListener listener;
            public ActorHostContext app;
            public ListenerRunner() { }
            /// <summary>
            /// Parameterless entry point that runs AcceptLoop with the bound listener and source.
            /// </summary>
            internal void Run() => app.AcceptLoop(listener, source);
        }
        private sealed class ClientHandler
        {
            public TcpClient client;
            public ActorHostContext app;
            public ClientHandler() { }
            /// <summary>
            /// The object argument is ignored; the signature lets this be passed to a callback that
            /// supplies one state object.
            /// </summary>
            internal void Handle(object y) => app.HandleClient(client);
        }
        private sealed class RemoteHeaderResolver
        {
            public HttpRequest request;
            public ActorHostContext app;
            public string remoteAddress;
            public RemoteHeaderResolver() { }
            /// <summary>
            /// When the request carries the GetString281 header, the value passes through
            /// unchanged. Otherwise ResolveKeyIdentity maps it using the remote address.
            /// </summary>
            internal string ResolveHeaderValue(string y) => request.Headers.ContainsKey(StringTable.GetString281()) ? y : app.ResolveKeyIdentity(y, remoteAddress);
        }
        private sealed class PrefixMatcher
        {
            public string prefix;
            public PrefixMatcher() { }
            /// <summary>
            /// Ordinal case-insensitive comparison, so the result does not depend on the current
            /// culture.
            /// </summary>
            internal bool StartsWithPrefix(string y) => y.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }
        #region Expiry and iteration
        private sealed class CacheEntryExpiry
        {
            public DateTime cutoff;
            public Func<KeyValuePair<string, DateTime>, bool> predicate;
            public CacheEntryExpiry() { }
            /// <summary>
            /// Uses a strict comparison, so an entry stamped exactly at cutoff is kept.
            /// </summary>
            internal bool IsOlderThanCutoff(KeyValuePair<string, DateTime> y) => y.Value < cutoff;
        }
        private sealed class SessionEntryExpiry
        {
            public DateTime cutoff;
            public Func<KeyValuePair<string, DateTime>, bool> predicate;
            public SessionEntryExpiry() { }
            /// <summary>
            /// Same strict comparison as the cache expiry, applied to session timestamps.
            /// </summary>
            internal bool IsStale(KeyValuePair<string, DateTime> y) => y.Value < cutoff;
        }
        /// <summary>
        /// Hand-written iterator that yields (column, formatted value, seconds or null) for each
        /// field of inputCue that differs from edit.Cues[inputIndex]. Fields are checked in the
        /// fixed order text, start, end, speaker. State 0 means not started, -1 running, 1 to 4 the
        /// field last produced, and -2 ready to be handed out by GetEnumerator.
        /// </summary>
        private sealed class CueFieldDiffs : IEnumerable<(int, string, double?)>, IEnumerable, IEnumerator<(int, string, double?)>, IEnumerator, IDisposable
        {
            private int state;
            private (int, string, double?) current;
            /// <summary>
            /// Thread that created the instance; only that thread may reuse it as its own
            /// enumerator.
            /// </summary>
            private int threadId;
            private SourceDocument edit;
            public SourceDocument sourceEdit;
            private int index;
            public int inputIndex;
            private SubtitleCue cue;
            public SubtitleCue inputCue;
            private SubtitleCue existingCue;
            /// <summary>
            /// Per-row format data: which timestamp formats apply and whether end and speaker
            /// fields exist.
            /// </summary>
            private ColumnFormat fieldFlags;
            [DebuggerHidden]
            public CueFieldDiffs(int y)
            {
                state = y;
                threadId = Environment.CurrentManagedThreadId;
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
                existingCue = null;
                fieldFlags = null;
                state = -2;
            }

            bool IEnumerator.MoveNext()
            {
                int step;
                switch (state)
                {
                    case 0:
                        state = -1;
                        // The stored cue and its flags are read once on the first MoveNext and
                        // used by every later comparison.
                        existingCue = edit.Cues[index];
                        fieldFlags = edit.Fields[index];
                        if (cue.Text != existingCue.Text)
                        {
                            current = (edit.Layout.TextColumn, cue.Text, null);
                            state = 1;
                            return true;
                        }
                        // Text is unchanged, so control falls through to the start comparison as
                        // if resuming after the text.
                        step = 1;
                        break;
                    case 1:
                        state = -1;
                        step = 1;
                        break;
                    case 2:
                        state = -1;
                        step = 2;
                        break;
                    case 3:
                        state = -1;
                        step = 3;
                        break;
                    case 4:
                        state = -1;
                        return false;
                    default:
                        return false;
                }

                // step records which comparisons are already done; resuming from state 2, for
                // example, skips the start test. The speaker test needs no guard because state 4
                // returns before reaching it.
                if (step <= 1 && cue.Start != existingCue.Start)
                {
                    // Timestamps carry both the formatted cell text and the raw seconds, while
                    // text and speaker carry null as the third item.
                    current = (edit.Layout.StartColumn, ActorHostContext.FormatTimestamp(cue.Start, fieldFlags.StartFormat), cue.Start);
                    state = 2;
                    return true;
                }

                if (step <= 2 && cue.End != existingCue.End)
                {
                    // An end edit on a row with no end field cannot be written. It throws
                    // mid-enumeration, after any text or start diff was already yielded.
                    if (!fieldFlags.End) throw new InvalidOperationException(StringTable.GetString745());
                    current = (edit.Layout.EndColumn, ActorHostContext.FormatTimestamp(cue.End, fieldFlags.EndFormat), cue.End);
                    state = 3;
                    return true;
                }

                if (cue.Speaker != existingCue.Speaker)
                {
                    // Likewise, a speaker change on a row with no speaker field throws instead of
                    // being skipped.
                    if (!fieldFlags.Speaker) throw new InvalidOperationException(StringTable.GetString420());
                    current = (edit.Layout.SpeakerColumn, cue.Speaker, null);
                    state = 4;
                    return true;
                }

                return false;
            }

            (int, string, double?) IEnumerator<(int, string, double?)>.Current => current;
            [DebuggerHidden]
            void IEnumerator.Reset() => throw new NotSupportedException();
            object IEnumerator.Current => current;
            [DebuggerHidden]
            IEnumerator<(int, string, double?)> IEnumerable<(int, string, double?)>.GetEnumerator()
            {
                CueFieldDiffs enumerator;
                // The instance serves as its own enumerator only for the first call on the
                // creating thread. Other calls get a fresh copy at state 0, so separate
                // enumerations never share a position.
                if (state == -2 && threadId == Environment.CurrentManagedThreadId)
                {
                    state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new CueFieldDiffs(0);
                }

                // The public input fields are copied into private working fields, so every
                // enumeration starts from the same inputs.
                enumerator.edit = sourceEdit;
                enumerator.cue = inputCue;
                enumerator.index = inputIndex;
                return enumerator;
            }

            [DebuggerHidden]
            IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<(int, string, double?)>)this).GetEnumerator();
        }
        /// <summary>
        /// Iterator producing up to four candidate strings from inputText. Two are built from the
        /// GetString1257 match if it succeeds, then two from the GetString1258 match if it
        /// succeeds, all sharing one id and one timestamp.
        /// </summary>
        private sealed class CandidateUrlEnumerator : IEnumerable<string>, IEnumerable, IEnumerator<string>, IEnumerator, IDisposable
        {
            private int state;
            private string current;
            private int threadId;
            private string input;
            public string inputText;
            private Match speakerMatch;
            private string idValue;
            private string timestamp;
            private string matchedValue;
            [DebuggerHidden]
            public CandidateUrlEnumerator(int y)
            {
                state = y;
                threadId = Environment.CurrentManagedThreadId;
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
                speakerMatch = null;
                idValue = null;
                timestamp = null;
                matchedValue = null;
                state = -2;
            }

            bool IEnumerator.MoveNext()
            {
                switch (state)
                {
                    case 0:
                        {
                            state = -1;
                            // Null input is treated as GetString46, so the regexes never receive
                            // null.
                            var value = input ?? StringTable.GetString46();
                            var open = Regex.Match(value, StringTable.GetString1257(), RegexOptions.IgnoreCase);
                            speakerMatch = Regex.Match(value, StringTable.GetString1258(), RegexOptions.IgnoreCase);
                            // Group 1 of the GetString442 match supplies the id, and GetString443
                            // is used when it is missing or blank.
                            idValue = Regex.Match(value, StringTable.GetString442(), RegexOptions.IgnoreCase).Groups[1].Value;
                            if (string.IsNullOrWhiteSpace(idValue)) idValue = StringTable.GetString443();
                            // The millisecond timestamp is taken once per enumeration, so every
                            // candidate in one pass carries the same value.
                            timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture);
                            if (open.Success)
                            {
                                matchedValue = open.Groups[1].Value;
                                current = StringTable.GetString1259() + matchedValue + StringTable.GetString1260() + idValue + StringTable.GetString1261() + timestamp;
                                state = 1;
                                return true;
                            }
                            // With no first-pattern match, control goes straight to the
                            // second-pattern candidates.
                            break;
                        }
                    case 1:
                        state = -1;
                        current = StringTable.GetString1259() + matchedValue + StringTable.GetString1262() + idValue + StringTable.GetString1263() + timestamp;
                        state = 2;
                        return true;
                    case 2:
                        state = -1;
                        matchedValue = null;
                        break;
                    case 3:
                        state = -1;
                        current = StringTable.GetString444() + matchedValue + StringTable.GetString1260() + idValue + StringTable.GetString1261() + timestamp;
                        state = 4;
                        return true;
                    case 4:
                        state = -1;
                        matchedValue = null;
                        return false;
                    default:
                        return false;
                }

                // If neither regex matched, the sequence is empty. With only the second match it
                // holds two candidates, and with both it holds four.
                if (!speakerMatch.Success) return false;
                matchedValue = speakerMatch.Groups[1].Value;
                current = StringTable.GetString444() + matchedValue + StringTable.GetString1264() + idValue + StringTable.GetString1263() + timestamp;
                state = 3;
                return true;
            }

            string IEnumerator<string>.Current => current;
            [DebuggerHidden]
            void IEnumerator.Reset() => throw new NotSupportedException();
            object IEnumerator.Current => current;
            [DebuggerHidden]
            IEnumerator<string> IEnumerable<string>.GetEnumerator()
            {
                CandidateUrlEnumerator enumerator;
                if (state == -2 && threadId == Environment.CurrentManagedThreadId)
                {
                    state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new CandidateUrlEnumerator(0);
                }

                enumerator.input = inputText;
                return enumerator;
            }

            [DebuggerHidden]
            IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<string>)this).GetEnumerator();
        }

        /// <summary>
        /// Wraps EnumerateHostUrls(sourceText) and appends GetString484 to each item, producing
        /// exactly as many items as the inner sequence.
        /// </summary>
        private sealed class LineSuffixer : IEnumerable<string>, IEnumerable, IEnumerator<string>, IEnumerator, IDisposable
        {
            private int state;
            private string current;
            private int threadId;
            private string source;
            public string sourceText;
            private IEnumerator<string> lineEnumerator;
            [DebuggerHidden]
            public LineSuffixer(int y)
            {
                state = y;
                threadId = Environment.CurrentManagedThreadId;
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
                // States -3 (inside the loop) and 1 (suspended after a yield) mean the inner
                // enumerator is live and must be disposed.
                if (state == -3 || state == 1)
                {
                    this.Finish();
                }

                lineEnumerator = null;
                state = -2;
            }

            bool IEnumerator.MoveNext()
            {
                bool completed = false;
                try
                {
                    switch (state)
                    {
                        case 0:
                            state = -1;
                            // The inner sequence is created lazily on the first MoveNext, not when
                            // the wrapper is built.
                            lineEnumerator = ActorHostContext.EnumerateHostUrls(source).GetEnumerator();
                            state = -3;
                            break;
                        case 1:
                            state = -3;
                            break;
                        default:
                            completed = true;
                            return false;
                    }

                    if (lineEnumerator.MoveNext())
                    {
                        current = $"{lineEnumerator.Current}{StringTable.GetString484()}";
                        state = 1;
                        completed = true;
                        return true;
                    }

                    // Once the inner sequence is exhausted, its enumerator is disposed at once
                    // rather than waiting for Dispose.
                    this.Finish();
                    lineEnumerator = null;
                    completed = true;
                    return false;
                }
                finally
                {
                    // If MoveNext leaves through an exception, completed stays false and Dispose
                    // releases the inner enumerator.
                    if (!completed)
                        ((IDisposable)this).Dispose();
                }
            }

            private void Finish()
            {
                state = -1;
                if (lineEnumerator != null)
                    lineEnumerator.Dispose();
            }

            string IEnumerator<string>.Current => current;
            [DebuggerHidden]
            void IEnumerator.Reset() => throw new NotSupportedException();
            object IEnumerator.Current => current;
            [DebuggerHidden]
            IEnumerator<string> IEnumerable<string>.GetEnumerator()
            {
                LineSuffixer enumerator;
                if (state == -2 && threadId == Environment.CurrentManagedThreadId)
                {
                    state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new LineSuffixer(0);
                }

                enumerator.source = sourceText;
                return enumerator;
            }

            [DebuggerHidden]
            IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<string>)this).GetEnumerator();
        }

        /// <summary>
        /// Iterator listing one string per local IP address, each GetString1265 + address +
        /// GetString398 + port, followed by one final GetString507 + port. With two addresses it
        /// yields three strings.
        /// </summary>
        private sealed class HostUrlEnumerator : IEnumerable<string>, IEnumerable, IEnumerator<string>, IEnumerator, IDisposable
        {
            private int state;
            private string current;
            private int threadId;
            private string source;
            public string sourceText;
            private int port;
            private IEnumerator<string> lineEnumerator;
            [DebuggerHidden]
            public HostUrlEnumerator(int y)
            {
                state = y;
                threadId = Environment.CurrentManagedThreadId;
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
                if (state == -3 || state == 1)
                {
                    this.Finish();
                }

                lineEnumerator = null;
                state = -2;
            }

            bool IEnumerator.MoveNext()
            {
                bool completed = false;
                try
                {
                    switch (state)
                    {
                        case 0:
                            state = -1;
                            // The port is looked up once per enumeration, before any address is
                            // read.
                            port = ActorHostContext.GetPortForSource(source);
                            lineEnumerator = ActorHostContext.GetLocalIpAddresses().GetEnumerator();
                            state = -3;
                            break;
                        case 1:
                            state = -3;
                            break;
                        case 2:
                            state = -1;
                            completed = true;
                            return false;
                        default:
                            completed = true;
                            return false;
                    }

                    if (lineEnumerator.MoveNext())
                    {
                        var address = lineEnumerator.Current;
                        current = $"{StringTable.GetString1265()}{address}{StringTable.GetString398()}{port}";
                        state = 1;
                        completed = true;
                        return true;
                    }

                    this.Finish();
                    lineEnumerator = null;
                    // After the address list ends, one more item is built from the port alone.
                    // State 2 then makes the next call return false.
                    current = $"{StringTable.GetString507()}{port}";
                    state = 2;
                    completed = true;
                    return true;
                }
                finally
                {
                    if (!completed)
                        ((IDisposable)this).Dispose();
                }
            }

            private void Finish()
            {
                state = -1;
                if (lineEnumerator != null)
                    lineEnumerator.Dispose();
            }

            string IEnumerator<string>.Current => current;
            [DebuggerHidden]
            void IEnumerator.Reset() => throw new NotSupportedException();
            object IEnumerator.Current => current;
            [DebuggerHidden]
            IEnumerator<string> IEnumerable<string>.GetEnumerator()
            {
                HostUrlEnumerator enumerator;
                if (state == -2 && threadId == Environment.CurrentManagedThreadId)
                {
                    state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new HostUrlEnumerator(0);
                }

                enumerator.source = sourceText;
                return enumerator;
            }

            [DebuggerHidden]
            IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<string>)this).GetEnumerator();
        }

        private sealed partial class BlockEnumerator : IEnumerable<string>, IEnumerable, IEnumerator<string>, IEnumerator, IDisposable
        {
            private int state;
            private string current;
            /// <summary>
            /// Thread that created the instance, checked before the instance is reused as its own
            /// enumerator.
            /// </summary>
            private int initialThreadId;
            private string source;
            public string Input;
            private IEnumerator<string> lineEnumerator;
            [DebuggerHidden]
            public BlockEnumerator(int y)
            {
                state = y;
                initialThreadId = Environment.CurrentManagedThreadId;
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
                // As in the other wrapping iterators, only states -3 and 1 hold a live inner
                // enumerator, which ReleaseEnumerator frees before the state returns to -2.
                if (state == -3 || state == 1)
                {
                    this.ReleaseEnumerator();
                }

                lineEnumerator = null;
                state = -2;
            }
        }
        #endregion
    }
}
