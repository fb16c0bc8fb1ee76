/*
 * Runs one update job in its own window, driven by files in the job directory. Launch checks the
 * directory and the job JSON, takes a mutex named for the job, and for deferred jobs either
 * schedules the folder for removal or records this process before showing the form. When the form
 * is shown, it starts a 300 ms command-polling timer and calls RunAsync. RunAsync takes a second
 * mutex and runs UpdateWorkflow on a pool thread with Report as its callback. Report drops
 * repeated reports, writes progress to a JSON file in the job directory, and posts Render to the
 * UI thread, which recolours stages, sizes the bar and swaps button states.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Text;
using Licensing;
using Updates;

namespace Subtitles
{
    internal sealed class UpdateForm : Form
    {
        /// <summary>
        /// Deserialized job; its Language, Theme, Deferred flag, versions and ManualUrl drive the
        /// text, colours and flow throughout the form.
        /// </summary>
        private readonly UpdateJob job;
        private readonly string directory;
        /// <summary>
        /// Shared with the workflow built in the constructor and disposed when the form closes.
        /// </summary>
        private readonly UpdateDownloader download = new UpdateDownloader(null);
        private readonly UpdateWorkflow flow;
        private readonly PackageUpdater platform;
        /// <summary>
        /// Visible only while the report stage is GetString1142; clicking it tells the
        /// PackageUpdater through MarkPanelsClosed.
        /// </summary>
        private readonly Button panelsClosed = new Button();
        /// <summary>
        /// One label per step, coloured by index in Render; the fifth label's text depends on
        /// whether the job is deferred.
        /// </summary>
        private readonly Label[] stages = new Label[5];
        private readonly Label message = new Label { AutoSize = true, MaximumSize = new Size(460, 0) };
        /// <summary>
        /// track is the full-width bar background and fill is its child, whose width Render sets as
        /// a share of track's width.
        /// </summary>
        private readonly Panel track = new Panel { Height = 6, Dock = DockStyle.Top }, fill = new Panel { Height = 6 };
        private readonly Button retry = new Button(), manual = new Button(), cancel = new Button();
        /// <summary>
        /// A WinForms timer, so its Tick handler runs on the UI thread and can read busy and state
        /// without locking.
        /// </summary>
        private readonly System.Windows.Forms.Timer commands = new System.Windows.Forms.Timer { Interval = 300 };
        private readonly Color accent, muted;
        /// <summary>
        /// Replaced at the start of each run after disposing the previous one; also disposed when
        /// the form closes.
        /// </summary>
        private CancellationTokenSource? cancellation;
        /// <summary>
        /// Last report accepted by Report; the buttons, the close handler and the command poller
        /// all decide from it.
        /// </summary>
        private ProgressReport state = new ProgressReport(StringTable.GetString345(), null, StringTable.GetString46(), StringTable.GetString46(), true);
        /// <summary>
        /// True only while RunAsync is running the workflow; it blocks re-entry and turns Cancel
        /// and closing into cancellation requests.
        /// </summary>
        private bool busy;
        /// <summary>
        /// Key of the last accepted report. It is reset at the start and end of each run so the
        /// first and final reports are never dropped as duplicates.
        /// </summary>
        private string lastProgress = StringTable.GetString46();
        /// <summary>
        /// Chooses the translated text only when the job language equals one specific table value;
        /// any other language, including unknown ones, gets the English text.
        /// </summary>
        private string Localized(string english, string translated) => job.Language == StringTable.GetString341() ? translated : english;
        /// <summary>
        /// Returns a process exit code: 2 when validation fails or anything throws, 0 when the form
        /// ran, another instance holds the job mutex, or a deferred job is already marked as
        /// continued.
        /// </summary>
        internal static int Launch(string jobDirectory)
        {
            try
            {
                // The folder name is the job id. It must parse as a GUID in the given format, and
                // the full path must equal ToolRoot plus the jobs subfolder plus that id, ignoring
                // case.
                string id = Path.GetFileName(jobDirectory);
                string expected = UpdateHelpers.ResolveSafePath(Path.Combine(PackageUpdater.ToolRoot, StringTable.GetString310()), id);
                if (!Guid.TryParseExact(id, StringTable.GetString105(), out _)
                    || !Path.GetFullPath(jobDirectory).Equals(expected, StringComparison.OrdinalIgnoreCase)) return 2;
                // Done before any file in the directory is read.
                UpdateHelpers.EnsureNoReparsePoints(jobDirectory);
                using Mutex mutex = new Mutex(false, StringTable.GetString1103() + id);
                bool owned;
                // WaitOne(0) does not wait, so a second launch for the same job exits at once with
                // 0.
                try { owned = mutex.WaitOne(0); }
                catch (AbandonedMutexException) { owned = true; }
                if (!owned) return 0;
                UpdateJob? job = JsonSerializer.Deserialize<UpdateJob>(File.ReadAllText(Path.Combine(jobDirectory, StringTable.GetString311())));
                // The job is rejected if its Id differs from the folder name, if the expected
                // version is not newer than the current one, or if this executable is not the copy
                // inside the job directory.
                if (job == null || job.Id != id || UpdateHelpers.ParseVersion(job.ExpectedVersion) <= UpdateHelpers.ParseVersion(job.CurrentVersion)
                    || !Path.GetFullPath(Environment.ProcessPath!).Equals(
                        Path.Combine(jobDirectory, StringTable.GetString312()), StringComparison.OrdinalIgnoreCase)) return 2;
                if (job.Deferred)
                {
                    // For deferred jobs, a flag file whose GetString1040 property is JSON true
                    // means the job was already continued, so the folder is scheduled for removal
                    // and no window opens.
                    string flag = Path.Combine(jobDirectory, StringTable.GetString1104());
                    if (File.Exists(flag))
                    {
                        using JsonDocument document = JsonDocument.Parse(File.ReadAllText(flag));
                        if (document.RootElement.TryGetProperty(StringTable.GetString1040(), out JsonElement continued)
                            && continued.ValueKind == JsonValueKind.True)
                        {
                            TempFolders.ScheduleRemoval(jobDirectory); return 0;
                        }
                    }
                    using Process process = Process.GetCurrentProcess();
                    // Written atomically; pairing the id with the UTC start ticks tells this
                    // process apart from a later one that reuses the same id.
                    UpdateHelpers.WriteJsonAtomically(Path.Combine(jobDirectory, StringTable.GetString314()), new ProcessEntry<int, long>(
                        process.Id, process.StartTime.ToUniversalTime().Ticks));
                }
                // Both calls must come before the first window is created on this thread.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                using UpdateForm window = new UpdateForm(job, jobDirectory);
                Application.Run(window);
                // Application.Run blocks on the thread that acquired the mutex, so the release
                // happens on the owning thread as the mutex requires.
                mutex.ReleaseMutex();
                return 0;
            }
            catch { return 2; }
        }
        /// <summary>
        /// Uses the theme entry only when it exists and matches the colour pattern; a null entry is
        /// tested as the empty table string. Anything else falls back to the given default.
        /// </summary>
        private Color ThemeColor(string key, string fallback) => job.Theme != null && job.Theme.TryGetValue(key, out string? value)
            && Regex.IsMatch(value ?? StringTable.GetString46(), StringTable.GetString1105()) ? ColorTranslator.FromHtml(value!) : ColorTranslator.FromHtml(fallback);

        /// <summary>
        /// With startOnShow false, neither the timer nor the first run starts on its own.
        /// </summary>
        internal UpdateForm(UpdateJob job, string directory, bool startOnShow = true)
        {
            this.job = job; this.directory = directory;
            // The workflow gets the platform updater, the shared downloader and the job's manual
            // URL.
            platform = new PackageUpdater(job, directory);
            flow = new UpdateWorkflow(platform, download, job.ManualUrl);
            Text = StringTable.GetString932(); StartPosition = FormStartPosition.CenterScreen; FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false; MinimizeBox = false; AutoScaleMode = AutoScaleMode.Dpi;
            Font = new Font(StringTable.GetString1106(), 10);
            BackColor = ThemeColor(StringTable.GetString1025(), StringTable.GetString1107());
            ForeColor = ThemeColor(StringTable.GetString224(), StringTable.GetString1108());
            accent = ThemeColor(StringTable.GetString1109(), StringTable.GetString1110()); muted = ThemeColor(StringTable.GetString1111(), StringTable.GetString1112());
            ClientSize = new Size(510, 430); Padding = new Padding(18);

            // Ten rows: title, version line, five stage labels, progress track, message and the
            // button row.
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1,
                RowCount = 10, AutoSize = true };
            Label title = new Label { Text = Localized(StringTable.GetString1113(), StringTable.GetString1114()), AutoSize = true,
                Font = new Font(Font.FontFamily, 14, FontStyle.Bold), Margin = new Padding(0, 0, 0, 10) };
            layout.Controls.Add(title);
            layout.Controls.Add(new Label { Text = job.CurrentVersion + StringTable.GetString1115() + job.ExpectedVersion,
                AutoSize = true, Margin = new Padding(0, 0, 0, 14), ForeColor = muted });
            string[] names = [Localized(StringTable.GetString1116(), StringTable.GetString1117()), Localized(StringTable.GetString1118(), StringTable.GetString1119()), Localized(StringTable.GetString1120(), StringTable.GetString1121()),
                Localized(StringTable.GetString1122(), StringTable.GetString1123()), job.Deferred ? Localized(StringTable.GetString1126(), StringTable.GetString1127()) : Localized(StringTable.GetString1124(), StringTable.GetString1125())];
            for (int i = 0; i < stages.Length; i++)
            {
                stages[i] = new Label { Text = names[i], AutoSize = true, Margin = new Padding(0, 3, 0, 5) };
                layout.Controls.Add(stages[i]);
            }
            track.BackColor = ThemeColor(StringTable.GetString1128(), StringTable.GetString1129()); fill.BackColor = accent; track.Controls.Add(fill);
            layout.Controls.Add(track);
            message.Margin = new Padding(0, 10, 0, 12); layout.Controls.Add(message);
            FlowLayoutPanel actions = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft, WrapContents = false };
            // The panel flows right to left, so cancel, added first, ends up rightmost and
            // panelsClosed leftmost.
            foreach (Button button in new[] { cancel, manual, retry, panelsClosed })
            {
                button.AutoSize = true; button.MinimumSize = new Size(85, 30); button.Padding = new Padding(8, 3, 8, 3);
                button.FlatStyle = FlatStyle.Flat; button.BackColor = ThemeColor(StringTable.GetString1130(), StringTable.GetString1131());
                button.ForeColor = ThemeColor(StringTable.GetString1132(), StringTable.GetString1108()); button.FlatAppearance.BorderColor = ThemeColor(StringTable.GetString1128(), StringTable.GetString1129());
                actions.Controls.Add(button);
            }
            retry.Text = Localized(StringTable.GetString1133(), StringTable.GetString1134()); manual.Text = Localized(StringTable.GetString1135(), StringTable.GetString1136());
            panelsClosed.Text = Localized(StringTable.GetString1137(), StringTable.GetString1138()); panelsClosed.Visible = false;
            // Disabling blocks repeated clicks; every Render re-enables the button.
            panelsClosed.Click += (_, _) => { panelsClosed.Enabled = false; platform.MarkPanelsClosed(); };
            layout.Controls.Add(actions);
            Controls.Add(layout);
            // RunAsync itself ignores the click while busy or after one of the three blocking
            // errors.
            retry.Click += async (_, _) => await RunAsync();
            manual.Click += (_, _) =>
            {
                // Opens the URL from the latest report if it has one, else a table fallback, after
                // ParseSecureUri validates it; any failure is swallowed and the form stays as it
                // was.
                try { Process.Start(new ProcessStartInfo(UpdateHelpers.ParseSecureUri(state.Url.Length > 0 ?
                    state.Url : StringTable.GetString355()).AbsoluteUri) { UseShellExecute = true }); }
                catch { }
            };
            // During a run this only requests cancellation and the form stays open; when idle it
            // closes the form.
            cancel.Click += (_, _) => { if (busy) cancellation?.Cancel(); else Close(); };
            FormClosing += (_, args) =>
            {
                // Closing while busy is always refused. In stage GetString1143 the window only
                // hides; otherwise the run is cancelled if the current report allows it.
                if (!busy) return;
                args.Cancel = true; if (state.Stage == StringTable.GetString1143()) { Hide(); return; }
                if (state.CanCancel) cancellation?.Cancel();
            };
            commands.Tick += async (_, _) =>
            {
                try
                {
                    // The command file is parsed before it is deleted. A file that is still
                    // partial throws JsonException, stays in place and is read again on the next
                    // tick.
                    string file = Path.Combine(directory, StringTable.GetString350());
                    if (File.Exists(file))
                    {
                        using JsonDocument document = JsonDocument.Parse(File.ReadAllText(file));
                        string action = document.RootElement.GetProperty(StringTable.GetString324()).GetString()!;
                        // Deleting before acting makes each command run once. Cancel applies only
                        // to a cancellable run; retry only when idle and in the error stage
                        // GetString203.
                        File.Delete(file);
                        if (action == StringTable.GetString348() && busy && state.CanCancel) cancellation?.Cancel();
                        if (action == StringTable.GetString349() && !busy && state.Stage == StringTable.GetString203()) await RunAsync();
                    }
                }
                catch (IOException) { } catch (JsonException) { }
            };
            if (startOnShow)
                Shown += async (_, _) =>
                {
                    // Polling starts just before the first run, so commands written during it are
                    // seen.
                    commands.Start();
                    await RunAsync();
                };
            // Stops and disposes the timer, then disposes the token source and the downloader.
            FormClosed += (_, _) => { commands.Stop(); commands.Dispose(); cancellation?.Dispose(); download.Dispose(); };
        }
        private async Task RunAsync()
        {
            // The same three errors that disable the retry button also block any new run here.
            if (busy || state.Error == StringTable.GetString1050() || state.Error == StringTable.GetString1164()
                || state.Error == StringTable.GetString1042()) return;
            using Mutex mutex = new Mutex(false, StringTable.GetString1316());
            bool owned = false;
            try
            {
                try { owned = mutex.WaitOne(0); }
                catch (AbandonedMutexException) { owned = true; }
                if (!owned) { Report(new ProgressReport(StringTable.GetString203(), null, StringTable.GetString335(), job.ManualUrl, false)); return; }
                // Set before the workflow starts so the close handler and Cancel see an active
                // run.
                busy = true; cancellation?.Dispose(); cancellation = new CancellationTokenSource();
                lastProgress = StringTable.GetString46(); manual.Visible = retry.Visible = false;
                cancel.Text = Localized(StringTable.GetString1160(), StringTable.GetString1161()); cancel.Enabled = true;
                // Task.Run keeps the UI thread free. Report is then called from the pool thread,
                // which is why it posts Render through BeginInvoke.
                await Task.Run(RunFlow);
            }
            finally
            {
                // The await resumes on the UI thread through the WinForms synchronization context,
                // so the release runs on the thread that acquired the mutex.
                if (owned) mutex.ReleaseMutex();
                // busy is cleared and the key reset first, so the last state passes the duplicate
                // check and is written to the file unconditionally. The direct Render then updates
                // the buttons for the idle state.
                busy = false; lastProgress = StringTable.GetString46(); Report(state); Render(state);
            }
        }
        private void Report(ProgressReport progress)
        {
            // Percent is cut to an integer, with -1 for none. For example 42.3 and 42.9 in the
            // same stage with the same error give one key, so only whole-percent changes get
            // through.
            string identity = progress.Stage + StringTable.GetString398() + ((int)(progress.Percent ?? -1)) + StringTable.GetString398() + progress.Error;
            if (identity == lastProgress) return;
            // A deferred job reaching stage GetString334 schedules its folder for removal.
            lastProgress = identity; state = progress; if (job.Deferred && progress.Stage == StringTable.GetString334()) TempFolders.ScheduleRemoval(directory);
            try
            {
                // While busy, reports in stages GetString203, GetString333 and GetString334 are
                // not written. Any such report is written only after busy is false, as with the
                // one repeated in RunAsync's finally block.
                if (!busy || (progress.Stage != StringTable.GetString203() && progress.Stage != StringTable.GetString333()
                    && progress.Stage != StringTable.GetString334()))
                    UpdateHelpers.WriteJsonAtomically(Path.Combine(directory, StringTable.GetString331()), new DownloadProgress<bool, bool, string,
                        double?, string, string, bool>(true, true, progress.Stage, progress.Percent,
                        progress.Error, progress.Url, progress.CanCancel));
            }
            catch (IOException) { } catch (UnauthorizedAccessException) { }
            if (IsDisposed) return;
            // Posts to the UI thread because the workflow calls Report from a pool thread.
            BeginInvoke(new Action(async () =>
            {
                Render(progress);
                if (job.Deferred && progress.Stage == StringTable.GetString1143())
                {
                    // Four seconds after a deferred job reaches GetString1143, the window hides,
                    // but only if no other stage has arrived meanwhile.
                    await Task.Delay(4000);
                    if (!IsDisposed && state.Stage == StringTable.GetString1143()) Hide();
                }
                else if (progress.Stage == StringTable.GetString203() && !Visible) Show();
                else if (job.Deferred && progress.Stage == StringTable.GetString1144()) Close();
            }));
        }
        private void Render(ProgressReport progress)
        {
            // Stage index is the position among five stage keys. GetString1142 maps to 3 and
            // GetString1143 to 4; any other stage gives -1, so no label is highlighted.
            int stage = Array.IndexOf(new[] { StringTable.GetString345(), StringTable.GetString1139(), StringTable.GetString1140(), StringTable.GetString352(),
                StringTable.GetString1141() }, progress.Stage);
            if (progress.Stage == StringTable.GetString1142()) stage = 3;
            if (progress.Stage == StringTable.GetString1143()) stage = 4;
            // The current stage gets the accent colour and earlier ones the normal colour; later
            // ones are muted unless the stage is GetString333 or GetString1144, which show every
            // other label in the normal colour.
            for (int i = 0; i < stages.Length; i++) { stages[i].ForeColor = i == stage ? accent :
                i < stage || progress.Stage == StringTable.GetString333() || progress.Stage == StringTable.GetString1144() ? ForeColor : muted; }
            // Without a percent, the bar shows 15 per step. For example, index 2 gives 45, and a
            // 474 px track gets a 213 px fill; an unknown stage (-1) gives 0.
            fill.Width = (int)(track.Width * (progress.Percent ?? (stage + 1) * 15) / 100);
            string text;
            if (progress.Stage == StringTable.GetString1142()) text = Localized(StringTable.GetString1145(), StringTable.GetString1146());
            else if (progress.Stage == StringTable.GetString1143()) text = job.RequiresInstaller ?
                Localized(StringTable.GetString1149(), StringTable.GetString1150()) : Localized(StringTable.GetString1147(), StringTable.GetString1148());
            else if (progress.Stage == StringTable.GetString1144()) text = Localized(StringTable.GetString1151(), StringTable.GetString1152());
            else if (progress.Stage == StringTable.GetString352()) text = Localized(StringTable.GetString1153(), StringTable.GetString1154());
            else if (progress.Stage == StringTable.GetString203()) text = ErrorMessage(progress.Error, job.Language);
            else if (progress.Stage == StringTable.GetString334()) text = Localized(StringTable.GetString1155(), StringTable.GetString1156());
            else if (progress.Stage == StringTable.GetString333()) text = Localized(StringTable.GetString1157(), StringTable.GetString1158());
            else text = progress.Percent is { } percent ? Math.Floor(percent).ToString() + StringTable.GetString1159() : StringTable.GetString46();
            message.Text = text;
            // The three stages that end a run change the Cancel caption. The button stays enabled
            // when idle or when the report allows cancelling.
            cancel.Text = progress.Stage == StringTable.GetString203() || progress.Stage == StringTable.GetString333() || progress.Stage == StringTable.GetString334()
                ? Localized(StringTable.GetString1162(), StringTable.GetString1163()) : Localized(StringTable.GetString1160(), StringTable.GetString1161()); cancel.Enabled = !busy || progress.CanCancel;
            panelsClosed.Visible = progress.Stage == StringTable.GetString1142(); panelsClosed.Enabled = true;
            manual.Visible = retry.Visible = progress.Stage == StringTable.GetString203();
            // Retry is disabled during a run and for the three errors that RunAsync refuses to
            // retry.
            retry.Enabled = !busy && progress.Error != StringTable.GetString1050() && progress.Error != StringTable.GetString1164()
                && progress.Error != StringTable.GetString1042();
        }
        /// <summary>
        /// Maps an error key to an English or translated message; several keys share one message,
        /// and any unmatched key, empty included, gets the last, default message.
        /// </summary>
        internal static string ErrorMessage(string error, string language)
        {
            bool english = language != StringTable.GetString341();
            if (error == StringTable.GetString337())
                return english ? StringTable.GetString1179() : StringTable.GetString1178();
            if (error == StringTable.GetString1165())
                return english ? StringTable.GetString1191() : StringTable.GetString1190();
            if (error == StringTable.GetString1024())
                return english ? StringTable.GetString1181() : StringTable.GetString1180();
            if (error == StringTable.GetString1169())
                return english ? StringTable.GetString1187() : StringTable.GetString1186();
            if (error == StringTable.GetString1033() || error == StringTable.GetString1021()
                || error == StringTable.GetString1032() || error == StringTable.GetString1019())
                return english ? StringTable.GetString1185() : StringTable.GetString1184();
            if (error == StringTable.GetString353())
                return english ? StringTable.GetString1217() : StringTable.GetString1216();
            if (error == StringTable.GetString1035())
                return english ? StringTable.GetString1183() : StringTable.GetString1182();
            if (error == StringTable.GetString1166())
                return english ? StringTable.GetString1189() : StringTable.GetString1188();
            if (error == StringTable.GetString1050() || error == StringTable.GetString1042())
                return english ? StringTable.GetString1197() : StringTable.GetString1196();
            if (error == StringTable.GetString1167() || error == StringTable.GetString1175())
                return english ? StringTable.GetString1205() : StringTable.GetString1204();
            if (error == StringTable.GetString1168() || error == StringTable.GetString1171())
                return english ? StringTable.GetString1213() : StringTable.GetString1212();
            if (error == StringTable.GetString354() || error == StringTable.GetString344() || error == StringTable.GetString1036())
                return english ? StringTable.GetString1195() : StringTable.GetString1194();
            if (error == StringTable.GetString335())
                return english ? StringTable.GetString1203() : StringTable.GetString1202();
            if (error == StringTable.GetString1170())
                return english ? StringTable.GetString1193() : StringTable.GetString1192();
            if (error == StringTable.GetString1172() || error == StringTable.GetString1164())
                return english ? StringTable.GetString1199() : StringTable.GetString1198();
            if (error == StringTable.GetString1049() || error == StringTable.GetString1047())
                return english ? StringTable.GetString1201() : StringTable.GetString1200();
            if (error == StringTable.GetString1173())
                return english ? StringTable.GetString1209() : StringTable.GetString1208();
            if (error == StringTable.GetString1174())
                return english ? StringTable.GetString1211() : StringTable.GetString1210();
            if (error == StringTable.GetString1176())
                return english ? StringTable.GetString1207() : StringTable.GetString1206();
            if (error == StringTable.GetString1177())
                return english ? StringTable.GetString1215() : StringTable.GetString1214();
            return english ? StringTable.GetString1219() : StringTable.GetString1218();
        }
        /// <summary>
        /// cancellation is always set by RunAsync before Task.Run calls this, so the token is
        /// available; Report receives each progress update.
        /// </summary>
        private Task RunFlow() => flow.RunAsync(job.CurrentVersion, job.ExpectedVersion, directory, Report, cancellation!.Token);
    }
}
