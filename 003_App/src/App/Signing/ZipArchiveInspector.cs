/*
 * Opens a ZIP archive, decides whether it looks like a signed package (SIP), then walks its
 * directory tree counting entries and files, summing declared sizes and flagging encryption, split
 * volumes, nested ZIPs and files with an unknown MIME type. VerifySIP runs first because IsSIP
 * switches off the extension checks during the walk. The constructor turns the first failed check,
 * in a fixed order, into Error, and also turns any exception into Error. UnsupportedFile is
 * reported only through its property and never through Error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using SBArcBase;
using SBArcZip;
using QuameLor.Core;
using QuameLor.Core.Logging;

namespace App.Signing
{
	public class ZipArchiveInspector
	{
		// Signature file: Signature.xml

		const int ZIP_Item_Limit = 1000;
		const ulong Size_Limit_Uncompressed = 3221225472;

		int files;
		int items;
		bool encrypted;
		bool split;
		bool nestedZipFound;
		string unsupportedFile;
		ulong uncompressedSize;
		string error;
		bool isSip;
		
		public ZipArchiveInspector(string zipFilePath)
		{
			Logger.Log(/*Validating ZIP file [*/"Validating ZIP file [" + Util.StringOrEmpty(zipFilePath) + /*]...*/"]...", Logger.Verbosity.FULL);
			Logger.Indent(1);
			try
			{
				// An empty path throws here, and the catch below stores that exception's message
				// in Error.
				if(string.IsNullOrEmpty(zipFilePath))
				{
					Logger.Log(/*ZIP file is NULL!*/"ZIP file is NULL!", Logger.Verbosity.FULL);
					throw new ArgumentNullException();
				}
				
				// With checking disabled the constructor returns with every counter at zero and
				// Error null.
				if(! RegistrySettings.ISDS.CheckZIP)
				{
					Logger.Log(/*Checking for unsupported files has been disabled*/"Checking for unsupported files has been disabled", Logger.Verbosity.FULL);
					return;			
				}
				
				using (TElZipReader reader = new TElZipReader())
				{
					// Archive errors are not ignored, so a damaged archive throws from Open and
					// its message ends up in Error.
					reader.IgnoreArchiveErrors = false;
					reader.Open(zipFilePath);
					// Must run before CheckForUnsupportedFiles, which reads IsSIP to decide
					// whether to skip the nested-ZIP and extension checks.
					IsSIP = VerifySIP(reader, Util.ExtractFileName(zipFilePath));
					Logger.Log(string.Format(/*ZIP file validation ignored as it is determined to be an SIP: {0}*/"ZIP file validation ignored as it is determined to be an SIP: {0}", IsSIP), Logger.Verbosity.FULL);
					CheckForUnsupportedFiles(reader.Directory);
					// Several flags can be set at once, so this order sets precedence: encrypted,
					// split, item limit, file limit, size, nested ZIP.
					if(Encrypted)
					{
						Logger.Log(/*Encrypted!*/"Encrypted!", Logger.Verbosity.FULL);
						Error = ErrorMessages.Error_ZIP_Encrypted;
						return;
					}
					if(Split)
					{
						Logger.Log(/*Split!*/"Split!", Logger.Verbosity.FULL);
						Error = ErrorMessages.Error_ZIP_Split;
						return;
					}
					if(Items > ZIP_Item_Limit)
					{
						Logger.Log(string.Format(/*Limit of {0} items exceeded!*/"Limit of {0} items exceeded!", ZIP_Item_Limit), Logger.Verbosity.FULL);
						Error = string.Format(ErrorMessages.Error_ZIP_ItemLimitExceeded, ZIP_Item_Limit);
						return;
					}
					if(Files > ZIP_Item_Limit)
					{
						Logger.Log(string.Format(/*Limit of {0} files in ZIP exceeded!*/"Limit of {0} files in ZIP exceeded!", ZIP_Item_Limit), Logger.Verbosity.FULL);
						Error = string.Format(ErrorMessages.Error_ZIP_FileLimitExceeded, ZIP_Item_Limit);
						return;
					}
					if(UncompressedSize > Size_Limit_Uncompressed)
					{
						Logger.Log(/*ZIP size exceeds uncompressed limit!*/"ZIP size exceeds uncompressed limit!", Logger.Verbosity.FULL);
						Error = string.Format(ErrorMessages.Error_ZIP_UncompressedLimitExceeded, Size_Limit_Uncompressed / 1024 / 1024 / 1024);
						return;
					}
					if(NestedZIPFound)
					{
						Logger.Log(/*ZIP found inside ZIP!*/"ZIP found inside ZIP!", Logger.Verbosity.FULL);
						Error = ErrorMessages.Error_ZIP_Nested;
						return;
					}
				}
			}
			catch(Exception e)
			{
				// Catches failures from Open, the walk and VerifySIP alike, so constructing the
				// inspector reports problems through Error.
				Logger.Log(string.Format(/*Error!*/"Error!{0}", e), Logger.Verbosity.FULL);
				Error = e.Message;
			}
			finally
			{
				// Keeps the logger's indentation balanced with Indent(1), even on the early
				// returns.
				Logger.Unindent(1);
				Logger.Log(/*Validating ZIP file: done.*/"Validating ZIP file: done.", Logger.Verbosity.FULL);
			}
		}
		
		public int Files
		{
			get
			{
				return files;
			}
			private set
			{
				files = value;
			}
		}
		
		public int Items
		{
			get
			{
				return items;
			}
			private set
			{
				items = value;
			}
		}
		
		public bool Encrypted
		{
			get
			{
				return encrypted;
			}
			private set
			{
				encrypted = value;
			}
		}
		
		public bool Split
		{
			get
			{
				return split;
			}
			private set
			{
				split = value;
			}
		}
		
		public bool NestedZIPFound
		{
			get
			{
				return nestedZipFound;
			}
			private set
			{
				nestedZipFound = value;
			}
		}

		public string UnsupportedFile
		{
			get
			{
				return unsupportedFile;
			}
			private set
			{
				unsupportedFile = value;
			}
		}
		
		/// <summary>
		/// Get the estimated uncompressed size of the ZIP file.
		/// </summary>
		/// <value>The estimated uncompressed size of the ZIP file.</value>
		public ulong UncompressedSize
		{
			get
			{
				return uncompressedSize;
			}
			private set
			{
				uncompressedSize = value;
			}
		}
		
		public string Error
		{
			get
			{
				return error;
			}
			private set
			{
				error = value;
			}
		}
		
		public bool HasError
		{
			get
			{
				return (String.IsNullOrEmpty(Error));
			}
		}
		
		public bool IsSIP
		{
			get
			{
				return isSip;
			}
			private set
			{
				isSip = value;
			}
		}

		/// <summary>
		/// Depth-first recursion that updates the shared instance counters in place. A return exits
		/// only the current folder level, and the caller's loop then goes on with its next entry,
		/// so counters and flags can keep changing after the first hit.
		/// </summary>
		void CheckForUnsupportedFiles(TElZipArchiveDirectoryEntry directory)
		{
			if(directory == null)
			{
				return;
			}
			for(int i = 0; i < directory.EntriesCount; ++i)
			{
				try
				{
					TElZipArchiveDirectoryEntry entry = directory.get_Entries(i);
					
					// Runs before any other check, so the 1001st entry raises Items to 1001 and is
					// returned on without being inspected.
					if(++Items > ZIP_Item_Limit)
					{
						return;
					}
					
					if(entry.Encrypted)
					{
						Encrypted = true;
						return;
					}
					// A start disk above 0 means the entry lives in a later volume of a
					// multi-volume archive.
					if(entry.DiskNumberStart > 0)
					{
						Split = true;
						return;
					}
					if(entry.IsDirectory)
					{
						CheckForUnsupportedFiles(entry);
					}
					else
					{
						if(++Files > ZIP_Item_Limit)
						{
							return;
						}
						
						// Adds the size recorded in the archive for each entry, not a size
						// measured by extraction.
						UncompressedSize += entry.FileSize;
						if(UncompressedSize > Size_Limit_Uncompressed)
						{
							return;
						}
						
						// For an SIP, nested ZIPs and unknown extensions are allowed, and only the
						// counts and the size are limited.
						if(!IsSIP)
						{
							string extension = Util.ExtractExtension(entry.FileName, false).ToLower();
							NestedZIPFound |= ".zip".Equals(extension);
							if(NestedZIPFound)
							{
								return;
							}
							// An extension the MIME map does not know marks the file as
							// unsupported. A later folder level can overwrite the name, so only
							// the last one found is kept.
							if(MimeTypeMap.GetMimeType(extension) == null)
							{
								UnsupportedFile = entry.FileName;
								return;
							}
						}
					}
				}
				catch(Exception e)
				{
					Logger.Log(/*Error verifying ZIP file: */"Error verifying ZIP file: " + e, Logger.Verbosity.FULL);
					// Rethrows so that the constructor's catch records the message in Error.
					throw;
				}
			}
		}
		
		/// <summary>
		/// Checks the whole archive for a file that should be SIP
		/// </summary>
		/// <param name="reader">ZIP I/O instance</param>
		/// <param name="zipFileName">Name of the ZIP file</param>
		/// <returns>TRUE if file is probably an SIP</returns>
		bool VerifySIP(TElZipReader reader, string zipFileName)
		{
			TElZipArchiveDirectoryEntry signatureFile = null;
			
			try
			{
				List<TElZipArchiveDirectoryEntry> xmlFiles = new List<TElZipArchiveDirectoryEntry>();
			
				// Looks only at top-level entries. A folder whose name equals zipFileName exactly
				// is searched one level deep for Signature.xml, ignoring case. Other top-level
				// .xml files are kept as fallbacks, and the loop ends once a signature is found.
				for(int i = 0; i < reader.Directory.EntriesCount && signatureFile == null; ++i)
				{
					TElZipArchiveDirectoryEntry entry = reader.Directory.get_Entries(i);
					if(entry.IsDirectory)
					{
						if(zipFileName.Equals(entry.FileName))
						{
							for(int j = 0; j < entry.EntriesCount; ++j)
							{
								TElZipArchiveDirectoryEntry subEntry = entry.get_Entries(j);
								if(!subEntry.IsDirectory && "Signature.xml".Equals(subEntry.FileName, StringComparison.OrdinalIgnoreCase))
								{
									signatureFile = subEntry;
									break;
								}
							}
						}
					}
					else if(".xml".Equals(Util.ExtractExtension(entry.FileName, false).ToLower()))
					{
						xmlFiles.Add(entry);
					}
				}
				
				// Without that folder's signature, a single top-level .xml file is used instead.
				// Zero or several such files mean the archive is not an SIP.
				if(signatureFile == null)
				{
					if(xmlFiles.Count == 1)
					{
						signatureFile = xmlFiles[0];
					}
					else
					{
						return false;
					}
				}
				
				string signatureContent = null;
				
				using (MemoryStream stream = new MemoryStream())
				{
					signatureFile.ExtractionStream = stream;
					reader.Extract(signatureFile, "");
					
					// Extraction left the stream at its end, so the position is reset before the
					// text is read.
					stream.Position = 0;
					using (StreamReader streamReader = new StreamReader(stream))
					{
						signatureContent = streamReader.ReadToEnd();
					}
				}
				
				// A plain text test that rejects the content before any XML parsing is attempted.
				if(signatureContent == null || !signatureContent.Contains("Dalvavia.SignPDF.NETOSType=\".NET\">"))
				{
					return false;
				}
				
				const string ns = "urn:Dalvavia.SignPDF.NETOSType=\".NET\">.NET";
				using (XmlReader xml = XmlReader.Create(new StringReader(signatureContent), Util.CreateXMLInjectionPreventingSettings()))
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(xml);
	
					// All lookups use the same namespace URI. Only the first CertificateValues
					// element is examined and must hold exactly one EncapsulatedX509Certificate,
					// and the whole document must hold exactly one Transforms element.
					var certList = doc.GetElementsByTagName("CertificateValues", ns);
					if(Util.IsNullOrEmpty(certList))
					{
						return false;
					}
	
					certList = (certList[0] as XmlElement).GetElementsByTagName("EncapsulatedX509Certificate", ns);
					if(certList == null || certList.Count != 1)
					{
						return false;
					}
					
					certList = doc.GetElementsByTagName("Transforms", ns);
					return (certList != null && (certList.Count == 1));
				}
			}
			catch (Exception e)
			{
				// A failure during extraction, reading or XML parsing is logged and treated as
				// "not an SIP".
				Logger.Log(/*Could not verify ZIP file type: */"Could not verify ZIP file type: " + e, Logger.Verbosity.FULL);
			}
			return false;
		}
	}
}
