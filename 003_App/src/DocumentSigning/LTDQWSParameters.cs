/*
 * Plays the same role as LtdParameters but uses the LTDQWS types, and adds a services URL and an
 * optional user ID to each file. The path constructor sets Summary before SetEnabled, which may
 * read it, and assigns ServicesUrl and UserId afterward. SetEnabled does not touch those two, so
 * that order does not matter for them. Type lookup by extension repeats the LtdParameters checks
 * one for one, mapping to the LTDQWS enum.
 */
using System;
using System.IO;
using QuameLor.Core;
using QuameLor.LTDQWS;

namespace DocumentSigning {
	public class LtdQwsParameters : ContentItem
	{
		public string ServicesUrl;

		public DocType FileType;

		public SignatureType SigType;

		public string UserId;

		public LtdQwsParameters(DocType fileType, string servicesUrl)
		{
			FileType = fileType;
			ServicesUrl = servicesUrl;
		}

		/// <summary>
		/// QWSuserId defaults to null, so UserId is null when the caller omits it. A null or empty
		/// path throws ArgumentNullException before any field is set.
		/// </summary>
		public LtdQwsParameters(string filePath, string servicesUrl, bool cmspkcs7DocType, string QWSuserId = null)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				throw new ArgumentNullException(MessageStrings.c08f9929d101551add6612a6850e54c32(100865));
			}
			Title = filePath;
			Summary = Util.ExtractFileName(filePath);
			SetEnabled(cmspkcs7DocType);
			ServicesUrl = servicesUrl;
			UserId = QWSuserId;
		}

		private DocType GetFileType(string FileName)
		{
			// The lowercased extension is compared in order and the first match wins. Two separate
			// checks both map to XML602FORM. Anything unmatched is logged and throws
			// InvalidDataException with the file name.
			string text = Path.GetExtension(FileName).ToLower();
			if (text == MessageStrings.c08f9929d101551add6612a6850e54c32(10837))
			{
				return DocType.PDF;
			}
			if (text == MessageStrings.c08f9929d101551add6612a6850e54c32(44229))
			{
				return DocType.ASiC_E_XAdES;
			}
			if (text.StartsWith(MessageStrings.c08f9929d101551add6612a6850e54c32(193909)) || text == MessageStrings.c08f9929d101551add6612a6850e54c32(44220) || text == MessageStrings.c08f9929d101551add6612a6850e54c32(44242))
			{
				return DocType.ASiC_S_CAdES;
			}
			if (text == MessageStrings.c08f9929d101551add6612a6850e54c32(10846) || text == MessageStrings.c08f9929d101551add6612a6850e54c32(44158))
			{
				return DocType.MS_WORD;
			}
			if (text == MessageStrings.c08f9929d101551add6612a6850e54c32(10868) || text == MessageStrings.c08f9929d101551add6612a6850e54c32(44176))
			{
				return DocType.MS_EXCEL;
			}
			if (text == MessageStrings.c08f9929d101551add6612a6850e54c32(10857) || text == MessageStrings.c08f9929d101551add6612a6850e54c32(44167))
			{
				return DocType.MS_PWR_PNT;
			}
			if (text == MessageStrings.c08f9929d101551add6612a6850e54c32(193920))
			{
				return DocType.XMLISDOC;
			}
			if (text == MessageStrings.c08f9929d101551add6612a6850e54c32(193933))
			{
				return DocType.XML602FORM;
			}
			if (text == MessageStrings.c08f9929d101551add6612a6850e54c32(32484))
			{
				return DocType.XML602FORM;
			}
			if (text == MessageStrings.c08f9929d101551add6612a6850e54c32(44260) || text == MessageStrings.c08f9929d101551add6612a6850e54c32(193940))
			{
				return DocType.CMSPKCS7;
			}
			if (text == MessageStrings.c08f9929d101551add6612a6850e54c32(44185))
			{
				return DocType.XML;
			}
			Logger.Log(MessageStrings.c08f9929d101551add6612a6850e54c32(193949) + FileName + MessageStrings.c08f9929d101551add6612a6850e54c32(1726));
			throw new InvalidDataException(FileName);
		}

		public override void SetEnabled(bool cmspkcs7DocType)
		{
			// Ready mirrors the argument. True replaces whatever type was set with CMSPKCS7Ext and
			// a detached-from-hash signature; a later call with false can re-derive the type as
			// described below.
			Ready = cmspkcs7DocType;
			if (cmspkcs7DocType)
			{
				FileType = DocType.CMSPKCS7Ext;
				SigType = SignatureType.DETACHED_FROM_HASH;
			}
			else
			{
				// An UNKNOWN type, or CMSPKCS7Ext left by an earlier call with true, is derived
				// from the extension when a file name is known. Any other value is kept.
				if (FileType == DocType.UNKNOWN || (FileType == DocType.CMSPKCS7Ext && Summary != null))
				{
					FileType = GetFileType(Summary);
				}
				SigType = SignatureType.DEFAULT;
			}
		}
	}
}
