/*
 * Bundles the inputs of one conversion and signing run: the paths, the conversion options, the
 * signing parameters and how the run was started. The paths and the two origin flags have private
 * setters, so they are fixed by the constructor. Options, SigningParams, Flag and Tag are public
 * fields that callers can change later.
 */
using QuameLor.Core;
using QuameLor.LTDService;

namespace DocumentSigning {
	public class ConversionRequest
	{
		private string inputFile;
		private string sourceFile;
		private string fileName;
		public ConvertOptions Options;
		public DocumentSigningParams SigningParams;
		public bool Flag;
		public string Tag;
		private bool calledFromCommandLine;
		private bool usingPdfFromViewer;
		public ConversionRequest(string inputFile, string source, string fileName, ConvertOptions convertOptions, DocumentSigningParams documentSigningParams, bool calledFromCommandLine, bool usingPDFFromViewer)
		{
			InputFile = inputFile;
			SourceFile = source;
			// When no name is passed, it comes from the source path or, failing that, the input
			// path. For example, with fileName and source empty and inputFile inside the temp
			// folder, a prefix match on the temp folder path gives the default name carrying the
			// input file's extension.
			if (!string.IsNullOrWhiteSpace(fileName))
			{
				FileName = fileName;
			}
			else
			{
				string text = ((!string.IsNullOrEmpty(source)) ? source : inputFile);
				if (text != null && text.StartsWith(Util.GetTempFolder()))
				{
					FileName = Util.ChangeExtension(UiMessages.Default_FileName, Util.ExtractExtension(text));
				}
				else
				{
					FileName = Util.ExtractFileName(text);
				}
			}
			Options = convertOptions;
			SigningParams = documentSigningParams;
			CalledFromCommandLine = calledFromCommandLine;
			UsingPDFFromViewer = usingPDFFromViewer;
		}

		public string InputFile
		{
			get
			{
				return inputFile;
			}
			private set
			{
				inputFile = value;
			}
		}

		public string SourceFile
		{
			get
			{
				return sourceFile;
			}
			private set
			{
				sourceFile = value;
			}
		}

		public string FileName
		{
			get
			{
				return fileName;
			}
			private set
			{
				fileName = value;
			}
		}

		public bool CalledFromCommandLine
		{
			get
			{
				return calledFromCommandLine;
			}
			private set
			{
				calledFromCommandLine = value;
			}
		}

		public bool UsingPDFFromViewer
		{
			get
			{
				return usingPdfFromViewer;
			}
			private set
			{
				usingPdfFromViewer = value;
			}
		}
	}
}
