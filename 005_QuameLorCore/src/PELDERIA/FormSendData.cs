/*
 * Holds one outgoing HTTP send: its target, headers, Base64 body, method, authentication choice
 * and credentials, plus the returned code, headers and body. The body is kept as raw bytes, and
 * OutputRaw and OutputBase64 present it as UTF-8 text or as Base64. IsSendingToDataMailbox
 * classifies the target URL against a fixed set of hosts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using SBX509;

namespace QuameLor.Core.PELDERIA {
	public class FormSendData : FormData {
		public string sUrl;
		public string sHeadersIn;
		public string sBase64in;
		public string sMethod;
		public string sResult;
		public string sHeadersOut;
		public int nRetCode;
		public CustomUrlScheme.AuthMethod auth;
		public CookieCollection Cookies;
		public string AuthUsername;
		public string AuthPassword;
		public TElX509Certificate AuthCertificate;
		public HttpStatus Status;
		public bool LoginSetByUser;

		/// <summary>
		/// Single store behind both output views; null means no output has been set.
		/// </summary>
		private byte[] m_CompleteRawOutput;

		public FormSendData() {}

		public FormSendData(FormData commonData, Uri uri) : base(commonData, uri) {}

		public string OutputRaw => m_CompleteRawOutput != null ? Encoding.UTF8.GetString(m_CompleteRawOutput) : null;
		public string OutputBase64 => m_CompleteRawOutput != null ? Convert.ToBase64String(m_CompleteRawOutput) : null;

		protected override void Reset() {
			base.Reset();

			// Cookies, Status and LoginSetByUser are not touched by Reset.
			sUrl = sHeadersIn = sBase64in = sMethod = sResult = sHeadersOut = null;
			m_CompleteRawOutput = null;
			nRetCode = 0;
			AuthUsername = AuthPassword = null;
			AuthCertificate = null;
			auth = CustomUrlScheme.AuthMethod.UNKNOWN;
		}

		public void SetOutput(string text) {
			if (text == null) {
				m_CompleteRawOutput = null;
				return;
			}

			// Text is stored as UTF-8, so OutputRaw returns the same string.
			m_CompleteRawOutput = Encoding.UTF8.GetBytes(text);
		}

		public void SetOutput(byte[] bytes) {
			// The caller's array is kept by reference, not copied.
			m_CompleteRawOutput = bytes;
		}

		public void SetOutput(Stream stream) {
			using (var ms = new MemoryStream()) {
				// If copying throws, the exception is dropped, the earlier output stays and the
				// stream is left open.
				try {
					stream.CopyTo(ms);
					m_CompleteRawOutput = ms.ToArray();
					stream.Close();
					stream.Dispose();
				} catch (Exception) {}
			}
		}

		/// <summary>
		/// Returns true only for an https URL whose host is one of four fixed names, compared
		/// case-insensitively. A URL with the same host but the http scheme returns false. A URL
		/// that cannot be parsed is logged and returns false.
		/// </summary>
		public bool IsSendingToDataMailbox() {
			if (string.IsNullOrWhiteSpace(sUrl))
				return false;
			try {
				Uri uri = new Uri(sUrl);

				if (uri.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase)) {
					if (uri.Host.Equals("gateway.autogram.sk", StringComparison.OrdinalIgnoreCase) ||
					    uri.Host.Equals("app.autogram.sk", StringComparison.OrdinalIgnoreCase)) {
						return true;
					}

					if (uri.Host.Equals("gtw-pp.autogram.sk", StringComparison.OrdinalIgnoreCase) ||
					    uri.Host.Equals("app-pp.autogram.sk", StringComparison.OrdinalIgnoreCase)) {
						return true;
					}
				}
			} catch (Exception e) {
				Logger.Log("Url parsing error in Is DataMailboxClient " + e.Message, Logger.Verbosity.DEFAULT);
			}

			return false;
		}
	}
}
