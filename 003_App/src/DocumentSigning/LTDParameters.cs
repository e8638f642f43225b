/*
 * Describes one file for signing with the LTDService types: Title holds the full path, Summary the
 * extracted name, and FileType with SigType say how it is signed. The path constructor sets
 * Summary before calling SetEnabled, because SetEnabled can read Summary to derive the type from
 * the file extension. SetEnabled switches between a detached-from-hash signature over CMSPKCS7Ext
 * and a default signature over the extension's type.
 */
using System;
using System.IO;
using QuameLor.Core;
using QuameLor.LTDService;

namespace DocumentSigning {
	public class LtdParameters : ContentItem
	{
		public DocType FileType;

		public SignatureType SigType;

		public LtdParameters(DocType fileType)
		{
			FileType = fileType;
		}

		public LtdParameters(string filePath, bool cmspkcs7DocType)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				throw new ArgumentNullException(MessageStrings.c08f9929d101551add6612a6850e54c32(100865));
			}
			Title = filePath;
			Summary = Util.ExtractFileName(filePath);
			SetEnabled(cmspkcs7DocType);
		}

		private DocType GetFileType(string FileName)
		{
			// The extension is lowercased, so case does not affect matching. Checks run in order
			// and the first match wins; one of them is a prefix match that maps to ASiC_S_CAdES.
			// An unmatched extension is logged and raises InvalidDataException carrying the file
			// name.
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
			// Ready follows the argument. Unlike LtdQwsParameters, false always re-derives
			// FileType from Summary, replacing any type given to the first constructor.
			Ready = cmspkcs7DocType;
			if (cmspkcs7DocType)
			{
				FileType = DocType.CMSPKCS7Ext;
				SigType = SignatureType.DETACHED_FROM_HASH;
			}
			else
			{
				FileType = GetFileType(Summary);
				SigType = SignatureType.DEFAULT;
			}
		}
	}
}
