/*
 * Two BackgroundWorker DoWork handlers each take a ConvertRequest. Each yields a PDF, converted
 * through the web converter unless the case is skipped, and embeds the request's attachment list
 * into it using a sign-PDF instance. The result is a PDFDocEx placed in e.Result. One handler
 * works on bytes in memory and the other on files on disk. On failure they show their own dialogs
 * from the worker and leave e.Result null, unless a WebException's handler supplies one.
 * OnWorkerCompleted then hides the wait indicator and loads whatever document came back. Both
 * workers clear AttachementList on the shared request options and set the form's isCompressed
 * field.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows.Forms;

using QuameLor.Core;
using QuameLor.Core.DocumentModifications;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using QuameLor.Core.Subclasses;

using File = System.IO.File;

namespace App.Signing
{
	public partial class SigningForm : FormWithWait
	{
		/// <summary>
		///     Извършва реално конвертиране.
		/// </summary>
		/// <param name="sender"> Източник на събитието. Трябва да се подаде обекта, който отработва в отделна нишка. Този обект е от тип BackgroundWorker. </param>
		/// <param name="e"> Предоставя информация за операцията, която трябва да се извърши. </param>
		[Obsolete]
		private void ConvertAndSignWorker(object sender,DoWorkEventArgs e){
			// Every Indent here is balanced by the Unindent in the finally block, so early returns
			// and exceptions never leave the log indentation shifted.
			Logger.Log(StringTable.GetString2(89893),Logger.Verbosity.Fine);
			Logger.Indent();
			try{
				var request=(ConvertRequest)e.Argument;
				// A null argument shows an error and returns with e.Result unset, so
				// OnWorkerCompleted does nothing.
				if(request==null){
					Logger.Log(StringTable.GetString2(89936),Logger.Verbosity.Fine);
					var dialogResult=Util.InvokeMessageBox(this,ErrorMessages2.Error_PDFA3Object_InputProcessing,Resources.Error,
						MessageBoxButtons.OK,MessageBoxIcon.Error);
					return;
				}

				byte[] convertedBytes;
				string messages,errors;

				byte[] sourceBytes;
				// The whole input file is read into one array; its length is cast to int for the
				// read call.
				using (var stream = File.Open(request.InputFile, FileMode.Open, FileAccess.Read))
				{
					sourceBytes = new byte[stream.Length];
					stream.Read(sourceBytes, 0, (int)stream.Length);
				}
				Logger.Log(string.Format(StringTable.GetString2(89973),request.FileName,request.Options.AttachementList.Length,sourceBytes.Length),Logger.Verbosity.Fine);
				// The list is kept locally and then removed from the options, so the converter
				// gets options without attachments; the kept list is embedded later through
				// Process.
				var attachments=request.Options.AttachementList;
				request.Options.AttachementList=null;
				var convertResult=0;
				var wasConverted=false;

				// The bytes are parsed only to read XMP. isPDFA3 is true only when XMP exists, its
				// PDF/A description has full data, and its part equals the fixed table string.
				var xmp = new PDFDocEx(sourceBytes, sourceBytes.Length, null, true).GetXMP();
				bool isPDFA3;
				if (xmp == null || !xmp.PdfADesc.HasFullData())
					isPDFA3 = false;
				else
					isPDFA3 = xmp.PdfADesc.Part.Equals(StringTable.GetString2(90082));
				xmp?.Dispose();

				// Cancellation is checked before and after the conversion step; e.Cancel makes the
				// completed event report Cancelled, which OnWorkerCompleted ignores.
				if ((sender as BackgroundWorker).CancellationPending)
				{
					Logger.Log(StringTable.GetString2(90085),Logger.Verbosity.Fine);
					e.Cancel=true;
					return;
				}

				// Conforming input passes through unchanged with result 0 and empty messages;
				// wasConverted stays false, so the size log is skipped and the alternate log
				// fragment is chosen below.
				if (isPDFA3)
				{
					convertResult = 0;
					convertedBytes = sourceBytes;
					messages = errors = "";
					Logger.Log(StringTable.GetString2(90166),Logger.Verbosity.Fine);
				}
				else
				{

					Logger.Log(StringTable.GetString2(90267),Logger.Verbosity.Fine);

					// The code treats a result of 0 together with non-null output bytes as
					// success; every other combination goes to the error branch.
					convertResult =
						AppSettings.WebPdfConverter.ConvertFileEx(sourceBytes,request.FileName,request.Options,null,out convertedBytes,out messages,out errors);
					wasConverted=true;
				}
				if ((sender as BackgroundWorker).CancellationPending)
				{
					Logger.Log(StringTable.GetString2(90085),Logger.Verbosity.Fine);
					e.Cancel=true;
					return;
				}

				if (convertResult == 0 && convertedBytes != null)
				{
					if(wasConverted){
						Logger.Log(string.Format(StringTable.GetString2(90294),convertedBytes.Length),Logger.Verbosity.Fine);	
					}
					isCompressed = true;
					
					Logger.Log(StringTable.GetString2(90341),Logger.Verbosity.Fine);
					
					// The using block disposes the sign-PDF instance on every early return inside
					// it.
					using (var signPdf = Signer.CreateSignPDFInstance())
					{
						
						Logger.Log(StringTable.GetString2(90404)+(wasConverted?StringTable.GetString2(90432):StringTable.GetString2(90423))+StringTable.GetString2(90451),Logger.Verbosity.Fine);
						if (!RegistrySettings.SignPDFLogEnabled) 
							Logger.Log(StringTable.GetString2(90476),Logger.Verbosity.Fine);
						
						// The open password comes from Common.DocSecurity, or an empty string when
						// that is null.
						var openResult = signPdf.OpenMem(convertedBytes,convertedBytes.Length,Common.DocSecurity == null ? string.Empty : Common.DocSecurity.OpenPass);
						
						Logger.Log(StringTable.GetString2(90531),Logger.Verbosity.Fine);
						
						string processError;
						// All attachments are joined with a table separator into one argument; on
						// false, processError is logged and shown as dialog detail, and no result
						// is produced.
						if (!signPdf.Process(StringTable.GetString2(90584),string.Join(StringTable.GetString2(12225),attachments),"",out processError))
						{
							Logger.Log(StringTable.GetString2(90613)+processError+StringTable.GetString2(2623),Logger.Verbosity.Fine);
							var dialogResult = Util.InvokeDetailedMessage(this,ErrorMessages2.Error_Attachments_Local,ErrorMessages2.Error_Title_Processing,processError,DetailedMessageDlg.DMButtons.OK,MessageBoxIcon.Error);
							return;
						}

						Logger.Log(StringTable.GetString2(90664),Logger.Verbosity.Fine);

						
						// SaveMem's output replaces the converted bytes; a null return is treated
						// as failure.
						convertedBytes = signPdf.SaveMem();
						if (convertedBytes == null)
						{
							Logger.Log(StringTable.GetString2(90693),Logger.Verbosity.Fine);
							var dialogResult = Util.InvokeMessageBox(this,ErrorMessages2.Error_Attachments_Local,Resources.Error_Title_Processing,MessageBoxButtons.OK,MessageBoxIcon.Error);
							return;
						}
					}

					Logger.Log(StringTable.GetString2(90788),Logger.Verbosity.Fine);
					e.Result=new PDFDocEx(convertedBytes,convertedBytes.Length,null,true);
				}
				else
				{
					// errors goes through a helper that also gives a text for null, while messages
					// is formatted as it is; the dialog shows errors as its detail, and e.Result
					// stays null.
					Logger.Log(string.Format(StringTable.GetString2(90847),convertResult,Util.StringValueOrNullStr(errors),messages),Logger.Verbosity.Fine);
					var dialogResult = Util.InvokeDetailedMessage(this,ErrorMessages2.Error_PDFA3Object_Error,Resources.Error,errors,DetailedMessageDlg.DMButtons.OK,MessageBoxIcon.Error);
				}
				return;

			}catch(Exception exception){
				// A WebException's handler result becomes e.Result, so the completion handler may
				// still run with it; other exceptions show the full exception text and leave no
				// result.
				Logger.Log(StringTable.GetString2(9841)+exception.ToString(),Logger.Verbosity.Fine);
				if(exception is WebException webException){
					e.Result=HandleWebException(webException,null,Resources.Error_Title_Processing,
						string.Format(ErrorMessages2.Error_PDFA3Object_Exception,exception.Message),true);
				}else{

					Util.InvokeDetailedMessage(this,string.Format(ErrorMessages2.Error_PDFA3Object_Exception,exception.Message),Resources.Error_Title_Processing,exception.ToString(),DetailedMessageDlg.DMButtons.OK,MessageBoxIcon.Error);
				}
			}finally{
				Logger.Unindent();
				Logger.Log(StringTable.GetString2(90926),Logger.Verbosity.Fine);
			}
		}

		/// <summary>
		///     Извършва реално конвертиране.
		/// </summary>
		/// <param name="sender"> Източник на събитието. Трябва да се подаде обекта, който отработва в отделна нишка. Този обект е от тип BackgroundWorker. </param>
		/// <param name="e"> Предоставя информация за операцията, която трябва да се извърши. </param>
		private void InsertAttachmentsWorker(object sender,DoWorkEventArgs e){
			Logger.Log(StringTable.GetString2(90965),Logger.Verbosity.Fine);
			Logger.Indent();
			try{
				var request=(ConvertRequest)e.Argument;
				if(request==null){
					Logger.Log(StringTable.GetString2(89936),Logger.Verbosity.Fine);
					var dialogResult=Util.InvokeMessageBox(this,ErrorMessages2.Error_PDFA3Object_InputProcessing,Resources.Error,
						MessageBoxButtons.OK,MessageBoxIcon.Error);
					return;
				}

				string convertedFile,messages,errors;


				// This file-based variant only takes the input size from disk and never loads the
				// file into memory.
				var inputLength=new FileInfo(request.InputFile).Length;
				Logger.Log(string.Format(StringTable.GetString2(91022),request.InputFile,request.Options.AttachementList.Length,inputLength),Logger.Verbosity.Fine);
				var attachments=request.Options.AttachementList;
				request.Options.AttachementList=null;
				var convertResult=0;
				var wasConverted=false;
				
				// With ShowProgress set, conversion is skipped and the input path itself is used
				// as the converted file.
				if (request.ShowProgress)
				{
					Logger.Log(StringTable.GetString2(91125),Logger.Verbosity.Fine);
					if(request.KeepTempFiles){
						Logger.Log(StringTable.GetString2(91238),Logger.Verbosity.Fine);
						//Премахва електронните подписи.
						try
						{
							// The input is opened read-write with the request's open password, and
							// its signatures are removed in place; failures are only logged and
							// processing continues.
							using (TElPDFDocumentEx pdfDocument = new TElPDFDocumentEx(request.InputFile,request.Options?.Security?.OpenPasswordPlaintext, System.IO.FileAccess.ReadWrite))
							{
								pdfDocument.RemoveSignatures();
								pdfDocument.Close(true);
							}
						}
						catch (Exception ex)
						{
							Logger.Log(StringTable.GetString2(91359)+ex.Message+StringTable.GetString2(37530),Logger.Verbosity.Fine);
						}
					}
					convertedFile=request.InputFile;
					messages=errors="";
				}
				else
				{
					Logger.Log(StringTable.GetString2(91547),Logger.Verbosity.Fine);
					UpdateWaitMessage(ErrorMessages2.Message_Wait_Converting_PDFA3);
					// ConvertFile returns the output location through convertedFile; the same
					// 0-and-non-null test below decides success.
					convertResult =
						AppSettings.WebPdfConverter.ConvertFile(request.InputFile,request.FileName,request.Options,out convertedFile,out messages,out errors);
					wasConverted=true;
				}
				// In this variant cancellation is checked only once, after the conversion step.
				if ((sender as BackgroundWorker).CancellationPending)
				{
					Logger.Log(StringTable.GetString2(90085),Logger.Verbosity.Fine);
					e.Cancel=true;
					return;
				}

				if (convertResult == 0 && convertedFile != null)
				{
					UpdateWaitMessage(ErrorMessages2.Message_Wait_InsertingAttachments);

					var convertedLength=new FileInfo(convertedFile).Length;
					if(wasConverted){
						Logger.Log(string.Format(StringTable.GetString2(91576),convertedLength),Logger.Verbosity.Fine);	
					}
					isCompressed = true;
					
					Logger.Log(StringTable.GetString2(90341),Logger.Verbosity.Fine);
					
					using (var signPdf = Signer.CreateSignPDFInstance())
					{
						
						Logger.Log(StringTable.GetString2(91665)+(wasConverted?StringTable.GetString2(90432):StringTable.GetString2(90423))+StringTable.GetString2(90451),Logger.Verbosity.Fine);
						if (!RegistrySettings.SignPDFLogEnabled) 
							Logger.Log(StringTable.GetString2(91682),Logger.Verbosity.Fine);
						
						var openResult=signPdf.Open(convertedFile,Common.DocSecurity == null ? string.Empty : Common.DocSecurity.OpenPass);
						
						Logger.Log(StringTable.GetString2(91735),Logger.Verbosity.Fine);
						
						string processError;
						if (!signPdf.Process(StringTable.GetString2(90584),string.Join(StringTable.GetString2(12225),attachments),"",out processError))
						{
							Logger.Log(StringTable.GetString2(91786)+processError+StringTable.GetString2(2623),Logger.Verbosity.Fine);
							var dialogResult = Util.InvokeDetailedMessage(this,ErrorMessages2.Error_Attachments_Local,ErrorMessages2.Error_Title_Processing,processError,DetailedMessageDlg.DMButtons.OK,MessageBoxIcon.Error);
							return;
						}

						Logger.Log(StringTable.GetString2(91835),Logger.Verbosity.Fine);
						// Save writes back to convertedFile; in the ShowProgress branch that is
						// the request's input file, so the input is changed on disk.
						if (!signPdf.Save(convertedFile))
						{
							Logger.Log(StringTable.GetString2(91862),Logger.Verbosity.Fine);
							var dialogResult = Util.InvokeMessageBox(this,ErrorMessages2.Error_Attachments_Local,Resources.Error_Title_Processing,MessageBoxButtons.OK,MessageBoxIcon.Error);
							return;
						}
					}


					Logger.Log(StringTable.GetString2(91951),Logger.Verbosity.Fine);

					// The new document points at the processed file and the request's source file,
					// and is shown under request.FileName.
					var newDocument=new PDFDocEx(convertedFile,request.SourceFile,true)
					{
						DisplayName=request.FileName
					};
					// Viewer-based requests inherit the current document's attributes; a
					// conversion modification is recorded only if conversion ran, and the
					// attachment count modification is always added.
					if(request.UsingPDFFromViewer){
						newDocument.CopyAttributes(CurrentDocument);
						if (wasConverted)
							newDocument.AddModification(new ConversionModification(request.Options.PdfFormat.ToString()));
					}
					newDocument.AddModification(new AddAttachmentModification(attachments.Length));
					
					e.Result = newDocument;

				}else{
					// Both errors and messages are null-guarded here before logging; the user sees
					// errors as detail and e.Result stays null.
					Logger.Log(string.Format(StringTable.GetString2(92008),convertResult,Util.StringValueOrNullStr(errors),Util.StringValueOrNullStr(messages)),Logger.Verbosity.Fine);
					var dialogResult = Util.InvokeDetailedMessage(this,ErrorMessages2.Error_PDFA3Object_Error,Resources.Error,errors,DetailedMessageDlg.DMButtons.OK,MessageBoxIcon.Error);
				}
				return;

			}catch(Exception exception){
				Logger.Log(StringTable.GetString2(9841)+exception.ToString(),Logger.Verbosity.Fine);
				if(exception is WebException webException){
					e.Result=HandleWebException(webException,null,Resources.Error_Title_Processing,
						string.Format(ErrorMessages2.Error_PDFA3Object_Exception,exception.Message),true);
				}else{
					Util.InvokeDetailedMessage(this,string.Format(ErrorMessages2.Error_PDFA3Object_Exception,exception.Message),Resources.Error_Title_Processing,exception.ToString(),DetailedMessageDlg.DMButtons.OK,MessageBoxIcon.Error);
				}
			}finally{
				Logger.Unindent();
				Logger.Log(StringTable.GetString2(92129),Logger.Verbosity.Fine);
			}
		}

		/// <summary>
		///     Събитието, което се проследява при приключване на асинхронната работа по конвертиране.
		/// </summary>
		/// <param name="sender"> Източник на събитието, този обект е от тип BackgroundWorker. </param>
		/// <param name="e">
		///     Предоставя информация за операцията, която трябва да се извърши, като
		///     RunWorkerCompletedEventArgs.Result е от тип <see cref="PDFDocEx"/>, показващ накрая успешно или неуспешно ресултата.
		/// </param>
		/// <seealso cref="System.ComponentModel.RunWorkerCompletedEventArgs" />
		private void OnWorkerCompleted(object sender,RunWorkerCompletedEventArgs e){
			// The wait indicator is hidden first, so it closes on cancellation, failure and
			// success alike.
			HideWait();
			// A null result covers every worker path that already showed its own error dialog.
			if(e==null || e.Cancelled || e.Result == null){
				return;
			}

			try
			{
				// A result that is not a PDFDocEx makes this cast throw, which lands in the catch
				// below.
				var PDFDoc = (PDFDocEx)e.Result;
				IsFresh = true;
				// The visual-signature state is reset to UNKNOWN for the new document unless it is
				// MISSING.
				if (GetVisualSignatureAwareness() != VisualSignatureAwareness.MISSING)
				{
					SetVisualSignatureAwareness(VisualSignatureAwareness.UNKNOWN);
				}

				// The source comes from the current document, or from a document created by the
				// active area tool when there is none; a null from both passes a null source.
				var PDFDocSource = CurrentDocument ?? ActiveAreaTool.CreateDocument();
				LoadDocument(PDFDoc, PDFDocSource?.Source, false, ActiveRibbon.RIBBON_TAB_NOCHANGE, false);

			} catch (Exception ex)
			{
				Logger.Log(StringTable.GetString2(92182)+ex.ToString(),Logger.Verbosity.Fine);
				// The dialog is created and shown directly with this form as owner, and the error
				// text goes to the log first.
				new DetailedMessageDlg(string.Format(ErrorMessages2.Error_PDFA3Object_Exception,ex.Message),Resources.Error_Title_Processing,ex.ToString(),DetailedMessageDlg.DMButtons.OK,MessageBoxIcon.Error).ShowDialog(this);
			}
		}
		
	}
}
