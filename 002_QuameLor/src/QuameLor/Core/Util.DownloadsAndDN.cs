/*
 * Helpers for checking and fetching application updates, downloading over HTTP, converting
 * colours, PDF rectangles and control positions, and splitting and parsing distinguished-name
 * strings. The update methods read a text manifest from VersionDownloadURL, and GetNewVersionInfo
 * also sends a HEAD request to learn the installer size. Every HTTP request is built by
 * CreateHttpWebRequest, which adds the user agent, a traceparent header and the proxy settings.
 * The DN helpers form a chain: SplitDNString cuts a DN into name=value parts,
 * BuildAttributeDictionary turns those parts into a dictionary, and the ParseX and
 * GetDNStringAttribute methods choose the delimiter and how repeated names are joined.
 */
using QuameLor.Core.ASN1;
using QuameLor.Core.Logging;
using QuameLor.Core.Subclasses;
using Newtonsoft.Json;
using pdftron.PDF;
using SBRDN;
using Dalvavia.Generators;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Drawing;
using System.IO;
using System.Management;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace QuameLor.Core
{
	public partial class Util
	{
		/// <summary>
		/// metoda vrati nejaktualnější verzi eSigneru a URL, kde je dostupná nejaktualnější verze eSigneru
		/// </summary>
		/// <param name="rethrowException">true => uživatel potřebuje dostat výjimku</param>
		/// <param name="timeout">timout pro WebClient</param>
		/// <returns></returns>		
		public static NewVersionInfo GetNewVersionInfo(bool rethrowException, int timeout = 100)
		{
			// Stays null when an exception is swallowed, so the caller sees null both for "no
			// newer version" and for a failure when rethrowException is false.
			NewVersionInfo result = null;

			var url = VersionDownloadURL();

			Logger.Log("GetNewVersionInfo({0}, {1}) IN", Logger.Verbosity.DEFAULT, rethrowException, timeout);
			Logger.Indent(1);
			Logger.Log("url: '{0}'", Logger.Verbosity.DEFAULT, url);
			try
			{
				// The same Traceparent object is later given a new parent id and sent with the
				// HEAD request, so the manifest read and the size probe are both traced from one
				// object.
				var downloadTraceparent = Traceparent.GenerateNew();

				using (var stream = new WebClientEx(url) { Headers = { { Constants.HeaderTraceparent, $"{downloadTraceparent}" } } }.OpenRead(timeout))
				{
					Logger.Log("stream opened", Logger.Verbosity.DEFAULT);
					var reader = new StreamReader(stream, System.Text.Encoding.UTF8);
					Logger.Log("stream reader created", Logger.Verbosity.DEFAULT);
					String line;
					String headline = reader.ReadLine();
					Logger.Log("headline='{0}'", Logger.Verbosity.DEFAULT, headline);
					// The first manifest line is the version. Unless it compares higher than the
					// running AppVersion, the method returns null before the release notes are
					// parsed.
					if (CompareVersions(headline, Common.AppVersion) !=
						 CompareVersionsResult.FirstHigher)
					{
						Logger.Log("newer version doesn't exist", Logger.Verbosity.DEFAULT);
						reader.Close();
						// verze je stejna, nebo starší: ukončíme 
						return null;
					}
					result = new NewVersionInfo()
					{
						Version = headline
					};
					// Lines after the version form sections. A line starting with '#' names a new
					// section and stores the section before it. Any other line is added to the
					// current section, followed by "<br>".
					String itemName = "";
					StringBuilder content = new StringBuilder();
					Logger.Log("parsing ...", Logger.Verbosity.DEFAULT);
					while (!reader.EndOfStream)
					{
						line = reader.ReadLine();
						// Example: "#Fixes", "a", "b", "#New", "c" stores Fixes = "a<br>b<br>".
						// The last section, New = "c<br>", is stored only after the loop.
						if (line.StartsWith("#")) // začátek názvu položky
						{
							if (!String.IsNullOrEmpty(itemName))
							{
								result.Changes.Add(itemName, content.ToString());
								content.Remove(0, content.Length);
							}
							itemName = line.Substring(1);
						}
						else if (line.StartsWith("!current")) // pokud jsou verze shodné, na dalším řádku je adresa, odkud verzi stáhnout
						{
							// Skips blank lines after "!current". The loop also stops at end of
							// stream, so line may still be blank or null here.
							do// hledám další řádek, který neni prázdný
							{
								line = reader.ReadLine();
							}
							while (String.IsNullOrWhiteSpace(line) && !reader.EndOfStream);
							if (line == null)
								break;
							// Only a line of the form "URL=address" sets DownloadUrl. The address
							// is trimmed, and an empty value leaves DownloadUrl unset so the
							// fallback below is used.
							if (line.StartsWith("URL=")) // pokud je další index 'url', tak od něho chci získat adresu
							{
								var downloadUrl = line.Substring(4).Trim();
								if (String.IsNullOrEmpty(downloadUrl))
									break;
								result.DownloadUrl = downloadUrl;
								break;
							}
							Logger.Log("download URL not found", Logger.Verbosity.DEFAULT);
							break;
						}
						else
						{
							content.Append(line).Append("<br>");
						}
					}
					Logger.Log("parsing done.", Logger.Verbosity.DEFAULT);
					reader.Close();
					stream.Close();
					// Stores the section that was open when parsing stopped. If the manifest had
					// no '#' line, its key is the empty string.
					result.Changes.Add(itemName, content.ToString());
					// Failures in this size probe are only logged, so a version result is still
					// returned without InstallerSize.
					try
					{
						if (String.IsNullOrEmpty(result.DownloadUrl))
						{
							Logger.Log("result.DownloadUrl is empty - using backup URI", Logger.Verbosity.DEFAULT);
							// The fallback address is chosen by calling application: one resource
							// is used for eToken and another for every other caller.
							result.DownloadUrl = GetCallingApp() == eCallingApp.eToken ? Properties.Resources.NewVersion_DownloadURI_eToken : Properties.Resources.NewVersion_DownloadURI_Signer;
						}
						downloadTraceparent.GenerateNewParentId();
						HttpWebRequest request = CreateHttpWebRequest(result.DownloadUrl, WebRequestMethods.Http.Head, downloadTraceparent);
						request.AllowAutoRedirect = true;
						request.Timeout = 5000;
						var response = request.GetResponse();
						if (response?.Headers != null)
						{
							// The HEAD response's Content-Length is parsed into InstallerSize. If
							// parsing fails, TryParse sets it to 0.
							var sizeParsed = Int64.TryParse(response.Headers.Get("Content-Length"), out result.InstallerSize);
						}
						response.Close();
					}
					catch (Exception ex)
					{
						Logger.Log(string.Format("[Util::GetNewVersionInfos()]Exception {0}", ex.Message), Logger.Verbosity.DEFAULT);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Log(String.Format("Exception {0}", ex.ToString()), Logger.Verbosity.DEFAULT);
				if (rethrowException)
					throw;
			}
			finally
			{
				Logger.Unindent(1);

				Logger.Log("GetNewVersionInfo OUT", Logger.Verbosity.DEFAULT);
			}
			return result;
		}

		/// <summary>
		/// Vrátí verzi na netu
		/// při vyhodnocování kontroluji, zda to není chybová zpráva
		/// </summary>
		/// <param name="rethrowException">true => uživatel potřebuje dostat výjimku</param>
		/// <param name="timeout">timout pro WebClient</param>
		/// <returns></returns>		
		public static String GetOnlineVersion(bool rethrowException, int timeout = 100)
		{
			Logger.Log("GetOnlineVersion({0}, {1}) IN", Logger.Verbosity.DEFAULT, rethrowException, timeout);
			Logger.Indent(1);

			var url = VersionDownloadURL();

			Logger.Log("url: '{0}'", Logger.Verbosity.DEFAULT, url);
			try
			{
				using (var stream = new WebClientEx(url) { Headers = { { Constants.HeaderTraceparent, $"{Traceparent.GenerateNew()}" } } }.OpenRead(timeout))
				{
					Logger.Log("stream opened", Logger.Verbosity.DEFAULT);
					var reader = new StreamReader(stream, System.Text.Encoding.UTF8);
					Logger.Log("stream reader created", Logger.Verbosity.DEFAULT);
					String headline = reader.ReadLine();

					// Accepts only a four-digit number that does not start with 0, for example
					// "2405". A value such as "0999" or "1.2.3" falls through and the method
					// returns null. A null headline makes Regex.Match throw, which the catch block
					// handles.
					bool match = Regex.Match(headline, @"^[1-9]{1}[0-9]{3}$").Success;
					if (match)
					{
						Logger.Log("headline='{0}'", Logger.Verbosity.DEFAULT, headline);
						return headline;
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Log(String.Format("Exception {0}", ex.ToString()), Logger.Verbosity.DEFAULT);
				if (rethrowException)
					throw;
			}
			finally
			{
				Logger.Unindent(1);
				Logger.Log("GetOnlineVersion OUT", Logger.Verbosity.DEFAULT);
			}
			return null; // něco je špatně
		}

		/// <summary>
		/// Metoda vrátí platnou hodnotu proměnné prostředí.
		/// Zachycuje případné výjimky
		/// </summary>
		/// <param name="variable"></param>
		/// <param name="target"></param>
		/// <returns></returns>
		public static String GetEnvironmentVariable_Safe(String variable, EnvironmentVariableTarget target, bool rethrow = false)
		{
			try
			{
				// Logs only when the variable exists. Null, both for a missing variable and for a
				// swallowed exception, is passed back unchanged.
				var result = Environment.GetEnvironmentVariable(variable, target);
				if (result != null)
					Logger.Log("App::GetEnvironmentVariable_Safe({0}, {1}) = {2}", Logger.Verbosity.DEFAULT, target, variable, result);
				return result;
			}
			catch (Exception ex)
			{
				if (rethrow)
					throw;
				Logger.Log($"[Util::GetEnvironmentVariable_Safe] Exception {ex.Message}", Logger.Verbosity.DEFAULT);
			}
			return null;
		}

		/// <summary>
		/// konverze z PDFNet.Rect to Rectangle, která je používána v PDFGadgetu
		/// </summary>
		/// <param name="pdfRect"></param>
		/// <param name="rectPage">stránka, podle které jsou rektángle definovány</param>
		/// <returns></returns>
		public static Rectangle PDFNetRectToSignPDFRect(Rect pdfRect, Page rectPage)
		{
			Rectangle result;
			Logger.Log("PDFNetRectToSignPDFRect({0}, {1})", Logger.Verbosity.DEFAULT, RectToString(pdfRect), rectPage?.GetIndex());
			Logger.Indent(1);
			result = new Rectangle();
			try
			{
				if (pdfRect != null)
				{
					// These hold the lower-left corner of the page crop box. Adding them turns a
					// rectangle measured from the crop box into page coordinates.
					double x1PageOffset = 0;
					double x2PageOffset = 0;
					var cropAreaRect = rectPage?.GetCropBox();
					if (cropAreaRect != null)
					{
						x1PageOffset = Math.Min(cropAreaRect.x1, cropAreaRect.x2);
						x2PageOffset = Math.Min(cropAreaRect.y1, cropAreaRect.y2);
					}
					// Min and Abs make the result the same whichever corners are given first.
					// Example: rect (100,200)-(50,80) with crop box (10,20)-(600,800) gives X=60,
					// Y=100, Width=50, Height=120. The int casts truncate fractions.
					result.X = (int)(Math.Min(pdfRect.x1, pdfRect.x2) + x1PageOffset);
					result.Y = (int)(Math.Min(pdfRect.y1, pdfRect.y2) + x2PageOffset);
					result.Width = (int)Math.Abs(pdfRect.x2 - pdfRect.x1);
					result.Height = (int)Math.Abs(pdfRect.y2 - pdfRect.y1);
				}
			}
			catch (Exception ex)
			{
				Logger.Log($"[Util::PDFNetRectToSignPDFRect] Exception {ex}", Logger.Verbosity.DEFAULT);
			}
			finally
			{
				Logger.Unindent(1);
				Logger.Log("PDFNetRectToSignPDFRect() = {0}", Logger.Verbosity.DEFAULT, result);
			}
			return result;
		}

		/// <summary>
		/// pozice komponenty v rámci ovládacího prvku
		/// </summary>
		/// <param name="control"></param>
		/// <param name="superior"></param>
		/// <returns></returns>
		public static System.Drawing.Point GetControlPositionInSuperiorControl(Control control, Control superior)
		{
			// Adds the Left and Top offsets of each control up the parent chain until the direct
			// child of superior is reached. If superior is null, has no children, or is not an
			// ancestor, the method throws.
			int x = 0;
			int y = 0;
			if ((superior != null) && (superior.HasChildren))
			{
				while (control != null)
				{
					x += control.Left;
					y += control.Top;
					if (control.Parent == superior)
						return new System.Drawing.Point(x, y);
					control = control.Parent;
				}
			}
			throw new Exception("Not a parent of a control.");
		}

		/// <summary>
		/// Create HTTP request with combined informations, such as User-Agent
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public static HttpWebRequest CreateHttpWebRequest(string url, string method = WebRequestMethods.Http.Get, Traceparent traceparent = null)
		{
			var request = (HttpWebRequest)System.Net.WebRequest.Create(url);
			// A null or blank method leaves the request's default method in place.
			if (!String.IsNullOrWhiteSpace(method))
			{
				request.Method = method;
			}
			request.UserAgent = Common.AppUserAgent;
			// A new Traceparent is created when the caller passes none, so every request carries
			// the header.
			request.Headers.Add(Constants.HeaderTraceparent, $"{traceparent ?? Traceparent.GenerateNew()}");
			ApplyProxy(request);
			return request;
		}

		public static string DownloadToTempFile(string url)
		{
			var request = CreateHttpWebRequest(url);
			Logger.Log($"[Util::DownloadToTempFile] downloading url='{url}'", Logger.Verbosity.DEFAULT);
			using (var response = (HttpWebResponse)request.GetResponse())
			{
				// Four random bytes, turned into hex by BytesToHex, form the name that is passed
				// to GetTempFile. The caller owns the returned file.
				var buffer = new byte[4];
				new Random().NextBytes(buffer);
				var tempFile = GetTempFile(BytesToHex(buffer, false, true));
				using (var fs = new FileStream(tempFile, FileMode.Create, FileAccess.Write))
				{
					using (var responseStream = response.GetResponseStream())
					{
						responseStream?.CopyTo(fs);
					}
				}
				Logger.Log($"[Util::DownloadToTempFile] Downloaded '{tempFile}', length {new FileInfo(tempFile).Length} bytes", Logger.Verbosity.DEFAULT);
				return tempFile;
			}
		}
		public static byte[] DownloadFromUrl(String url, int timeoutMillis)
		{
			byte[] result = null;

			Logger.Log("[Util::DownloadFromUrl] url='{0}', timeout={1}", Logger.Verbosity.DEFAULT, StringValueOrNullStr(url), timeoutMillis);
			var request = CreateHttpWebRequest(url);
			// A timeout of zero or less leaves the request's default timeout in place.
			if (timeoutMillis > 0)
			{
				Logger.Log("[Util::DownloadFromUrl] setting WebRequest::Timeout = {0}", Logger.Verbosity.DEFAULT, timeoutMillis);
				request.Timeout = timeoutMillis;
			}
			Logger.Log($"[Util::DownloadFromUrl] downloading url='{url}'", Logger.Verbosity.DEFAULT);
			using (var response = (HttpWebResponse)request.GetResponse())
			{
				using (var memoryStream = new MemoryStream())
				{
					response.GetResponseStream().CopyTo(memoryStream);
					result = memoryStream.ToArray();
					Logger.Log($"[Util::DownloadFromUrl] {(result == null ? 0 : result.Length)} bytes downloaded from url='{url}'", Logger.Verbosity.DEFAULT);
					// Logs no more than the first 20 bytes as hex, which keeps the log short for
					// large downloads.
					int loggedLength = Math.Min(20, result.Length);
					Logger.Log($"[Util::DownloadFromUrl] data ({loggedLength}) = {BitConverter.ToString(result, 0, loggedLength)}", Logger.Verbosity.DEFAULT);
				}
			}

			return result;
		}

		public static Stream GetUrlStream(String url)
		{
			// The caller owns the returned response stream and must dispose it. The response
			// object is not kept here.
			HttpWebResponse response = (HttpWebResponse)CreateHttpWebRequest(url).GetResponse();
			if (response == null)
				return null;
			return response.GetResponseStream();
		}

		/// <summary>
		/// Returns stream for given Url as async request
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public static async Task<Stream> GetUrlStreamAsync(String url)
		{
			// An empty string is rejected too, with ArgumentNullException, before any request is
			// made.
			if (string.IsNullOrEmpty(url)) throw new ArgumentNullException(nameof(url));

			HttpWebResponse response = (HttpWebResponse)await CreateHttpWebRequest(url).GetResponseAsync();
			return response?.GetResponseStream();
		}

		/// <summary>
		/// Rozseká zadaný řetězec na pole stringů o velikosti bloku, pokud poslední blok obsahuje menší počet znaků, je doplněn jenom zbylými znaky
		/// </summary>
		/// <param name="text"></param>
		/// <param name="blockLen"></param>
		/// <returns></returns>
		public static string[] PadToLines(String text, int blockLen)
		{
			var lines = new List<String>();
			int start = 0;
			// Example: "abcdefg" with blockLen 3 gives "abc", "def", "g". An empty text gives an
			// empty array.
			int end = Math.Min(blockLen, text.Length);
			int len = text.Length;
			while (start < len)
			{
				String block = text.Substring(start, end - start);
				lines.Add(block);
				start += block.Length;
				end = Math.Min(end + blockLen, len);
			}
			return lines.ToArray();
		}

		/// <summary>
		/// zkonvertuje hex do Color
		/// </summary>
		/// <param name="hex"></param>
		/// <returns></returns>
		public static Color ColorFromHex(String hex)
		{
			// Accepts "#RRGGBB" or "#AARRGGBB", in any letter case and with or without '#'. In the
			// six-digit form alpha is set to 255, so "#ff0000" gives opaque red.
			String hexDigits = hex.ToLower();
			// odstraní počáteční "#"
			if (hexDigits.StartsWith("#"))
				hexDigits = hexDigits.Substring(1);
			// kontroluje délku HEXu		
			if (hexDigits.Length != 6 && hexDigits.Length != 8)
				throw new ArgumentException();

			// pokud je ve vstupu hodnota acorGB, doplní alfa
			short a;
			int idx = 0;
			if (hexDigits.Length == 8)
			{
				a = Int16.Parse(hexDigits.Substring(idx, 2), System.Globalization.NumberStyles.HexNumber);
				idx += 2;
			}
			else
			{
				a = 255;
			}

			short r = Int16.Parse(hexDigits.Substring(idx, 2), System.Globalization.NumberStyles.HexNumber);
			short g = Int16.Parse(hexDigits.Substring(idx + 2, 2), System.Globalization.NumberStyles.HexNumber);
			short b = Int16.Parse(hexDigits.Substring(idx + 4, 2), System.Globalization.NumberStyles.HexNumber);

			return Color.FromArgb(a, r, g, b);
		}

		/// <summary>
		/// barva jako stirng
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		public static string ColorToHex(Color color)
		{
			// Always writes eight uppercase digits with alpha first. ColorFromHex reads this form
			// back, so Color.Red becomes "#FFFF0000".
			return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
		}

		/// <summary>
		/// vytvoří string GUID
		/// </summary>
		/// <param name="hyphensAllowed">true => je povolení pomlček</param>
		/// <returns></returns>
		public static String CreateGUIDString(bool hyphensAllowed)
		{
			// Returns 36 characters with hyphens, or 32 characters without them.
			String result = Guid.NewGuid().ToString();
			if (!hyphensAllowed)
			{
				result = result.Replace("-", string.Empty);
			}
			return result;
		}

		/// <summary>
		/// nakopiruje soubor
		/// </summary>
		/// <param name="src"></param>
		/// <param name="dst"></param>
		/// <param name="overwrite">ModeFlags</param>
		public static void CopyFile(String src, String dst, bool overwrite)
		{
			Logger.Log("[Util.CopyFile]: src='{0}', dst='{1}', overwrite={2}", Logger.Verbosity.DEFAULT, StringValueOrNullStr(src), StringValueOrNullStr(dst), overwrite);
			// File.Copy throws if dst already exists and overwrite is false. Nothing is caught
			// here.
			File.Copy(src, dst, overwrite);
		}

		public static bool IsReservedDNCharacter(char c)
		{
			// These are the characters that SplitDNString copies literally when they follow a
			// backslash.
			switch (c)
			{
				case '"':
				case '#':
				case '+':
				case ',':
				case ';':
				case '<':
				case '=':
				case '>':
				case '\\':
					return true;
			}
			return false;
		}

		public static List<String> SplitDNString(String dn, char delimiter = ',')
		{
			var result = new List<String>();

			if (!String.IsNullOrEmpty(dn))
			{
				// Walks the DN one character at a time. A delimiter outside double quotes ends a
				// part, quote characters switch quoting on or off and are dropped, and backslash
				// escapes are decoded into the current part.
				var tripletBuilder = new StringBuilder();
				String triplet = null;
				bool isQuotedData = false;
				for (int i = 0; i < dn.Length; i++)
				{
					try
					{
						switch (dn[i])
						{
							// After a backslash, a reserved character or the delimiter is copied
							// literally. Otherwise the next two characters are decoded with
							// HexToBytes and the first byte is appended as a char. If nothing is
							// decoded, the backslash is dropped and the following characters are
							// read normally.
							case '\\':
								if (i + 1 < dn.Length)
								{
									if (IsReservedDNCharacter(dn[i + 1]))
									{
										tripletBuilder.Append(dn[i + 1]);
										i++;
									}
									else if (dn[i + 1] == delimiter)
									{
										tripletBuilder.Append(dn[i + 1]);
										i++;
									}
									else if ((i + 2) < dn.Length)
									{
										var bytes = HexToBytes($"{dn[i + 1]}{dn[i + 2]}");
										if ((bytes != null) && (bytes.Length != 0))
										{
											tripletBuilder.Append((char)bytes[0]);
											i += 2;
										}
									}
								}
								break;

							// delimiter in quoted data is legal and is kept as data
							case var d when d == delimiter && !isQuotedData:
								triplet = tripletBuilder.ToString();
								if (!String.IsNullOrWhiteSpace(triplet))
								{
									result.Add(triplet.Trim());
								}
								tripletBuilder.Clear();
								break;

							case '"':
								isQuotedData = !isQuotedData;
								break;

							default:
								tripletBuilder.Append(dn[i]);
								break;
						}
					}
					catch (Exception ex)
					{
						// An exception is logged only, so that character is lost and scanning goes
						// on with the next one.
						Logger.Log($"[Util.SplitDNString] Exception {ex}", Logger.Verbosity.DEFAULT);
					}
				}
				// Stores the last part, which has no delimiter after it.
				triplet = tripletBuilder.ToString();
				if (!String.IsNullOrWhiteSpace(triplet))
				{
					result.Add(triplet.Trim());
				}
				tripletBuilder.Clear();
			}

			return result;
		}

		/// <summary>
		/// Parsuje hodnoty RDN, které jsou zadány ve tvaru
		/// "OID.2.5.4.4=hodnota+OtherName=hodnota"
		/// Výstup je slovník [attrName] = attrValue
		/// pozor: OID nejsou převáděny na aliasy
		/// </summary>
		/// <param name="dn"></param>
		/// <param name="allowMultipleValuesConcatenation"></param>
		/// <param name="multipleValuesDelimiter"></param>
		/// <returns></returns>
		public static Dictionary<String, String> ParseDNStringAttributes(String dn, bool allowMultipleValuesConcatenation, string multipleValuesDelimiter = ", ")
		{
			return BuildAttributeDictionary(SplitDNString(dn), allowMultipleValuesConcatenation, multipleValuesDelimiter);
		}

		public static Dictionary<String, String> ParseRDNAttributes(TElRelativeDistinguishedName rdn, bool allowMultipleValuesConcatenation, string multipleValuesDelimiter = ", ")
		{
			// The relative DN is saved as a string and split on '/' instead of ','.
			return BuildAttributeDictionary(SplitDNString(rdn.SaveToDNString(), '/'), allowMultipleValuesConcatenation, multipleValuesDelimiter);
		}

		private static Dictionary<String, String> BuildAttributeDictionary(List<String> dnValues, bool allowMultipleValuesConcatenation, string multipleValuesDelimiter = ", ")
		{
			var result = new Dictionary<String, String>();
			foreach (var dnValue in dnValues)
			{
				var eqIndex = dnValue.IndexOf('=');
				// Parts with no '=' or with a name before it are skipped. The value is everything
				// after the first '=', so it may contain more '=' signs. The name is used as it
				// is.
				if (eqIndex > 0)
				{
					if (eqIndex < dnValue.Length)
					{
						try
						{
							var name = dnValue.Substring(0, eqIndex);
							var value = dnValue.Substring(eqIndex + 1);
							// Example: "OU=A", "OU=B" gives "A, B" with the default delimiter when
							// joining is allowed. Without joining the last value wins, giving "B".
							if (allowMultipleValuesConcatenation)
							{
								if (result.TryGetValue(name, out var previousValue))
								{
									value = $"{previousValue}{multipleValuesDelimiter}{value}";
								}
							}
							result[name] = value;
						}
						catch (Exception ex)
						{
							Logger.Log($"[Util.SplitDNString] Exception {ex}", Logger.Verbosity.DEFAULT);
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Vyparsuje z DN zadanou informaci (je použit index AliasName/OID pro jednotlivé zadané hodnoty)
		/// </summary>
		/// <param name="dn"></param>
		/// <param name="attr"></param>
		/// <returns></returns>
		public static String GetDNStringAttribute(String dn, String attr)
		{
			// An absent attr gives null. Repeated attributes are joined with "; ".
			return ParseDNStringAttributes(OID.OIDsToAliases(dn), true, multipleValuesDelimiter: "; ").TryGetValue(attr, out var value) ? value : null;
		}
	}

}
