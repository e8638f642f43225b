/*
 * Pairs an opened PDF document with the arguments that were used to load it.
 */
using QuameLor.Core;

namespace DocumentSigning {
	public class LoadedDocument
	{
		public PDFDocEx PdfDocument;

		public DocumentLoadArguments LoadArguments;

		public LoadedDocument(PDFDocEx pdfDoc, DocumentLoadArguments loadArguments)
		{
			PdfDocument = pdfDoc;
			LoadArguments = loadArguments;
		}
	}
}
