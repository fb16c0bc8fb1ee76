/*
 * Loads subtitle cues from local files, shared spreadsheet URLs and public cloud documents, and
 * answers each request with a JSON-like text response. ProcessSubtitleSource is the main path: it
 * reads fields from the request body, picks a source kind, loads tables through ReadWithRetry,
 * ReadSpreadsheetWithFallback or a public-document reader, then detects columns, builds cues,
 * saves them and writes a run summary. The Load* handlers expose single readers and convert any
 * exception into an error response rather than throwing. Around this sit helpers for local IPv4
 * discovery, per-request log files, config lookup, string quoting and licence checks.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Windows.Forms;
using SubtitlePrompter;
using System.Net;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using static System.Text.Encoding;
using System.Xml;
using System.Threading;
using App.Text;
using Licensing;

namespace Subtitles
{
	internal sealed partial class ActorHostContext : ApplicationContext
	{
		/// <summary>Список IPv4-адресов этого ПК по убыванию приоритета.</summary>
		private static IEnumerable<string> GetLocalIpAddresses()
		{
			// Deduplicates addresses that appear on more than one adapter, so each address is
			// listed once, at the priority of the first adapter that reported it.
			var seenAddresses = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			var rankedAddresses = new List<Tuple<int, string>>();
			// Any failure while enumerating adapters is swallowed, and the addresses collected up
			// to that point are still ranked and returned.
			try
			{
				foreach (var adapter in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (adapter.OperationalStatus != OperationalStatus.Up) continue;
					if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback || adapter.NetworkInterfaceType == NetworkInterfaceType.Tunnel) continue;
					var ipProperties = adapter.GetIPProperties();
					// Name and description are joined and lowercased so the marker checks below
					// match in either field, whatever their case.
					var adapterText = (adapter.Name + StringTable.GetString48() + adapter.Description).ToLowerInvariant();
					bool isDeprioritized = adapterText.Contains(StringTable.GetString530()) ||
						adapterText.Contains(StringTable.GetString531()) ||
						adapterText.Contains(StringTable.GetString532()) ||
						adapterText.Contains(StringTable.GetString533()) ||
						adapterText.Contains(StringTable.GetString534()) ||
						adapterText.Contains(StringTable.GetString535()) ||
						adapterText.Contains(StringTable.GetString536()) ||
						adapterText.Contains(StringTable.GetString537()) ||
						adapterText.Contains(StringTable.GetString538());
					bool hasRoutableGateway = ipProperties.GatewayAddresses.Any(DelegateCache.CacheHolder.IsRoutableGateway);
					// Score example: an Ethernet adapter with a routable gateway at 1 Gbps gets
					// 1000 + 300 + min(100, 1000000000 / 10000000 = 100) = 1400, while a matching
					// marker subtracts 1000 and leaves 400.
					int priority = 0;
					if (hasRoutableGateway) priority += 1000;
					if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet) priority += 300;
					if (isDeprioritized) priority -= 1000;
					// Speed is in bits per second, so each 10 Mbit/s adds one point, capped at
					// 100, and a 100 Mbit/s link adds 10.
					if (adapter.Speed > 0) priority += (int)Math.Min(100, adapter.Speed / 10000000);
					foreach (var unicastInfo in ipProperties.UnicastAddresses)
					{
						var ipAddress = unicastInfo.Address;
						// Only non-loopback IPv4 addresses are kept, and a prefix from the table
						// is skipped as well.
						if (ipAddress.AddressFamily != AddressFamily.InterNetwork || IPAddress.IsLoopback(ipAddress)) continue;
						var addressText = ipAddress.ToString();
						if (addressText.StartsWith(StringTable.GetString539(), StringComparison.Ordinal)) continue;
						if (!seenAddresses.Add(addressText)) continue;
						rankedAddresses.Add(Tuple.Create(priority, addressText));
					}
				}
			}
			catch
			{
			}
			// OrderByDescending is a stable sort, so addresses with equal priority keep the order
			// in which the adapters were enumerated.
			return rankedAddresses
				.OrderByDescending(ranked => ranked.Item1)
				.Select(ranked => ranked.Item2)
				.ToList();
		}

		/// <summary>
		/// Writes one small JSON file per request under the data folder, in a subfolder named after
		/// the normalized target; failures are ignored so logging never breaks the request.
		/// </summary>
		private static void WriteRequestLog(string target, string command)
		{
			try
			{
				target = NormalizeSource(target, StringTable.GetString461());
				string logFolder = Path.Combine(GetDataFolder(), StringTable.GetString540(), StringTable.GetString541(), target);
				Directory.CreateDirectory(logFolder);
				// The file name joins a UTC timestamp with a new GUID, so two requests in the same
				// instant still get separate files.
				string logFileName = DateTime.UtcNow.ToString(StringTable.GetString542(), CultureInfo.InvariantCulture) + StringTable.GetString182() + Guid.NewGuid().ToString(StringTable.GetString105()) + StringTable.GetString258();
				string logJson = StringTable.GetString525() + QuoteString(target) + StringTable.GetString543() + QuoteString(command) + StringTable.GetString512();
				File.WriteAllText(Path.Combine(logFolder, logFileName), logJson, UTF8);
			}
			catch
			{
			}
		}

		private static string GetDataFolder()
		{
			// The per-user local application data folder, followed by two fixed subfolder names,
			// is the shared root for logs, licence fallback and config lookup.
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringTable.GetString270(), StringTable.GetString271());
		}

		/// <summary>
		/// Returns the first existing config file, checking every candidate name in the application
		/// base folder before any name in the data folder, and falls back to the table's default
		/// string when none exists.
		/// </summary>
		private static string FindConfigFile()
		{
			string[] configNames = new[] {
				StringTable.GetString544(),
				StringTable.GetString545(),
				StringTable.GetString546(),
				StringTable.GetString547(),
				StringTable.GetString548(),
				StringTable.GetString549(),
				StringTable.GetString550()
			};
			foreach (string searchFolder in new[] { AppDomain.CurrentDomain.BaseDirectory, GetDataFolder() })
			{
				foreach (string configName in configNames)
				{
					// A name that makes Path.Combine or File.Exists throw is skipped instead of
					// ending the search.
					try
					{
						string configPath = Path.Combine(searchFolder, configName);
						if (File.Exists(configPath)) return configPath;
					}
					catch
					{
					}
				}
			}
			return StringTable.GetString46();
		}

		/// <summary>
		/// Pulls the value for key out of a request body with a case-insensitive regex; the key is
		/// escaped so regex metacharacters in it match literally, and capture group 1 is then
		/// passed through DecodeUnicodeEscapes.
		/// </summary>
		private static string ExtractMatch(string text, string key)
		{
			if (string.IsNullOrEmpty(text)) return StringTable.GetString46();
			var keyMatch = (new Regex(StringTable.GetString527() + Regex.Escape(key) + StringTable.GetString551(), RegexOptions.IgnoreCase)).Match(text);
			if (!keyMatch.Success) return StringTable.GetString46();
			return DecodeUnicodeEscapes(keyMatch.Groups[1].Value);
		}
		/// <summary>
		/// Finds a query parameter by unescaped, case-insensitive name and returns the first match;
		/// pairs without '=' are skipped.
		/// </summary>
		private static string GetQueryParameter(string query, string name)
		{
			foreach (var pair in (query ?? StringTable.GetString46()).TrimStart('?').Split('&'))
			{
				// Splitting on the first '=' only keeps any further '=' characters inside the
				// value.
				var parts = pair.Split(new[] { '=' }, 2);
				// Uri.UnescapeDataString decodes percent escapes but leaves '+' as it is, so a
				// form-encoded space comes back as '+'.
				if (parts.Length == 2 && string.Equals(Uri.UnescapeDataString(parts[0]), name, StringComparison.OrdinalIgnoreCase))
					return Uri.UnescapeDataString(parts[1]);
			}
			return StringTable.GetString46();
		}

		private static string DecodeUnicodeEscapes(string text)
		{
			return Regex.Replace(text ?? StringTable.GetString46(), StringTable.GetString552(), DelegateCache.CacheHolder.DecodeEscape);
		}

		/// <summary>
		/// Builds a quoted string literal for the hand-built JSON responses; quote, backslash,
		/// newline, carriage return and tab get fixed escapes, and other characters below space are
		/// written as a prefix plus their code in the table's number format.
		/// </summary>
		private static string QuoteString(string value)
		{
			StringBuilder builder = new StringBuilder(StringTable.GetString527());
			string text = value ?? StringTable.GetString46();
			for (int index = 0; index < text.Length; index++)
			{
				char character = text[index];
				switch (character)
				{
					case '"': builder.Append(StringTable.GetString554()); continue;
					case '\n': builder.Append(StringTable.GetString555()); continue;
					case '\r': builder.Append(StringTable.GetString556()); continue;
					case '\t': builder.Append(StringTable.GetString557()); continue;
					case '\\': builder.Append(StringTable.GetString553()); continue;
				}
				if (character < ' ')
					builder.Append(StringTable.GetString558()).Append(((int)character).ToString(StringTable.GetString559()));
				else builder.Append(character);
			}
			return builder.Append('"').ToString();
		}

		private static void OpenTarget(string target)
		{
			try
			{
				// UseShellExecute lets the shell choose the handler for a file path or URL; any
				// start failure is ignored.
				Process.Start(new ProcessStartInfo { FileName = target, UseShellExecute = true });
			}
			catch
			{
			}
		}

		/// <summary>
		/// Serializes a local file into a response; a blank or missing path returns a fixed
		/// response, and any exception becomes an error object carrying the quoted message.
		/// </summary>
		private static HttpResponse LoadFile(string path)
		{
			try
			{
				if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
					return HttpResponse.FromText(StringTable.GetString560());
				return HttpResponse.FromText(SerializeFile(path));

			}
			catch (Exception error)
			{
				return HttpResponse.FromText(StringTable.GetString561() + QuoteString(error.Message) + StringTable.GetString512());
			}
		}

		private static HttpResponse LoadGoogleDocument(string url)
		{
			// These handlers each read tables, pass them to BuildSheetsJson and catch everything,
			// so a caller always gets a response body.
			try { return HttpResponse.FromText(BuildSheetsJson(ReadGoogleDocument(url))); }
			catch (Exception error) { return HttpResponse.FromText(StringTable.GetString561() + QuoteString(error.Message) + StringTable.GetString512()); }
		}

		private static HttpResponse LoadSheetDocument(string url)
		{
			try { return HttpResponse.FromText(BuildSheetsJson(ReadSpreadsheetWithFallback(url))); }
			catch (Exception error) { return HttpResponse.FromText(StringTable.GetString561() + QuoteString(error.Message) + StringTable.GetString512()); }
		}

		private static HttpResponse LoadYandexDocument(string url)
		{
			try { return HttpResponse.FromText(BuildSheetsJson(YandexPublicDocument.Read<List<NamedTable>>(url, ReadWithRetry, null))); }
			catch (Exception error) { return HttpResponse.FromText(StringTable.GetString561() + QuoteString(error.Message) + StringTable.GetString512()); }
		}

		private static HttpResponse LoadMailRuDocument(string url)
		{
			try { return HttpResponse.FromText(BuildSheetsJson(MailRuPublicDocument.Read<List<NamedTable>>(url, ReadWithRetry, null))); }
			catch (Exception error) { return HttpResponse.FromText(StringTable.GetString561() + QuoteString(error.Message) + StringTable.GetString512()); }
		}

		/// <summary>
		/// Reports the number of state-file lines that pass HasNonCommentText, together with the
		/// log text, which is replaced by a default string when blank.
		/// </summary>
		private static HttpResponse GetStatusReport()
		{
			try
			{
				string y = ReadFileText(GetLogFilePath());
				if (string.IsNullOrWhiteSpace(y)) y = StringTable.GetString493();
				int z = 0;
				string z2 = GetStateFilePath();
				// A missing state file leaves the count at zero instead of failing.
				if (File.Exists(z2))
					z = File.ReadLines(z2, UTF8).Count(DelegateCache.CacheHolder.HasNonCommentText);
				return HttpResponse.FromText(StringTable.GetString562() + z.ToString(CultureInfo.InvariantCulture) + StringTable.GetString563() + y + StringTable.GetString512());
			}
			catch (Exception y)
			{
				return HttpResponse.FromText(StringTable.GetString561() + QuoteString(y.Message) + StringTable.GetString512());
			}
		}

		/// <summary>
		/// Prefers the licence file in the application base folder and otherwise returns the
		/// data-folder path, even when no file exists there.
		/// </summary>
		private static string GetLicensePath()
		{
			string y = OperatingSystem.IsWindows() ? StringTable.GetString565() : StringTable.GetString564();
			string z = Path.Combine(AppContext.BaseDirectory, y);
			if (!File.Exists(z)) return Path.Combine(GetDataFolder(), y);
			return z;
		}

		private bool IsLicenseValid()
		{
			// FetchAndCache is called with false, and the licence counts as valid for any
			// classification other than the one string compared here.
			return LicenseChecker.ClassifyLicense(_licenseStatus.FetchAndCache(GetLicensePath(), false)) != StringTable.GetString200();
		}

		private static HttpResponse CreateLicenseError()
		{
			return HttpResponse.FromText(StringTable.GetString566());
		}
		/// <summary>
		/// Handles one load request end to end and returns either a success object or an error
		/// object; every exception, including the frame-rate check, is caught at the bottom and
		/// reported as an error response.
		/// </summary>
		private HttpResponse ProcessSubtitleSource(string body)
		{
			try
			{
				var rateSelector = new FrameRateSelector();
				// The source kind comes from the first of two body keys that yields a non-blank
				// value, trimmed and lowercased, with a default kind when both are blank.
				string z11 = (ExtractMatch(body, StringTable.GetString358()) ?? StringTable.GetString46()).Trim().ToLowerInvariant();
				if (z11.Length == 0) z11 = (ExtractMatch(body, StringTable.GetString567()) ?? StringTable.GetString46()).Trim().ToLowerInvariant();
				if (z11.Length == 0) z11 = StringTable.GetString210();
				string sourceTitle = StringTable.GetString568();

				// Either of these two kinds clears the stored state file, writes a summary with
				// empty fields and returns at once, before any source is read.
				if (z11 == StringTable.GetString210() || z11 == StringTable.GetString211())
				{
					DeleteFileSafely(GetStateFilePath());
					WriteRunSummary(z11, StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString569(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString570());
					return HttpResponse.FromText(StringTable.GetString571());
				}

				// The source location likewise falls back from one body key to a second.
				string z7 = ExtractMatch(body, StringTable.GetString124());
				if (string.IsNullOrWhiteSpace(z7)) z7 = ExtractMatch(body, StringTable.GetString372());
				string requestedTable = ExtractMatch(body, StringTable.GetString373()), startColumnName = ExtractMatch(body, StringTable.GetString374());
				string endColumnName = ExtractMatch(body, StringTable.GetString375()), textColumnName = ExtractMatch(body, StringTable.GetString376());
				string speakerColumnName = ExtractMatch(body, StringTable.GetString377()), actorColumnName = ExtractMatch(body, StringTable.GetString572());
				string itemsColumnName = ExtractMatch(body, StringTable.GetString573()), cueItemsJson = StringTable.GetString570();
				string actorTableName = ExtractMatch(body, StringTable.GetString574()), requestedTimeFormat = ExtractMatch(body, StringTable.GetString575()), fpsText = ExtractMatch(body, StringTable.GetString576());
				// When the frame-based time format is requested, fps must parse with the invariant
				// culture and lie near 24, 25, 30, 23.976 or 29.97; for example '25' passes, while
				// '25,0' fails to parse and throws.
				if (requestedTimeFormat == StringTable.GetString577()) { if (!double.TryParse(fpsText, NumberStyles.Float, CultureInfo.InvariantCulture, out rateSelector.rate) || !(new[] { 24d, 25d, 30d, 23.976023976023978, 29.97002997002997 }).Any(rateSelector.IsNearRate)) throw new InvalidOperationException(StringTable.GetString578()); }
				if (string.IsNullOrWhiteSpace(z7)) return HttpResponse.FromText(StringTable.GetString579());

				// z18 decides whether this source needs a licence; the licence is checked here,
				// before any loading, and again after loading, just before the cues are saved.
				bool z18 = LicenseChecker.ShouldSkipFile(z11, z7);
				if (z18 && !this.IsLicenseValid()) return CreateLicenseError();

				List<SubtitleCue> loadedCues;

				// A known subtitle extension wins over the requested kind, and z11 is then
				// rewritten to the kind of the branch actually taken, so the summary and response
				// report that kind.
				if (z11 == StringTable.GetString212() || IsSupportedExtension(z7))
				{
					loadedCues = ParseFile(z7);
					sourceTitle = Path.GetFileName(z7);
					z11 = StringTable.GetString212();
				}
				else
				{
					List<NamedTable> sourceTables;
					// Branches are tried in order Mail.Ru, Yandex, spreadsheet marker, Google
					// marker, local table file; a URL matching more than one is handled by the
					// first.
					if (z11 == StringTable.GetString580() || MailRuPublicDocument.IsPublicUrl(z7))
					{
						sourceTables = MailRuPublicDocument.Read<List<NamedTable>>(z7, ReadWithRetry, null);
						sourceTitle = StringTable.GetString581();
						z11 = StringTable.GetString580();
					}
					else if (z11 == StringTable.GetString582() || YandexPublicDocument.IsPublicUrl(z7))
					{
						sourceTables = YandexPublicDocument.Read<List<NamedTable>>(z7, ReadWithRetry, null);
						sourceTitle = StringTable.GetString583();
						z11 = StringTable.GetString582();
					}
					else if (z11 == StringTable.GetString584() || z7.IndexOf(StringTable.GetString585(), StringComparison.OrdinalIgnoreCase) >= 0)
					{
						sourceTables = ReadSpreadsheetWithFallback(z7);
						sourceTitle = StringTable.GetString455();
						z11 = StringTable.GetString584();
					}
					else if (z11 == StringTable.GetString586() || z7.IndexOf(StringTable.GetString587(), StringComparison.OrdinalIgnoreCase) >= 0)
					{
						sourceTables = ReadGoogleDocument(z7);
						sourceTitle = StringTable.GetString588();
						z11 = StringTable.GetString586();
					}
					else
					{
						// Only the local-file branch checks existence up front; the URL branches
						// report failures through their exceptions.
						if (!File.Exists(z7)) return HttpResponse.FromText(StringTable.GetString560());
						sourceTables = ReadWithRetry(z7);
						sourceTitle = Path.GetFileName(z7);
						z11 = StringTable.GetString136();
					}

					// After the table is chosen, columns are detected with the requested names,
					// the actor column is found, cues are read in the requested time format, and
					// the item JSON is built from the same rows and layout.
					NamedTable chosenTable = PickTable(sourceTables, requestedTable);
					ColumnLayout columnLayout = DetectColumns(chosenTable.Rows, startColumnName, endColumnName, textColumnName, speakerColumnName);
					columnLayout.ActorColumn = FindActorColumn(chosenTable.Rows, columnLayout, actorColumnName);
					loadedCues = ReadCuesWithFormat(chosenTable.Rows, columnLayout, requestedTimeFormat, fpsText);
					cueItemsJson = SerializeCuesToJson(chosenTable.Rows, columnLayout, loadedCues, itemsColumnName);
					// Builds a speaker-to-actor lookup from any of the loaded tables and fills
					// only cues whose actor is still blank, keyed by the normalized speaker text.
					var actorsBySpeaker = TableParser.LookupTable(sourceTables.Select(t => (t.Name, t.Rows)), actorTableName, loadedCues.Select(c => c.Speaker));
					foreach (var cue in loadedCues)
						if (string.IsNullOrWhiteSpace(cue.Actor) && actorsBySpeaker.TryGetValue(TableParser.NormalizeText(cue.Speaker), out var actor)) cue.Actor = actor;
					// The table name is appended to the title only when it is present and differs
					// from the title, ignoring case.
					if (!string.IsNullOrWhiteSpace(chosenTable.Name) && !string.Equals(sourceTitle, chosenTable.Name, StringComparison.OrdinalIgnoreCase)) sourceTitle += StringTable.GetString589() + chosenTable.Name;
				}

				// A source that yields no cues returns a fixed response and saves nothing.
				if (loadedCues.Count == 0) return HttpResponse.FromText(StringTable.GetString590());

				if (z18 && !this.IsLicenseValid()) return CreateLicenseError();

				SaveCues(loadedCues, sourceTitle, z18);
				WriteRunSummary(z11, z7, requestedTable, startColumnName, endColumnName, textColumnName, speakerColumnName, requestedTimeFormat, fpsText, actorColumnName, actorTableName, itemsColumnName, cueItemsJson);
				// The response carries the final kind, the title, the item JSON inserted as is,
				// and the cue count in invariant digits.
				return HttpResponse.FromText(StringTable.GetString591() + QuoteString(z11) + StringTable.GetString592() + QuoteString(sourceTitle) + StringTable.GetString593() + cueItemsJson + StringTable.GetString594() + loadedCues.Count.ToString(CultureInfo.InvariantCulture) + StringTable.GetString512());
			}
			catch (Exception error)
			{
				return HttpResponse.FromText(StringTable.GetString561() + QuoteString(error.Message) + StringTable.GetString512());
			}
		}
		private static List<NamedTable> ReadGoogleDocument(string url)
		{
			return GooglePublicDocument.Read<List<NamedTable>>(url, ReadWithRetry, null);
		}
		/// <summary>
		/// Tries each candidate export URL in turn and returns as soon as one yields at least one
		/// CSV row; each failure is kept as lastError, and a candidate with no rows is passed over
		/// without recording an error.
		/// </summary>
		private static List<NamedTable> ReadSpreadsheetWithFallback(string url)
		{
			var candidateUrls = EnumerateCandidateUrls(url).ToList();
			List<NamedTable> googleTables = null;
			if (candidateUrls.Count == 0) throw new InvalidOperationException(StringTable.GetString595());
			Exception lastError = null;
			foreach (var candidateUrl in candidateUrls)
			{
				try
				{
					string csvText = DownloadText(candidateUrl);
					// Downloaded text containing this marker is treated as a failure for that
					// candidate, so the loop goes on to the next URL.
					if (csvText.IndexOf(StringTable.GetString596(), StringComparison.OrdinalIgnoreCase) >= 0)
						throw new InvalidOperationException(StringTable.GetString597());
					var csvRows = ParseCsvRows(csvText, ',');
					if (csvRows.Count > 0)
					{
						if (Regex.IsMatch(url ?? StringTable.GetString46(), StringTable.GetString598()))
						{
							// Colour mapping is optional: failures from the Google read or either
							// mapping pass are swallowed, and the plain CSV rows are returned
							// anyway.
							try { googleTables = GooglePublicDocument.Read<List<NamedTable>>(url, ReadWithRetry, null); ApplyColorMapping(csvRows, googleTables); } catch { }
						}
						try { ApplyColorMapping(csvRows, FetchPublicSheet(url)); } catch { }
						// The CSV table always comes first in the result, followed by any tables
						// read from the Google document.
						return new[]{ new NamedTable(StringTable.GetString455(), csvRows) }.Concat(googleTables ?? new List<NamedTable>()).ToList();
					}
				}
				catch (Exception error) { lastError = error; }
			}
			// When every candidate fails, the message of the last error is rethrown, or a default
			// message if none was recorded.
			throw new InvalidOperationException(lastError == null ? StringTable.GetString599() : lastError.Message);
		}

		/// <summary>
		/// Copies speaker-column colours from sheet rows onto matching CSV rows, replacing those
		/// rows in place with ColorPalette rows; CSV rows without a label are left unchanged.
		/// </summary>
		private static void ApplyColorMapping(List<List<string>> csvRows, List<NamedTable> sheetTables)
		{
			var csvDetector = new LayoutDetector();
			csvDetector.layout = DetectColumns(csvRows, StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46());
			// Each CSV row is paired with its index and label; Item1 is the row, Item2 its index
			// in csvRows and Item3 the label used for matching.
			var labelledRows = csvRows.Select(csvDetector.PairRowWithLabel).Where(csvDetector.HasLabelRow).ToList();
			if (labelledRows.Count == 0) return;

			var matchingTables = new List<(ColumnLayout, List<List<string>>)>();
			foreach (var sheetTable in sheetTables)
			{
				try
				{
					var sheetFilter = new MappedValueFilter();
					sheetFilter.map = DetectColumns(sheetTable.Rows, StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46());
					var tableRows = sheetTable.Rows.Skip(sheetFilter.map.DataRow).Where(sheetFilter.HasMappedValue).ToList();
					// A sheet table matches only when its data rows, after skipping to DataRow and
					// keeping rows that have a mapped value, give exactly the CSV label sequence
					// in the same order.
					if (tableRows.Select(sheetFilter.GetMappedValue).SequenceEqual(labelledRows.Select(labelled => labelled.Item3)))
						matchingTables.Add((sheetFilter.map, tableRows));
				}
				catch { }
			}
			// Zero matches or several matches leave the CSV untouched, and because the match was a
			// SequenceEqual, index i below is valid in both row lists.
			if (matchingTables.Count != 1) return;
			var matchingTable = matchingTables[0];

			for (int i = 0; i < labelledRows.Count; i++)
			{
				var coloredRow = new ColorPalette();
				coloredRow.AddRange(labelledRows[i].Item1);
				// Colours are copied from the CSV row when it already holds a palette; otherwise
				// every cell gets the table's default colour string.
				coloredRow.Colors.AddRange(labelledRows[i].Item1 is ColorPalette csvPalette ? csvPalette.Colors : Enumerable.Repeat(StringTable.GetString46(), coloredRow.Count));
				// A sheet colour replaces the CSV speaker cell colour only when both speaker
				// columns exist, both indexes are in range and the sheet colour is non-empty.
				if (matchingTable.Item2[i] is ColorPalette sheetPalette)
					foreach (var speakerColumns in new[] { (csvDetector.layout.SpeakerColumn, matchingTable.Item1.SpeakerColumn) })
						if (speakerColumns.Item1 >= 0 && speakerColumns.Item1 < coloredRow.Count && speakerColumns.Item2 >= 0 && speakerColumns.Item2 < sheetPalette.Colors.Count && sheetPalette.Colors[speakerColumns.Item2].Length > 0) coloredRow.Colors[speakerColumns.Item1] = sheetPalette.Colors[speakerColumns.Item2];
				csvRows[labelledRows[i].Item2] = coloredRow;
			}
		}

		/// <summary>
		/// Creates a fresh client for each call, with a 15-second timeout and gzip/deflate
		/// decompression, blocks until the download completes, and decodes the body as UTF-8
		/// whatever charset the server reports.
		/// </summary>
		private static string DownloadText(string url)
		{
			using (var handler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate })
			using (var httpClient = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(15) })
			{
				httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(StringTable.GetString600());
				httpClient.DefaultRequestHeaders.Accept.ParseAdd(StringTable.GetString601());
				return Encoding.UTF8.GetString(httpClient.GetByteArrayAsync(url).GetAwaiter().GetResult());
			}
		}
		/// <summary>
		/// Reads a table file with up to four attempts: IO, invalid-data and XML errors on attempts
		/// 0 to 2 wait 150 ms and retry, while any other exception, or a failure on attempt 3, is
		/// thrown to the caller.
		/// </summary>
		private static List<NamedTable> ReadWithRetry(string path)
		{
			int attempt = 0;
			for (; ; )
			{
				try
				{
					return ParseByExtension(path);
				}
				catch (Exception error) when (attempt < 3 && (error is IOException || error is InvalidDataException || error is XmlException))
				{
					Thread.Sleep(150);
				}
				attempt++;
			}
		}

		/// <summary>
		/// Dispatches on the lowercased extension: two extensions load every sheet, one loads Word
		/// tables, one parses comma-separated text and two parse tab-separated text; any other
		/// extension throws.
		/// </summary>
		private static List<NamedTable> ParseByExtension(string path)
		{
			string extension = Path.GetExtension(path).ToLowerInvariant();
			if (extension == StringTable.GetString93() || extension == StringTable.GetString94())
				return LoadAllSheetTables(path);
			if (extension == StringTable.GetString95())
				return LoadWordTables(path);
			if (extension == StringTable.GetString96())
				return new List<NamedTable>{ new NamedTable(Path.GetFileName(path), ParseCsvRows(ReadSourceText(path), ',')) };
			if (extension == StringTable.GetString97() || extension == StringTable.GetString98())
				return new List<NamedTable>{ new NamedTable(Path.GetFileName(path), ParseCsvRows(ReadSourceText(path), '\t')) };
			throw new InvalidOperationException(StringTable.GetString602());
		}

		/// <summary>
		/// A non-blank name returns the first table that IsNamedTable accepts; otherwise, or when
		/// no table matches, the table with the most rows among those that have rows is returned.
		/// </summary>
		private static NamedTable PickTable(List<NamedTable> tables, string name)
		{
			var nameFilter = new TableNameFilter();
			nameFilter.tableName = name;
			if (tables == null || tables.Count == 0) throw new InvalidOperationException(StringTable.GetString603());
			if (!string.IsNullOrWhiteSpace(nameFilter.tableName))
				{ var namedTable = tables.FirstOrDefault(nameFilter.IsNamedTable); if (namedTable != null) return namedTable; }
			// First throws when no table has rows, and ProcessSubtitleSource reports that
			// exception as an error response.
			return tables.Where(DelegateCache.CacheHolder.HasRows).OrderByDescending(DelegateCache.CacheHolder.CountRows).First();
		}
		/// <summary>
		/// A null path is replaced by the table's default string, and the lowercased extension is
		/// compared to a fixed list, so the check ignores case.
		/// </summary>
		private static bool IsSupportedExtension(string path)
		{
			string extension = Path.GetExtension(path ?? StringTable.GetString46()).ToLowerInvariant();
			return new[] { StringTable.GetString213(), StringTable.GetString408(), StringTable.GetString403(), StringTable.GetString404(), StringTable.GetString409(), StringTable.GetString413(), StringTable.GetString414(), StringTable.GetString257(), StringTable.GetString604(), StringTable.GetString605(), StringTable.GetString606(), StringTable.GetString607(), StringTable.GetString410() }.Contains(extension);
		}
	}
}
