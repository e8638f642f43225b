using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Properties;
using Newtonsoft.Json.Linq;
using SBConstants;
using SBUtils;
using SBX509;


namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
	/// <summary>
	/// Represents a single work element for invoking of the certificate chooser, from the customized URL scheme
	/// </summary>
	public class WebAPIChooseCertData : WebAPIData
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the WebAPIChooseCertData from the Xml element <paramref name="task"/>
		/// </summary>
		/// <param name="task">Xml element for parsing</param>
		/// <param name="isPartOfBatch">True if this instance is part of batch, false otherwise</param>
		/// <param name="parent">Batch data instance parent</param>
		public WebAPIChooseCertData(XmlElement task, bool isPartOfBatch, WebAPIBatchData parent)
		: base(task, isPartOfBatch, parent)
		{
            // Output parsing runs before the format element is read, so OutputInJSON, set here, is
            // the final value.
            ParseOutput(true);
            var outputElem = task.GetFirstChildWithName("ChooseCertOutput");
            if (outputElem != null)
            {
                string outputFormat = outputElem.GetAttribute("format");
                // Any format other than JSON, or a missing attribute, leaves the output as XML.
                OutputInJSON = Consts.CustomURL.OUTPUT_FORMAT_JSON.Equals(outputFormat, System.StringComparison.OrdinalIgnoreCase);
            }

            var revElem = task.GetFirstChildWithName(Consts.CustomURL.ELEMENT_REVOCATION_SETTINGS);
            if (revElem != null)
            {
                // Revocation settings stay null when the request has no such element.
                RevocationCheckSettings = new RevocationCheckSettingsOverride(revElem);
            }

        }
		#endregion Constructor

		#region Public instance properties
        public RevocationCheckSettingsOverride RevocationCheckSettings { get; private set; }
        public bool OutputInJSON { get; private set; }
        #endregion Public instance properties

        #region Public instance methods
        public override void Download()
		{

		}


		public override void ReleaseData()
		{

		}

        #endregion Public instance methods

        #region Protected instance methods

        protected override bool CheckNoGUICompliance()
        {
            // Choosing a certificate always needs the GUI, so this request is never
            // NoGUI-compliant.
            NoGUICompliant = false;
            return NoGUICompliant;
        }

        #endregion Protected instance methods

        #region Event Processing Methods

        public override WebAPIBackgroundTaskResult PrepareForProcessing()
		{
			// No background task is prepared for this request.
			return null;
		}

		#endregion Event Processing Methods
	}

	#region Xml Response Data Classes

	[XmlRoot("ChooseCertResponse", Namespace = "", IsNullable = false)]
	public class WebAPIChooseCertResponseData
	{
        public WebAPIChooseCertResponseData()
        {

        }

        /// <summary>
        /// Specifies the result of the GUI certificate chooser.
        /// </summary>
        [XmlAttribute]
		public string Result;
        /// <summary>
        /// Gets or sets the certificate.
        /// </summary>
        [XmlElement(IsNullable = false)]
		public string Certificate;
        /// <summary>
        /// Gets or sets the certificate unique ID.
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CertID;

        /// <summary>
        /// Result always records the dialog outcome; Certificate and CertID stay null when no
        /// certificate was chosen.
        /// </summary>
        public void Set(DialogResult dialogResult, TElX509Certificate certificate)
        {
            Result = dialogResult.ToString();
            if (certificate != null)
            {
                // Holds the certificate's binary form in Base64 so it fits in an XML or JSON text
                // field.
                Certificate = Convert.ToBase64String(certificate.CertificateBinary);
                CertID = certificate.CreateCertificateID();
            }
        }
	}

	#endregion Xml Response Data Classes
}
