/*
 * Checks for and describes a newer application release, downloads URL content and parses
 * distinguished-name strings, plus small conversion, path and certificate helpers.
 * GetNewVersionInfo reads a version text over HTTP and compares its first line with the running
 * version. Only when the online one is newer does it go on to parse change notes and a download
 * URL, then probe the installer size with a second request. The download helpers build their
 * requests through CreateHttpWebRequest, which sets the method, User-Agent and proxy.
 * ParseDNStringAttributes and GetDNStringAttribute sit on top of SplitDNString, which handles
 * escapes and quoting.
 */
using QuameLor.Core.ASN1;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SBConstants;
using SBUtils;
using SBWinCertStorage;
using SBX509;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using Microsoft.Identity.Client;
using Dalvavia.Util.WinAPI.Shell;
using static QuameLor.Core.NativeMethods;

namespace QuameLor.Core
{
	public partial class Util
	{
        #region download
        public static NewVersionInfo GetNewVersionInfo(bool rethrowException, int timeout = 100)
		{
			NewVersionInfo newVersionInfo = null;
			string updateURI = GetUpdateVersionURI();

			Logger.Log($"-> Util.GetNewVersionInfo() ({nameof(rethrowException)}{rethrowException}, {nameof(timeout)}{timeout})", Logger.Verbosity.DEFAULT);
			Logger.Indent();
			Logger.Log($"Getting '{updateURI}'...", Logger.Verbosity.DEFAULT);
			try
			{
				var wc = new WebClientEx(updateURI);
				using Stream stream = wc.OpenRead(timeout);
				Logger.Log("File opened.", Logger.Verbosity.DEFAULT);
				var sreader = new StreamReader(stream, Encoding.UTF8);
				Logger.Log("StreamReader created.", Logger.Verbosity.DEFAULT);
				string line;
				string onlineVersion = sreader.ReadLine();
				Logger.Log($"Online version - line 0: {onlineVersion}", Logger.Verbosity.DEFAULT);

				//AppVersion
				if (Util.CompareVersions(onlineVersion, Common.AppVersion) != CompareVersionsResult.FirstNewer)
				{
					Logger.Log("Online version is not newer, exiting.", Logger.Verbosity.DEFAULT);
					sreader.Close();
					return null;
				}

				newVersionInfo = new NewVersionInfo() { Version = onlineVersion };
				string key = null;
				var sbCaption = new StringBuilder();

				Logger.Log("Parsing '.ini' file...", Logger.Verbosity.DEFAULT);
				while (!sreader.EndOfStream)
				{
					line = sreader.ReadLine();
					// A new '#' key first stores the text gathered for the previous key. Lines
					// before the first '#' are not cleared, because key is still null, so they end
					// up at the start of the first section's text.
					if (line.StartsWith("#"))// Changes section key.
					{
						if (!string.IsNullOrEmpty(key))
						{
							newVersionInfo.Changes.Add(key, sbCaption.ToString());
							sbCaption.Remove(0, sbCaption.Length);
						}
						key = line.Substring(1);
					}
					else if (line.StartsWith("[URL]"))// Url section.
					{
						// Skip whitespace lines following the section header.
						do
							line = sreader.ReadLine();
						while (string.IsNullOrWhiteSpace(line) && !sreader.EndOfStream);

						// The do-while always reads at least one line. At end of stream the line
						// may be null, which is skipped, or blank, which is logged as an unknown
						// header.
						if (line != null)
						{
							if (line.StartsWith("URL="))
							{
								string candidateUrl = line.Substring(4).Trim();
								// An empty value leaves DownloadUrl unset, so the default address
								// below is used.
								if (string.IsNullOrEmpty(candidateUrl))
									break;
								newVersionInfo.DownloadUrl = candidateUrl;
							}
							else
								Logger.Log("Unknown URL section header.", Logger.Verbosity.DEFAULT);
						}
						// Both outcomes leave the while loop, so any lines after the URL section
						// are ignored.
						break;
					}
					else
					{
						sbCaption.Append(line);
						sbCaption.Append("\r\n");
					}
				}
				Logger.Log("Parsing finished.", Logger.Verbosity.DEFAULT);

				sreader.Close();
				stream.Close();

				// The last open section is only stored here, because the loop adds a section only
				// when the next '#' key appears.
				newVersionInfo.Changes.Add(key, sbCaption.ToString());
				try
				{
					if (string.IsNullOrEmpty(newVersionInfo.DownloadUrl))
					{
						Logger.Log("No download URI, using default.", Logger.Verbosity.DEFAULT);
						if (GetCallingApp() == eCallingApp.eToken)
							newVersionInfo.DownloadUrl = Resources.NewVersion_DownloadURI_eToken;
						else
							newVersionInfo.DownloadUrl = Resources.NewVersion_DownloadURI_Signer;
					}

					// This second request serves only to read the installer size. A failure is
					// logged and leaves the size unset. A missing or non-numeric Content-Length
					// makes TryParse write 0.
					var webrequest = CreateHttpWebRequest(newVersionInfo.DownloadUrl);
					webrequest.AllowAutoRedirect = true;
					webrequest.Timeout = 5000;
					var response = webrequest.GetResponse();
					if (response != null && response.Headers != null)
					{
						long.TryParse(response.Headers.Get("Content-Length"), out newVersionInfo.InstallerSize);
					}
					response.Close();
				}
				catch (Exception ex)
				{
					Logger.Log("Couldn't get file size. Download url: " + ex.Message + ".", Logger.Verbosity.DEFAULT);
				}
			}
			catch (Exception e)
			{
				Logger.Log($"Exception: {e.ToString()}", Logger.Verbosity.DEFAULT);
				// The bare throw keeps the original stack trace for callers that ask for rethrow.
				if (rethrowException)
					throw;
			}
			finally
			{
				Logger.Unindent();
				Logger.Log("<- Util.GetNewVersionInfo()", Logger.Verbosity.DEFAULT);
			}

			return newVersionInfo;
		}

		public static string GetOnlineVersion(bool rethrowException, int timeout = 100)
		{
			string updateURI = GetUpdateVersionURI();

			Logger.Log($"-> Util.GetOnlineVersion() ({nameof(rethrowException)}{rethrowException}, {nameof(timeout)}{timeout})", Logger.Verbosity.DEFAULT);
			Logger.Indent();
			Logger.Log($"Getting '{updateURI}'...", Logger.Verbosity.DEFAULT);
			try
			{
				var wc = new WebClientEx(updateURI);
				using (var stream = wc.OpenRead(timeout))
				{
					Logger.Log("File opened.", Logger.Verbosity.DEFAULT);
					var sreader = new StreamReader(stream, Encoding.UTF8);
					Logger.Log("StreamReader created.", Logger.Verbosity.DEFAULT);
					string onlineVersion = sreader.ReadLine();
					var isMatch = Regex.Match(onlineVersion, @"^[0-9]+\.[0-9]+\.[0-9]+\.[0-9]+$");
					if (isMatch.Success)
					{
						Logger.Log($"Online version - line 0: {onlineVersion}", Logger.Verbosity.DEFAULT);
						return onlineVersion;
					}
				}
			}
			catch (Exception e)
			{
				Logger.Log($"Exception: {e.ToString()}", Logger.Verbosity.DEFAULT);
				if (rethrowException)
					throw;
			}
			finally
			{
				Logger.Unindent();
				Logger.Log("<- Util.GetOnlineVersion()", Logger.Verbosity.DEFAULT);
			}

			return null;
		}
		#endregion

		/// <summary>
		/// The value is logged only when the variable is set. Errors from the environment lookup
		/// give null unless rethrow is true.
		/// </summary>
		public static string GetEnvironmentVariable_Safe(string variable, EnvironmentVariableTarget target, bool rethrow = false)
		{
			try
			{
				var result = Environment.GetEnvironmentVariable(variable, target);
				if (result != null)
					Logger.Log($"OPTIONS: {target.ToString()}: '{variable}' = '{result}'", Logger.Verbosity.DEFAULT);
				return result;
			}
			catch (Exception ex)
			{
				if (rethrow)
					throw;

				Logger.Log($"Failed to get environment variable value. Message: {ex.Message}", Logger.Verbosity.DEFAULT);
				return null;
			}
		}

		/// <summary>
		/// Adds up Left and Top while climbing the parent chain until a control whose parent is
		/// superior. The result is in superior's client coordinates. For example, a button at
		/// (10,5) inside a panel at (20,30) on the form returns (30,35).
		/// </summary>
		public static Point GetControlPositionInSuperiorControl(Control control, Control superior)
		{
			int x = 0;
			int y = 0;

			if (superior != null && superior.HasChildren)
			{
				while (control != null)
				{
					x += control.Left;
					y += control.Top;
					if (control.Parent == superior)
						return new Point(x, y);
					control = control.Parent;
				}
			}

			// Reached when the chain runs out without meeting superior, or superior is null or has
			// no children.
			throw new Exception("Subsidiary Control parameter is not actualy subsidiary.");
		}

		public static HttpWebRequest CreateHttpWebRequest(string url, string method = "GET")
		{
			// The cast throws InvalidCastException for URLs whose scheme does not create an
			// HttpWebRequest, such as file URLs.
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			// A null or blank method keeps the request's default, GET.
			if (!string.IsNullOrWhiteSpace(method))
				request.Method = method;
			request.Headers.Add("User-Agent", Common.AppUserAgent);
			var proxy = ApplyProxy(request);
			return request;
		}

		/// <summary>
		/// Download the content from the specified URL to a temporary file.
		/// </summary>
		public static string DownloadToTempFile(string url)
		{
			// The caller owns the returned temporary file, and nothing here deletes it.
			// GetResponse throws WebException for error status codes, so no file is created then.
			HttpWebRequest request =
				Util.CreateHttpWebRequest(url);

			Logger.Log($"Downloading from URL '{url}'...", Logger.Verbosity.DEFAULT);

			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			{
				var rnd = new Random();
				byte[] btch = new byte[4];

				// Four random bytes, rendered through BytesToHex, give the file a name that is
				// unlikely to clash with earlier downloads.
				rnd.NextBytes(btch);

				string tempFile = GetTempFile(BytesToHex(btch, false, true));
				using (FileStream fileStream = new FileStream(tempFile, FileMode.Create, FileAccess.Write))
				using (Stream responseStream = response.GetResponseStream())
					responseStream?.CopyTo(fileStream);
				FileInfo fileInfo = new FileInfo(tempFile);
				Logger.Log($"Created temporary file '{tempFile}' with length of sie {fileInfo.Length} bytes.", Logger.Verbosity.DEFAULT);
				return tempFile;
			}
		}

		/// <summary>
		/// Downloads content from the specified URL to an in-memory array.
		/// </summary>
		public static byte[] DownloadFromUrl(string url, int timeoutMillis)
		{
			byte[] ret = null;

			Logger.Log($"Util.DownloadFromUrl() ({nameof(url)}: '{StringValueOrNullStr(url)}', {nameof(timeoutMillis)}: {timeoutMillis})", Logger.Verbosity.DEFAULT);
			HttpWebRequest request =
				Util.CreateHttpWebRequest(url);

			// Zero or negative values keep the request's default timeout.
			if (timeoutMillis > 0)
			{
				Logger.Log($"Setting timeout to {timeoutMillis}", Logger.Verbosity.DEFAULT);
				request.Timeout = timeoutMillis;
			}

			Logger.Log($"Downloading from URL '{url}'...", Logger.Verbosity.DEFAULT);
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			using (MemoryStream responseStream = new MemoryStream())
			{
				response.GetResponseStream().CopyTo(responseStream);
				ret = responseStream.ToArray();

				Logger.Log($"Downloading finished. Response with length {ret?.Length ?? 0} downloaded.", Logger.Verbosity.DEFAULT);
				// Logs at most the first 20 bytes as dash-separated hex, and fewer when the body
				// is shorter.
				int firstBytesCount = Math.Min(20, ret.Length);
				Logger.Log($"First {firstBytesCount} bytes: '{BitConverter.ToString(ret, 0, firstBytesCount)}'.", Logger.Verbosity.DEFAULT);

			}
			return ret;
		}
		/// <summary>
		/// Gets a readable <see cref="Stream"/> to the content of the specified URL.
		/// </summary>
		public static Stream GetUrlStream(string url)
		{
			// The caller must dispose the returned stream, which also releases the response. Null
			// comes back only if the response is not an HttpWebResponse.
			var resp = CreateHttpWebRequest(url)?.GetResponse() as HttpWebResponse;
			if (resp == null)
				return null;

			return resp.GetResponseStream();
		}
		/// <summary>
		/// Gets a readable <see cref="Stream"/> to the content of the specified URL.
		/// </summary>
		public async static Task<Stream> GetUrlStreamAsync(string url)
		{
			// Same contract as GetUrlStream. HTTP error statuses surface as a WebException from
			// the awaited call.
			HttpWebResponse resp =
				await CreateHttpWebRequest(url).GetResponseAsync() as HttpWebResponse;
			if (resp == null)
				return null;

			return resp.GetResponseStream();
		}

		/// <summary>
		/// Divides a string to several lines of specified maximum length; used for display.
		/// </summary>
		public static string[] PadToLines(string what, int blockLen)
		{
			// Cuts what into consecutive chunks of blockLen characters, and the last chunk may be
			// shorter. For example, "abcdefg" with 3 gives "abc", "def", "g". An empty string
			// gives an empty array. blockLen is expected to be positive.
			List<string> result = new List<string>();
			int start = 0, end = Math.Min(blockLen, what.Length), midLen = what.Length;
			while (start < midLen)
			{
				string line = what.Substring(start, end - start);
				result.Add(line);

				start += line.Length;
				end = Math.Min(end + blockLen, midLen);
			}

			return result.ToArray();
		}

		public static Color ColorFromHex(string hex)
		{
			// Accepts RRGGBB or AARRGGBB, with or without a leading '#', where alpha comes first.
			// For example, "#80FF0000" gives A=128, R=255, G=0, B=0. Other lengths throw
			// ArgumentException, and non-hex digits make Parse throw FormatException.
			var hext = hex.ToLower();
			if (hext.StartsWith("#"))
				hext = hext.Substring(1);

			if (!(hext.Length == 6 || hext.Length == 8))
				throw new ArgumentException();

			short a, r, g, b;
			int pos = 0;

			if (hext.Length == 8)
			{
				a = Int16.Parse(hext.Substring(pos, 2), System.Globalization.NumberStyles.HexNumber);
				pos += 2;
			}
			else
				a = 255;

			r = short.Parse(hext.Substring(pos, 2), System.Globalization.NumberStyles.HexNumber);
			g = Int16.Parse(hext.Substring(pos + 2, 2), System.Globalization.NumberStyles.HexNumber);
			b = Int16.Parse(hext.Substring(pos + 4, 2), System.Globalization.NumberStyles.HexNumber);

			return Color.FromArgb(a, r, g, b);
		}

		public static string ColorToHex(Color color)
		{
			// Always writes eight hex digits with alpha first and no '#', so the result reads back
			// through ColorFromHex.
			return $"{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";
		}

		/// <summary>
		/// Create a randomly-distributed new GUID (16 bytes); with optional hyphens, too.
		/// </summary>
		public static string CreateGUIDString(bool hyphensAllowed)
		{
			// The default format is 36 characters with hyphens. Removing them leaves 32 hex
			// digits.
			var newGUID = Guid.NewGuid().ToString();
			if (!hyphensAllowed)
				newGUID = newGUID.Replace("-", string.Empty);
			return newGUID;
		}
		
		public static void CopyFile(string src, string dst, bool overwrite)
		{
			Logger.Log($"Copying file '{StringValueOrNullStr(src)}' to '{StringValueOrNullStr(dst)}' (overwrite: {overwrite})...", Logger.Verbosity.DEFAULT);
			// File.Copy throws IOException if dst exists and overwrite is false.
			System.IO.File.Copy(src, dst, overwrite);
		}

		public static bool IsReservedDNCharacter(char c)
		{
			// These are the characters that SplitDNString takes literally after a backslash.
			return c == ',' || c == '\\' || c == '#' || c == '+' || c == '<' || c == '>' || c == ';' || c == '=' || c == '\"';
		}

		/// <summary>
		/// Splits at commas outside double quotes, removes the quote marks, and trims each part
		/// while dropping blank ones. A backslash followed by a reserved character adds that
		/// character. Otherwise the next two characters go to HexToBytes and its first byte is
		/// added as a char. For example, CN=Sales\, East,O="X, Y" gives "CN=Sales, East" and "O=X,
		/// Y". A '+' does not split.
		/// </summary>
		public static List<string> SplitDNString(string dn)
		{
			var list = new List<string>();

			if (!string.IsNullOrEmpty(dn))
			{
				var reader = new StringBuilder();
				string component = null;
				bool quoted = false;
				for (int i = 0; i < dn.Length; i++)
				{
					try
					{
						if (dn[i] == '\\')
						{
							if (i + 1 < dn.Length)
							{
								if (IsReservedDNCharacter(dn[i + 1]))
								{
									reader.Append(dn[i + 1]);
									i++;
									continue;
								}
								else
								{
									if (i + 2 < dn.Length)
									{
										byte[] tags = HexToBytes($"{dn[i + 1]}{dn[i + 2]}");
										if (tags != null && tags.Length > 0)
										{
											reader.Append((char)(tags[0]));
											i += 2;
											continue;
										}
									}
								}
							}
							// A backslash at the end of the string, or one whose escape could not
							// be decoded, is dropped. The characters after it are then read
							// normally.
							continue;
						}
						else if (dn[i] == ',' && !quoted)
						{
							component = reader.ToString();
							if (!string.IsNullOrWhiteSpace(component))
								list.Add(component.Trim());
							reader.Clear();
							continue;
						}
						else if (dn[i] == '\"')
						{
							// Quote marks only switch comma handling and are not copied, while an
							// escaped quote is copied as text.
							quoted = !quoted;
							continue;
						}

						reader.Append(dn[i]);
					}
					catch (Exception ex)
					{
						Logger.Log($"Exception occured while parsing DN: {ex}", Logger.Verbosity.DEFAULT);
					}
				}
				// The text after the last separator is added here, since the loop only adds a part
				// when it meets a comma.
				component = reader.ToString();
				if (!string.IsNullOrWhiteSpace(component))
					list.Add(component.Trim());
				reader.Clear();
			}

			return list;
		}
		/// <summary>
		/// Splits each part at its first '=', and parts with no '=' or an empty key are skipped.
		/// Keys and values are not trimmed, so "CN = x" gives key "CN ". Keys compare
		/// case-sensitively. For repeated keys, concatenation joins values with the delimiter and a
		/// space, so OU=A and OU=B with ',' give "A, B". Otherwise the last value wins.
		/// </summary>
		public static Dictionary<string, string> ParseDNStringAttributes(string dn, bool allowMultipleValuesConcatenation, string multipleValuesDelimiter = ",")
		{
			var dict = new Dictionary<string, string>();
			foreach (string s in SplitDNString(dn))
			{
				int pos = s.IndexOf('=');
				if (pos > 0 && pos < s.Length)
				{
					try
					{
						var key = s.Substring(0, pos);
						var value = s.Substring(pos + 1);
						if (allowMultipleValuesConcatenation)
						{
							if (dict.TryGetValue(key, out var oldValue))
							{
								value = oldValue + multipleValuesDelimiter + ' ' + value;
							}
						}
						dict[key] = value;
					}
					catch (Exception ex)
					{
						Logger.Log($"Couldn't parse attribute pair: {ex}", Logger.Verbosity.DEFAULT);
					}
				}
			}

			return dict;
		}

		/// <summary>
		/// Parses specific attribute of a string containing distinquished
		/// name attributes.
		/// </summary>
		/// <param name="dn">The complete DN string.</param>
		/// <param name="attr">The attribute in OID, short name, or human-readable representation.</param>
		public static string GetDNStringAttribute(string dn, string attr)
		{
			// dn is first passed through OID.OIDsToAliases, and repeated values are joined with ",
			// ". The indexer throws KeyNotFoundException when attr is absent.
			return ParseDNStringAttributes(OID.OIDsToAliases(dn), true)[attr];
		}

		public static object ValueTypeFromString(Type type, string str)
		{
			if (type != null && str != null)
			{
				if (type.IsEnum)
				{
					try
					{
						// Enum.Parse takes member names or numeric text and is case-sensitive. On
						// failure none of the primitive checks below match an enum type, so null
						// is returned.
						return Enum.Parse(type, str);
					}
					catch (Exception)
					{
						// Handled below.
					}
				}
				// Number and date parsing use the current culture, so "1.5" as a double depends on
				// the decimal separator. Types not listed, such as decimal or byte, always give
				// null.
				if (type == typeof(int))
				{
					if (int.TryParse(str, out int val))
						return val;
				}
				if (type == typeof(long))
				{
					if (long.TryParse(str, out long val))
						return val;
				}
				if (type == typeof(float))
				{
					if (float.TryParse(str, out float val))
						return val;
				}
				if (type == typeof(double))
				{
					if (double.TryParse(str, out double val))
						return val;
				}
				if (type == typeof(DateTime))
				{
					if (DateTime.TryParse(str, out DateTime val))
						return val;
				}
				if (type == typeof(bool))
				{
					if (bool.TryParse(str, out bool val))
						return val;
				}
				if (type == typeof(char))
				{
					if (char.TryParse(str, out char val))
						return val;
				}
				if (type == typeof(short))
				{
					if (short.TryParse(str, out short val))
						return val;
				}
				if (type == typeof(ushort))
				{
					if (ushort.TryParse(str, out ushort val))
						return val;
				}
				if (type == typeof(uint))
				{
					if (uint.TryParse(str, out uint val))
						return val;
				}
				if (type == typeof(ulong))
				{
					if (ulong.TryParse(str, out ulong val))
						return val;
				}
			}

			Logger.Log($"Couldn't parse '{StringValueOrNullStr(str)}' into a {type?.Name}", Logger.Verbosity.DEFAULT);
			return null;
		}

		/// <summary>
		/// Protects PDF attachment name (escapes not allowed chars).
		/// </summary>
		/// <param name="attachmentName">String containing the attachment name.</param>
		public static string ProtectPdfAttachmentName(string attachmentName)
		{
			// Backslashes are doubled before dots are escaped, so the backslashes added for dots
			// are not doubled again. For example, a.b\c becomes a\.b\\c. A null name gives an
			// empty string.
			var intermediate =
				attachmentName?.Replace(@"\", @"\\")?.Replace(@".", @"\.");
			var protectedName = intermediate ?? string.Empty;
			if (!protectedName.EqualsIgnoreCase(attachmentName))
				Logger.Log($"Protected PDF attachment name '{StringValueOrNullStr(attachmentName)}' has changed to '{protectedName}'.", Logger.Verbosity.DEFAULT);
			return protectedName;
		}

		public static void DisplaySystemCertInfo(IWin32Window parent, X509Certificate2 cert)
		{
			// A null certificate only shows an error box. This is also where the
			// TElX509Certificate overload ends up when given null.
			if (cert == null)
			{
				var dlgresult = ShowMessage(parent,
					Resources.Error_CertDlg_EmptyTag,
					Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			try
			{
				var result = Util.RunSystemCertInfo(cert, parent.Handle, Resources.CertDlg_Details_Title);
				// Any result other than OK is shown to the user, with the returned code put into
				// the message.
				if (result != (int)DialogResult.OK)
				{
					ShowMessage(parent,
						string.Format(Resources.Error_CertDlg_Details, result),
						Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception ex)
			{
				Util.ShowMessage(parent, String.Format(Resources.Error_CertificateProcessing_Detail, ex.Message), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		public static void DisplaySystemCertInfo(IWin32Window parent, TElX509Certificate cert)
		{
			try
			{
				// ToX509Certificate2 may throw, and conversion errors are reported here with the
				// same message as display errors.
				Util.DisplaySystemCertInfo(parent, cert?.ToX509Certificate2(true));
			}
			catch (Exception ex)
			{
				Util.ShowMessage(parent, String.Format(Resources.Error_CertificateProcessing_Detail, ex.Message), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public static void LogCertificateExclusionReason(TElX509Certificate cert, string reason)
		{
			// Nothing is logged unless the global Common.LogCertificateExclusionReason switch is
			// on.
			if (!Common.LogCertificateExclusionReason)
				return;

			if (cert == null)
			{
				Logger.Log("One certificate excluded (name not available).", Logger.Verbosity.DEFAULT);
				return;
			}

			Logger.Log("Certificate '" + cert.SubjectName.CommonName + "' excluded: " + reason + ".", Logger.Verbosity.DEFAULT);
		}

		/// <summary>
		/// Resolves the path against the directory of the executing assembly. Any failure returns
		/// the input unchanged unless rethrow is true.
		/// </summary>
		public static string GetAbsolutePathFor(string relativePath, bool rethrow)
		{
			try
			{
				var asm = typeof(Util).Assembly;

				if (relativePath == null)
					return null;

				// NOTE: If full, return as it is.
				if (Path.IsPathRooted(relativePath) && !Path.GetPathRoot(relativePath).Equals(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
					return relativePath;

				var parentDir = new DirectoryInfo(ExtractPath(Assembly.GetExecutingAssembly().Location));

				string contrastableRelativePath = relativePath;

				// NOTE: Entering levels/accessing differents directories.
				while (contrastableRelativePath.StartsWith(@"..\"))
				{
					parentDir = parentDir.Parent;
					contrastableRelativePath = contrastableRelativePath.Substring(3);
				}
				// NOTE: Current Directory symbol - same directory.
				if (contrastableRelativePath.StartsWith(@".\"))
				{
					contrastableRelativePath = contrastableRelativePath.Substring(2);
				}
				return Path.Combine(parentDir.FullName, contrastableRelativePath);
			}
			catch (Exception)
			{
				if (rethrow)
					throw;

				return relativePath;
			}
		}

		/// <summary>
		/// Counts '\n' characters plus one, so "a\nb\n" gives 3, since a trailing newline counts an
		/// empty last line. Null or empty gives 0, and lone '\r' characters are not counted.
		/// </summary>
		public static int CountLines(string text)
		{
			int result = 0;
			if (!string.IsNullOrEmpty(text))
			{
				result = 1;
				foreach (var ch in text)
				{
					if (ch.Equals('\n'))
						result++;
				}
			}
			return result;
		}
        /// <summary>
        /// Throws an Exception.
        /// </summary>
        public static void DEBUG_ThrowException()
		{
			Logger.Log("Throwing an exception...", Logger.Verbosity.DEFAULT);
			throw new Exception("This exception is for debugging purposes.");
		}
	}
}
