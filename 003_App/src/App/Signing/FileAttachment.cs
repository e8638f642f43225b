namespace App.Signing
{
    /// <summary>
    /// Reuses EnvelopeInfo fields: Size holds the byte length, Identifier the full path, Sender the
    /// file name and Subject the MIME type.
    /// </summary>
    public class FileAttachment : EnvelopeInfo
    {
        private readonly bool isValid;

        private ZipArchiveInspector zipInfo;

        /// <summary>Returns metadata about the container file, NULL if this attachment is not a container.</summary>
        public ZipArchiveInspector ZipInfo
        {
            get { return zipInfo; }
            private set { zipInfo = value; }
        }

        private bool isContainer;

        /// <summary>True if this file has extension of a container, e.g. .ZIP.</summary>
        public bool IsContainer
        {
            get { return isContainer; }
            private set { isContainer = value; }
        }

        public string Label2;

        public string Note;

        /// <summary>Has the document been signed.</summary>
        public bool IsSigned;

        /// <summary>
        /// Constructor that assumes that the file exists.
        /// </summary>
        /// <param name="filePath">Fully qualified path to a file to be attached.</param>
        public FileAttachment( string filePath )
        {
            // Any exception, such as a missing or locked file, is logged. isValid then stays
            // false, and fields assigned before the failure keep their values.
            try {
                // Size of the file in bytes.
                System.IO.FileInfo fileInfo = new System.IO.FileInfo( filePath );
                Size = fileInfo.Length;

                // Absolute path to the file on local hard drive.
                Identifier = filePath;

                // Filename.
                Sender = QuameLor.Core.Util.ExtractFileName( filePath, true, "" );

                // MIME type.
                string extension = QuameLor.Core.Util.ExtractExtension( filePath, false ).ToLower();
                string mimeType = QuameLor.Core.MimeTypeMap.GetMimeType( extension, QuameLor.Core.MimeTypeMap.Mode.General );

                // An extension with no known MIME type leaves Subject unset and the attachment
                // invalid.
                if( mimeType != null ) {
                    Subject = mimeType;

                    // Is this attachment a ZIP file?
                    if( QuameLor.Core.Util.IsContainerExtension( extension ) ) {
                        IsContainer = true;

                        // When IsdsClient is disabled, a container is logged and rejected without
                        // being inspected.
                        if( IsdsClient.IsEnabled ) {
                            ZipInfo = new ZipArchiveInspector( filePath );
                            if( !ZipInfo.HasError ) {
                                return;
                            }
                        }
                        else {
                            QuameLor.Core.Logging.Logger.Log( StringTable.GetString2( 356202 ), QuameLor.Core.Logging.Logger.Verbosity.Error );
                            return;
                        }
                    }

                    // Reached only when a MIME type was found.
                    isValid = true;
                }
            }
            catch( System.Exception err ) {
                QuameLor.Core.Logging.Logger.Log( StringTable.GetString2( 356309 ) + err.ToString(), QuameLor.Core.Logging.Logger.Verbosity.Error );
            }
        }

        public override string ToString()
        {
            // Gives the file name followed by the MIME type, joined by a StringTable separator.
            return Sender + StringTable.GetString2( 356149 ) + Subject;
        }

        /// <summary>
        /// False whenever the constructor threw or found no MIME type.
        /// </summary>
        public bool IsValid()
        {
            return isValid;
        }

        /// <summary>
        /// Retrieves this object in the form of XML element.
        /// </summary>
        /// <param name="document">The owner document required by the DOM (Document Object Model).</param>
        /// <returns>The instance of Document Attachment object of the XML subtree of the Data Message.</returns>
        public System.Xml.XmlElement ToXml( System.Xml.XmlDocument document )
        {
            // Subject and Sender are always written, as empty strings when null. Label2 and Note
            // are written only when they hold non-whitespace text.
            System.Xml.XmlElement element = IsdsClient.CreateWrapperElement( document, StringTable.GetString2( 311655 ) );
            element.SetAttribute( StringTable.GetString2( 332305 ), QuameLor.Core.Util.StringOrEmpty( Subject ) );
            element.SetAttribute( StringTable.GetString2( 311668 ), QuameLor.Core.Util.StringOrEmpty( Sender ) );
            
            if( !string.IsNullOrWhiteSpace( Label2 ) ) {
                element.SetAttribute( StringTable.GetString2( 356156 ), Label2 );
            }

            if( !string.IsNullOrWhiteSpace( Note ) ) {
                element.SetAttribute( StringTable.GetString2( 356177 ), Note );
            }

            return element;
        }
    }
}
