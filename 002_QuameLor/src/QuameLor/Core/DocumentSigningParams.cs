using QuameLor.Core.Logging;
using Newtonsoft.Json;
using System;
using System.IO;

namespace QuameLor.Core
{
    /// <summary>
    /// Settings for one signing request. Init() sets most fields back to defaults, but
    /// DefaultFileName, Visualize, VisualizationAttributes, RequestedSigningProfileId and
    /// DefaultSigningProfileNeedsConfirmation keep their field initializers.
    /// </summary>
    public class DocumentSigningParams
    {
        public string InputFile;
        string _Source;
        
        /// <summary>
        /// whether documents opened in Word/Excel/PowerPoint are shown during the signing procedure.
        /// </summary>
        public bool ShowOfficePreview = true;
        /// <summary>
        /// Left out of JSON, so a deserialized instance has no dialog options.
        /// </summary>
        [JsonIgnore]
        public CertDlg.CertDlgOptions CertDlgOptions;

        /// <summary>
        /// for emailed and downloaded docs, that don't come with a remembered output directory
        /// </summary>
        public string DefaultSavePath;
        public string DefaultFileName;
        public bool ExitWhenFinished = false;
        public bool DeleteInputWhenFinished = false;
        public bool PromptDisplayPDFOutputInSigner = true;
        public bool WebAPI_ReturnImmediately = false;
        public bool Visualize;
        public VisualSignatureParams VisualizationAttributes;

        // Set to non-empty to force the signer to use a specific certificate with 
        // no user input.
        public SBX509.TElX509Certificate RequestedCertificate;

        // Set to non-empty to force the signer to use a specific signing profile.
        public string RequestedSigningProfileId;
        public bool DefaultSigningProfileNeedsConfirmation;
        private FileProperties _FileProps;

        public DocumentSigningParams()
        {
            // Init() clears FileProps, so FileProps has to be set after this call, never before.
            Init();
            FileProps = new FileProperties();
        }

        public DocumentSigningParams(string File, string Source = null)
        {
            // Init() runs first because it blanks InputFile and Source; the assignments below
            // would be lost if it ran after them.
            Init();
            InputFile = File;
            this.Source = Source;
            // Builds the file properties from the given path with SHA-256.
            FileProps = new FileProperties(File, HashAlg.SHA256);
        }

        /// <summary>
        /// Setter is private; the source is set in the constructor.
        /// </summary>
        public string Source { get => _Source; private set => _Source = value; }
        public FileProperties FileProps { get => _FileProps; private set => _FileProps = value; }

        private void Init()
        {
            InputFile = String.Empty;
            Source = String.Empty;
            FileProps = null;
            ShowOfficePreview = true;
            CertDlgOptions = null;
            DefaultSavePath = String.Empty;
            ExitWhenFinished = false;
            DeleteInputWhenFinished = false;
            PromptDisplayPDFOutputInSigner = true;
            WebAPI_ReturnImmediately = false;
            RequestedCertificate = null;
        }

        /// <summary>
        /// Returns true only when a non-empty path reached File.Delete without an exception. That
        /// also covers a file that was already gone. Errors are logged and give false.
        /// </summary>
        public bool DeleteInputFile()
        {
            try
            {
                if (!String.IsNullOrEmpty(InputFile))
                {
                    Logger.Log("Deleting input file", Logger.Verbosity.DEFAULT);
                    File.Delete(InputFile);
                    return true;
                }
                else return false;
            }
            catch (Exception Ex)
            {
                Logger.Log("Could not delete input file: " + Ex.ToString(), Logger.Verbosity.DEFAULT);
                return false;
            }
        }
    }
}
