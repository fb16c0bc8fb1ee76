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
			var z54 = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			var z55 = new List<Tuple<int, string>>();
			try
			{
				foreach (var adapter in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (adapter.OperationalStatus != OperationalStatus.Up) continue;
					if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback || adapter.NetworkInterfaceType == NetworkInterfaceType.Tunnel) continue;
					var z56 = adapter.GetIPProperties();
					var z57 = (adapter.Name + StringTable.GetString48() + adapter.Description).ToLowerInvariant();
					bool z58 = z57.Contains(StringTable.GetString530()) ||
						z57.Contains(StringTable.GetString531()) ||
						z57.Contains(StringTable.GetString532()) ||
						z57.Contains(StringTable.GetString533()) ||
						z57.Contains(StringTable.GetString534()) ||
						z57.Contains(StringTable.GetString535()) ||
						z57.Contains(StringTable.GetString536()) ||
						z57.Contains(StringTable.GetString537()) ||
						z57.Contains(StringTable.GetString538());
					bool z59 = z56.GatewayAddresses.Any(DelegateCache.CacheHolder.IsRoutableGateway);
					int z60 = 0;
					if (z59) z60 += 1000;
					if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet) z60 += 300;
					if (z58) z60 -= 1000;
					if (adapter.Speed > 0) z60 += (int)Math.Min(100, adapter.Speed / 10000000);
					foreach (var z61 in z56.UnicastAddresses)
					{
						var z62 = z61.Address;
						if (z62.AddressFamily != AddressFamily.InterNetwork || IPAddress.IsLoopback(z62)) continue;
						var z63 = z62.ToString();
						if (z63.StartsWith(StringTable.GetString539(), StringComparison.Ordinal)) continue;
						if (!z54.Add(z63)) continue;
						z55.Add(Tuple.Create(z60, z63));
					}
				}
			}
			catch
			{
			}
			return z55
				.OrderByDescending(z27 => z27.Item1)
				.Select(z27 => z27.Item2)
				.ToList();
		}

		private static void WriteRequestLog(string y, string z)
		{
			try
			{
				y = NormalizeSource(y, StringTable.GetString461());
				string z1 = Path.Combine(GetDataFolder(), StringTable.GetString540(), StringTable.GetString541(), y);
				Directory.CreateDirectory(z1);
				string z3 = DateTime.UtcNow.ToString(StringTable.GetString542(), CultureInfo.InvariantCulture) + StringTable.GetString182() + Guid.NewGuid().ToString(StringTable.GetString105()) + StringTable.GetString258();
				string z2 = StringTable.GetString525() + QuoteString(y) + StringTable.GetString543() + QuoteString(z) + StringTable.GetString512();
				File.WriteAllText(Path.Combine(z1, z3), z2, UTF8);
			}
			catch
			{
			}
		}

		private static string GetDataFolder()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringTable.GetString270(), StringTable.GetString271());
		}

		private static string FindConfigFile()
		{
			string[] z = new[] {
				StringTable.GetString544(),
				StringTable.GetString545(),
				StringTable.GetString546(),
				StringTable.GetString547(),
				StringTable.GetString548(),
				StringTable.GetString549(),
				StringTable.GetString550()
			};
			foreach (string z3 in new[] { AppDomain.CurrentDomain.BaseDirectory, GetDataFolder() })
			{
				foreach (string z1 in z)
				{
					try
					{
						string z2 = Path.Combine(z3, z1);
						if (File.Exists(z2)) return z2;
					}
					catch
					{
					}
				}
			}
			return StringTable.GetString46();
		}

		private static string ExtractMatch(string y, string z)
		{
			if (string.IsNullOrEmpty(y)) return StringTable.GetString46();
			var z1 = (new Regex(StringTable.GetString527() + Regex.Escape(z) + StringTable.GetString551(), RegexOptions.IgnoreCase)).Match(y);
			if (!z1.Success) return StringTable.GetString46();
			return DecodeUnicodeEscapes(z1.Groups[1].Value);
		}
		private static string GetQueryParameter(string y, string z)
		{
			foreach (var z1 in (y ?? StringTable.GetString46()).TrimStart('?').Split('&'))
			{
				var z2 = z1.Split(new[] { '=' }, 2);
				if (z2.Length == 2 && string.Equals(Uri.UnescapeDataString(z2[0]), z, StringComparison.OrdinalIgnoreCase))
					return Uri.UnescapeDataString(z2[1]);
			}
			return StringTable.GetString46();
		}

		private static string DecodeUnicodeEscapes(string y)
		{
			return Regex.Replace(y ?? StringTable.GetString46(), StringTable.GetString552(), DelegateCache.CacheHolder.DecodeEscape);
		}

		private static string QuoteString(string y)
		{
			StringBuilder z = new StringBuilder(StringTable.GetString527());
			string z1 = y ?? StringTable.GetString46();
			for (int z2 = 0; z2 < z1.Length; z2++)
			{
				char z3 = z1[z2];
				switch (z3)
				{
					case '"': z.Append(StringTable.GetString554()); continue;
					case '\n': z.Append(StringTable.GetString555()); continue;
					case '\r': z.Append(StringTable.GetString556()); continue;
					case '\t': z.Append(StringTable.GetString557()); continue;
					case '\\': z.Append(StringTable.GetString553()); continue;
				}
				if (z3 < ' ')
					z.Append(StringTable.GetString558()).Append(((int)z3).ToString(StringTable.GetString559()));
				else z.Append(z3);
			}
			return z.Append('"').ToString();
		}

		private static void OpenTarget(string y)
		{
			try
			{
				Process.Start(new ProcessStartInfo { FileName = y, UseShellExecute = true });
			}
			catch
			{
			}
		}

		private static HttpResponse LoadFile(string y)
		{
			try
			{
				if (string.IsNullOrWhiteSpace(y) || !File.Exists(y))
					return HttpResponse.FromText(StringTable.GetString560());
				return HttpResponse.FromText(SerializeFile(y));

			}
			catch (Exception z)
			{
				return HttpResponse.FromText(StringTable.GetString561() + QuoteString(z.Message) + StringTable.GetString512());
			}
		}

		private static HttpResponse LoadGoogleDocument(string y)
		{
			try { return HttpResponse.FromText(BuildSheetsJson(ReadGoogleDocument(y))); }
			catch (Exception z) { return HttpResponse.FromText(StringTable.GetString561() + QuoteString(z.Message) + StringTable.GetString512()); }
		}

		private static HttpResponse LoadSheetDocument(string y)
		{
			try { return HttpResponse.FromText(BuildSheetsJson(ReadSpreadsheetWithFallback(y))); }
			catch (Exception z) { return HttpResponse.FromText(StringTable.GetString561() + QuoteString(z.Message) + StringTable.GetString512()); }
		}

		private static HttpResponse LoadYandexDocument(string y)
		{
			try { return HttpResponse.FromText(BuildSheetsJson(YandexPublicDocument.Read<List<NamedTable>>(y, ReadWithRetry, null))); }
			catch (Exception z) { return HttpResponse.FromText(StringTable.GetString561() + QuoteString(z.Message) + StringTable.GetString512()); }
		}

		private static HttpResponse LoadMailRuDocument(string y)
		{
			try { return HttpResponse.FromText(BuildSheetsJson(MailRuPublicDocument.Read<List<NamedTable>>(y, ReadWithRetry, null))); }
			catch (Exception z) { return HttpResponse.FromText(StringTable.GetString561() + QuoteString(z.Message) + StringTable.GetString512()); }
		}

		private static HttpResponse GetStatusReport()
		{
			try
			{
				string y = ReadFileText(GetLogFilePath());
				if (string.IsNullOrWhiteSpace(y)) y = StringTable.GetString493();
				int z = 0;
				string z2 = GetStateFilePath();
				if (File.Exists(z2))
					z = File.ReadLines(z2, UTF8).Count(DelegateCache.CacheHolder.HasNonCommentText);
				return HttpResponse.FromText(StringTable.GetString562() + z.ToString(CultureInfo.InvariantCulture) + StringTable.GetString563() + y + StringTable.GetString512());
			}
			catch (Exception y)
			{
				return HttpResponse.FromText(StringTable.GetString561() + QuoteString(y.Message) + StringTable.GetString512());
			}
		}

		private static string GetLicensePath()
		{
			string y = OperatingSystem.IsWindows() ? StringTable.GetString565() : StringTable.GetString564();
			string z = Path.Combine(AppContext.BaseDirectory, y);
			if (!File.Exists(z)) return Path.Combine(GetDataFolder(), y);
			return z;
		}

		private bool IsLicenseValid()
		{
			return LicenseChecker.ClassifyLicense(_licenseStatus.FetchAndCache(GetLicensePath(), false)) != StringTable.GetString200();
		}

		private static HttpResponse CreateLicenseError()
		{
			return HttpResponse.FromText(StringTable.GetString566());
		}
		private HttpResponse ProcessSubtitleSource(string y)
		{
			try
			{
				var z = new FrameRateSelector();
				string z11 = (ExtractMatch(y, StringTable.GetString358()) ?? StringTable.GetString46()).Trim().ToLowerInvariant();
				if (z11.Length == 0) z11 = (ExtractMatch(y, StringTable.GetString567()) ?? StringTable.GetString46()).Trim().ToLowerInvariant();
				if (z11.Length == 0) z11 = StringTable.GetString210();
				string z17 = StringTable.GetString568();

				if (z11 == StringTable.GetString210() || z11 == StringTable.GetString211())
				{
					DeleteFileSafely(GetStateFilePath());
					WriteRunSummary(z11, StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString569(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString570());
					return HttpResponse.FromText(StringTable.GetString571());
				}

				string z7 = ExtractMatch(y, StringTable.GetString124());
				if (string.IsNullOrWhiteSpace(z7)) z7 = ExtractMatch(y, StringTable.GetString372());
				string z12 = ExtractMatch(y, StringTable.GetString373()), z13 = ExtractMatch(y, StringTable.GetString374());
				string z3 = ExtractMatch(y, StringTable.GetString375()), z4 = ExtractMatch(y, StringTable.GetString376());
				string z6 = ExtractMatch(y, StringTable.GetString377()), z8 = ExtractMatch(y, StringTable.GetString572());
				string z14 = ExtractMatch(y, StringTable.GetString573()), z15 = StringTable.GetString570();
				string z2 = ExtractMatch(y, StringTable.GetString574()), z16 = ExtractMatch(y, StringTable.GetString575()), z1 = ExtractMatch(y, StringTable.GetString576());
				if (z16 == StringTable.GetString577()) { if (!double.TryParse(z1, NumberStyles.Float, CultureInfo.InvariantCulture, out z.rate) || !(new[] { 24d, 25d, 30d, 23.976023976023978, 29.97002997002997 }).Any(z.IsNearRate)) throw new InvalidOperationException(StringTable.GetString578()); }
				if (string.IsNullOrWhiteSpace(z7)) return HttpResponse.FromText(StringTable.GetString579());

				bool z18 = LicenseChecker.ShouldSkipFile(z11, z7);
				if (z18 && !this.IsLicenseValid()) return CreateLicenseError();

				List<SubtitleCue> z27;

				if (z11 == StringTable.GetString212() || IsSupportedExtension(z7))
				{
					z27 = ParseFile(z7);
					z17 = Path.GetFileName(z7);
					z11 = StringTable.GetString212();
				}
				else
				{
					List<NamedTable> z26;
					if (z11 == StringTable.GetString580() || MailRuPublicDocument.IsPublicUrl(z7))
					{
						z26 = MailRuPublicDocument.Read<List<NamedTable>>(z7, ReadWithRetry, null);
						z17 = StringTable.GetString581();
						z11 = StringTable.GetString580();
					}
					else if (z11 == StringTable.GetString582() || YandexPublicDocument.IsPublicUrl(z7))
					{
						z26 = YandexPublicDocument.Read<List<NamedTable>>(z7, ReadWithRetry, null);
						z17 = StringTable.GetString583();
						z11 = StringTable.GetString582();
					}
					else if (z11 == StringTable.GetString584() || z7.IndexOf(StringTable.GetString585(), StringComparison.OrdinalIgnoreCase) >= 0)
					{
						z26 = ReadSpreadsheetWithFallback(z7);
						z17 = StringTable.GetString455();
						z11 = StringTable.GetString584();
					}
					else if (z11 == StringTable.GetString586() || z7.IndexOf(StringTable.GetString587(), StringComparison.OrdinalIgnoreCase) >= 0)
					{
						z26 = ReadGoogleDocument(z7);
						z17 = StringTable.GetString588();
						z11 = StringTable.GetString586();
					}
					else
					{
						if (!File.Exists(z7)) return HttpResponse.FromText(StringTable.GetString560());
						z26 = ReadWithRetry(z7);
						z17 = Path.GetFileName(z7);
						z11 = StringTable.GetString136();
					}

					NamedTable z28 = FindColumnIndex(z26, z12);
					ColumnLayout z29 = DetectColumns(z28.Rows, z13, z3, z4, z6);
					z29.ActorColumn = FindSpeakerColumn(z28.Rows, z29, z8);
					z27 = ReadCuesWithFormat(z28.Rows, z29, z16, z1);
					z15 = SerializeCuesToJson(z28.Rows, z29, z27, z14);
					var z35 = TableParser.LookupTable(z26.Select(z37 => (z37.Name, z37.Rows)), z2, z27.Select(z38 => z38.Speaker));
					foreach (var z32 in z27)
						if (string.IsNullOrWhiteSpace(z32.Actor) && z35.TryGetValue(TableParser.NormalizeText(z32.Speaker), out var z34)) z32.Actor = z34;
					if (!string.IsNullOrWhiteSpace(z28.Name) && !string.Equals(z17, z28.Name, StringComparison.OrdinalIgnoreCase)) z17 += StringTable.GetString589() + z28.Name;
				}

				if (z27.Count == 0) return HttpResponse.FromText(StringTable.GetString590());

				if (z18 && !this.IsLicenseValid()) return CreateLicenseError();

				SaveCues(z27, z17, z18);
				WriteRunSummary(z11, z7, z12, z13, z3, z4, z6, z16, z1, z8, z2, z14, z15);
				return HttpResponse.FromText(StringTable.GetString591() + QuoteString(z11) + StringTable.GetString592() + QuoteString(z17) + StringTable.GetString593() + z15 + StringTable.GetString594() + z27.Count.ToString(CultureInfo.InvariantCulture) + StringTable.GetString512());
			}
			catch (Exception z)
			{
				return HttpResponse.FromText(StringTable.GetString561() + QuoteString(z.Message) + StringTable.GetString512());
			}
		}
		private static List<NamedTable> ReadGoogleDocument(string y)
		{
			return GooglePublicDocument.Read<List<NamedTable>>(y, ReadWithRetry, null);
		}
		private static List<NamedTable> ReadSpreadsheetWithFallback(string y)
		{
			var z10 = EnumerateCandidateUrls(y).ToList();
			List<NamedTable> z6 = null;
			if (z10.Count == 0) throw new InvalidOperationException(StringTable.GetString595());
			Exception z18 = null;
			foreach (var z11 in z10)
			{
				try
				{
					string z3 = DownloadText(z11);
					if (z3.IndexOf(StringTable.GetString596(), StringComparison.OrdinalIgnoreCase) >= 0)
						throw new InvalidOperationException(StringTable.GetString597());
					var z4 = ParseCsvRows(z3, ',');
					if (z4.Count > 0)
					{
						if (Regex.IsMatch(y ?? StringTable.GetString46(), StringTable.GetString598()))
						{
							try { z6 = GooglePublicDocument.Read<List<NamedTable>>(y, ReadWithRetry, null); ApplyColorMapping(z4, z6); } catch { }
						}
						try { ApplyColorMapping(z4, FetchPublicSheet(y)); } catch { }
						return new[]{ new NamedTable(StringTable.GetString455(), z4) }.Concat(z6 ?? new List<NamedTable>()).ToList();
					}
				}
				catch (Exception z17) { z18 = z17; }
			}
			throw new InvalidOperationException(z18 == null ? StringTable.GetString599() : z18.Message);
		}

		private static void ApplyColorMapping(List<List<string>> y, List<NamedTable> z)
		{
			var aa = new LayoutDetector();
			aa.layout = DetectColumns(y, StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46());
			var z1 = y.Select(aa.PairRowWithLabel).Where(aa.HasLabelRow).ToList();
			if (z1.Count == 0) return;

			var z15 = new List<(ColumnLayout, List<List<string>>)>();
			foreach (var z24 in z)
			{
				try
				{
					var aac = new MappedValueFilter();
					aac.map = DetectColumns(z24.Rows, StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46(), StringTable.GetString46());
					var z16 = z24.Rows.Skip(aac.map.DataRow).Where(aac.HasMappedValue).ToList();
					if (z16.Select(aac.GetMappedValue).SequenceEqual(z1.Select(z26 => z26.Item3)))
						z15.Add((aac.map, z16));
				}
				catch { }
			}
			if (z15.Count != 1) return;
			var z17 = z15[0];

			for (int z18 = 0; z18 < z1.Count; z18++)
			{
				var z22 = new ColorPalette();
				z22.AddRange(z1[z18].Item1);
				z22.Colors.AddRange(z1[z18].Item1 is ColorPalette z23 ? z23.Colors : Enumerable.Repeat(StringTable.GetString46(), z22.Count));
				if (z17.Item2[z18] is ColorPalette z19)
					foreach (var z21 in new[] { (aa.layout.SpeakerColumn, z17.Item1.SpeakerColumn) })
						if (z21.Item1 >= 0 && z21.Item1 < z22.Count && z21.Item2 >= 0 && z21.Item2 < z19.Colors.Count && z19.Colors[z21.Item2].Length > 0) z22.Colors[z21.Item1] = z19.Colors[z21.Item2];
				y[z1[z18].Item2] = z22;
			}
		}

		private static string DownloadText(string y)
		{
			using (var z = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate })
			using (var z4 = new HttpClient(z) { Timeout = TimeSpan.FromSeconds(15) })
			{
				z4.DefaultRequestHeaders.UserAgent.ParseAdd(StringTable.GetString600());
				z4.DefaultRequestHeaders.Accept.ParseAdd(StringTable.GetString601());
				return Encoding.UTF8.GetString(z4.GetByteArrayAsync(y).GetAwaiter().GetResult());
			}
		}
		private static List<NamedTable> ReadWithRetry(string y)
		{
			int z = 0;
			for (; ; )
			{
				try
				{
					return ParseByExtension(y);
				}
				catch (Exception z1) when (z < 3 && (z1 is IOException || z1 is InvalidDataException || z1 is XmlException))
				{
					Thread.Sleep(150);
				}
				z++;
			}
		}

		private static List<NamedTable> ParseByExtension(string y)
		{
			string z = Path.GetExtension(y).ToLowerInvariant();
			if (z == StringTable.GetString93() || z == StringTable.GetString94())
				return LoadAllSheetTables(y);
			if (z == StringTable.GetString95())
				return LoadSingleSheetTables(y);
			if (z == StringTable.GetString96())
				return new List<NamedTable>{ new NamedTable(Path.GetFileName(y), ParseCsvRows(ReadSourceText(y), ',')) };
			if (z == StringTable.GetString97() || z == StringTable.GetString98())
				return new List<NamedTable>{ new NamedTable(Path.GetFileName(y), ParseCsvRows(ReadSourceText(y), '\t')) };
			throw new InvalidOperationException(StringTable.GetString602());
		}

		private static NamedTable FindColumnIndex(List<NamedTable> y, string z)
		{
			var aac = new TableNameFilter();
			aac.tableName = z;
			if (y == null || y.Count == 0) throw new InvalidOperationException(StringTable.GetString603());
			if (!string.IsNullOrWhiteSpace(aac.tableName))
				{ var z1 = y.FirstOrDefault(aac.IsNamedTable); if (z1 != null) return z1; }
			return y.Where(DelegateCache.CacheHolder.HasRows).OrderByDescending(DelegateCache.CacheHolder.CountFirstRows).First();
		}
		private static bool IsSupportedExtension(string y)
		{
			string z = Path.GetExtension(y ?? StringTable.GetString46()).ToLowerInvariant();
			return new[] { StringTable.GetString213(), StringTable.GetString408(), StringTable.GetString403(), StringTable.GetString404(), StringTable.GetString409(), StringTable.GetString413(), StringTable.GetString414(), StringTable.GetString257(), StringTable.GetString604(), StringTable.GetString605(), StringTable.GetString606(), StringTable.GetString607(), StringTable.GetString410() }.Contains(z);
		}
	}
}
