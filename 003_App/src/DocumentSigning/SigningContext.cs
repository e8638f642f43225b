/*
 * Carries one signing run's request and its outcome. The read-only properties forward to Request
 * and fall back to null or false when no request is attached.
 */
using QuameLor.Core;

namespace DocumentSigning {
	public class SigningContext
	{
		public ConversionRequest Request;

		public int ResultCode;

		public string ResultMessage;

		public string OutputFile;

		public string Details;

		public string Report;

		public PDFDocEx PdfDocument;

		public string Comment;

		public bool CanContinue;

		public SigningContext()
		{
			// -1 marks a result that has not been set yet. CanContinue starts true, and OutputFile
			// and Comment stay null until assigned.
			ResultCode = -1;
			ResultMessage = null;
			Details = null;
			Report = null;
			PdfDocument = null;
			CanContinue = true;
		}

		public string InputFile
		{
			get
			{
				if (Request != null)
				{
					return Request.InputFile;
				}
				return null;
			}
		}

		public DocumentSigningParams SigningParams
		{
			get
			{
				if (Request != null)
				{
					return Request.SigningParams;
				}
				return null;
			}
		}

		public bool Flag
		{
			get
			{
				if (Request != null)
				{
					return Request.Flag;
				}
				return false;
			}
		}

		public string Tag
		{
			get
			{
				if (Request != null)
				{
					return Request.Tag;
				}
				return null;
			}
		}
	}
}
