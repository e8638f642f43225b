using System;
using System.Xml;
using QuameLor.Core;
using QuameLor.ISDS;

namespace DocumentSigning {
	/// <summary>
	/// Describes a local file to attach. Whether it can be sent is decided once, in the
	/// constructor, and reported by IsValid.
	/// </summary>
	public class AttachedFile {

		#region PROPERTIES

		private readonly bool valid;
		public string FilePath;
		public long FileSize;
		public string MimeType;
		public string FileName;
		public string Description;
		public string Reference;
		public bool IsEmbedded;
		// ZIP archive properties
		private ZipPackageInspector zipInfo;
		private bool isContainer;
		public ZipPackageInspector ZipInfo {
			get {
				return zipInfo;
			}
			private set {
				zipInfo = value;
			}
		}
		public string TypeLabel {
			get {
				return "";
			}
		}
		public bool IsContainer {
			get {
				return isContainer;
			}
			private set {
				isContainer = value;
			}
		}

		#endregion /PROPERTIES

		#region FUNCTIONS

		/// <summary>
		/// Any exception is logged and not rethrown, so the object stays invalid. It becomes valid
		/// only when the extension maps to a MIME type and, for container extensions, inspection
		/// reports no error.
		/// </summary>
		public AttachedFile( string path ) {
			try {
				System.IO.FileInfo fileInfo = new System.IO.FileInfo( path );
				FileSize = fileInfo.Length; // file size in bytes
				// Local filesystem path and filename
				FilePath = path;
				// Remote filename
				FileName = Util.ExtractFileName( path, true, "" );
				// File extension
				string extension = Util.ExtractExtension( path, false ).ToLower();
				// Mime type
				string mimeType = MimeTypes.GetMimeType( extension );
				// Check if the file is acceptable
				if ( null != mimeType ) {
					MimeType = mimeType;
					// Check for ZIP signature container
					if ( Util.IsContainerExtension( extension ) ) {
						IsContainer = true;
						// With container validation disabled, a container file is rejected
						// outright rather than accepted unchecked.
						if ( IsdsService.IsContainerValidationEnabled ) {
							// Load signatures information for ZIP signature container
							ZipInfo = new ZipPackageInspector( path );
							// Check if it is a valid ZIP signature container
							if ( !ZipInfo.HasNoError ) {
								// Returning here leaves valid false while MimeType, IsContainer
								// and ZipInfo stay set.
								return;
							}
						} else {
							Logger.Log( "Disabled security contraint: either disable it or restart client as administrator", Logger.Verbosity.NORMAL );
							return;
						}
					}
					valid = true;
				}
			} catch ( Exception ex ) {
				Logger.Log( "Error parsing resource : " + ex.ToString(), Logger.Verbosity.NORMAL );
			}
		}

		public override string ToString() {
			return FileName + " [" + MimeType;
		}

		/// <summary>
		/// Test validity of file object 
		/// </summary>
		/// <returns>True if OK, False otherwise</returns>
		public bool IsValid() {
			return valid;
		}

		/// <summary>
		/// Type and FileName attributes are always written. DocDescr and MetaHash are left out when
		/// their values are null or whitespace.
		/// </summary>
		public XmlElement ToXmlElement( XmlDocument document ) {
			XmlElement fileNode = IsdsService.CreateXmlElement( document, "File" );
			fileNode.SetAttribute( "Type", Util.StringOrEmpty( MimeType ) );
			fileNode.SetAttribute( "FileName", Util.StringOrEmpty( FileName ) );
			if ( !String.IsNullOrWhiteSpace( Description ) ) {
				fileNode.SetAttribute( "DocDescr", Description );
			}
			if ( !String.IsNullOrWhiteSpace( Reference ) ) {
				fileNode.SetAttribute( "MetaHash", Reference );
			}
			return fileNode;
		}

		#endregion /FUNCTIONS
	}
}
