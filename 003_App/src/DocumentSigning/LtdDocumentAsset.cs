/*
 * Wraps one file as a media asset typed with the LTDService document enum. Editing is allowed only
 * for PDF, and deletion only for CMSPKCS7Ext.
 */
using System.IO;

namespace DocumentSigning {
	public class LtdDocumentAsset : MediaAsset
	{
		public QuameLor.LTDService.DocType FileType;

		public LtdDocumentAsset(string inFile, bool forcePRND, bool forceEML, QuameLor.LTDService.DocType fileType = QuameLor.LTDService.DocType.UNKNOWN)
		{
			// When forcePRND is true, the summary gets a fixed extension and FileType is forced to
			// CMSPKCS7Ext, ignoring fileType.
			IsLoaded = forcePRND;
			LtdDocumentAsset obj = this;
			string text;
			if (!IsLoaded)
			{
				text = inFile;
			}
			else
			{
				text = Path.ChangeExtension(inFile, MessageStrings.c08f9929d101551add6612a6850e54c32(161445));
			}
			obj.Summary = text;
			FileType = (IsLoaded ? QuameLor.LTDService.DocType.CMSPKCS7Ext : fileType);
			IsSelected = forceEML;
		}

		public override bool CanEdit()
		{
			return FileType == QuameLor.LTDService.DocType.PDF;
		}

		public virtual bool CanDelete()
		{
			return FileType == QuameLor.LTDService.DocType.CMSPKCS7Ext;
		}
	}
}
