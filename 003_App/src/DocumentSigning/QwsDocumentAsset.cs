/*
 * Serves as the same asset wrapper as LtdDocumentAsset but is typed with the LTDQWS document enum.
 * Only PDF assets report editable, and only CMSPKCS7Ext ones deletable.
 */
using System.IO;

namespace DocumentSigning {
	public class QwsDocumentAsset : MediaAsset
	{
		public QuameLor.LTDQWS.DocType FileType;

		public QwsDocumentAsset(string inFile, bool forcePRND, bool forceEML, QuameLor.LTDQWS.DocType fileType = QuameLor.LTDQWS.DocType.UNKNOWN)
		{
			// When forcePRND is true, the passed fileType is ignored and the summary gets a fixed
			// extension.
			IsLoaded = forcePRND;
			QwsDocumentAsset obj = this;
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
			FileType = (IsLoaded ? QuameLor.LTDQWS.DocType.CMSPKCS7Ext : fileType);
			IsSelected = forceEML;
		}

		public override bool CanEdit()
		{
			return FileType == QuameLor.LTDQWS.DocType.PDF;
		}

		public override bool CanDelete()
		{
			return FileType == QuameLor.LTDQWS.DocType.CMSPKCS7Ext;
		}
	}
}
