using CertificateFilters;

namespace QuameLor.Core.SignatureValidityResolvers
{
    /// <summary>
    /// State of the signature.
    /// </summary>
    public abstract class ValidationResult
    {
        /// <summary>
        /// Name, Priority and ButtonText are set through their checked setters. Construction
        /// therefore throws ValidationException on an empty name, and for custom results on a zero
        /// priority or an empty button text.
        /// </summary>
        public ValidationResult(
            string internalId,
            string name,
            eStatus status,
            int priority,
            string data,
            string buttonText)
        {
            InternalID = internalId;
            Name = name;
            Status = status;
            Priority = priority;
            // Data is virtual, so an override runs here before the derived constructor body.
            Data = data;
            ButtonText = buttonText;
        }

        /// <summary>
        /// Internal identifier, should not be translated.
        /// </summary>
        public string InternalID
        {
            get { return m_internalId; }
            private set { m_internalId = value; }
        }

        /// <summary>
        /// Gets the status of the signature signer.
        /// </summary>
        public eStatus Status { get; private set; }

        string m_buttonText = string.Empty;
        string m_name = string.Empty;
        string m_internalId;
        string m_data;
        int m_priority;

        public string Name
        {
            get { return m_name; }
            set
            {
                if (string.IsNullOrEmpty(value)) throw new ValidationException("Value cannot be null or empty");
                m_name = value;
            }
        }

        public int Priority
        {
            get { return m_priority; }
            set
            {
                // Only results that CustomValidationResultCast.TryCast accepts must have a nonzero
                // priority. For other results any value, including zero, is kept.
                if (CustomValidationResultCast.TryCast(this) != null)
                {
                    if (value == 0) throw new ValidationException("Priority cannot be zero");
                }
                m_priority = value;
            }
        }

        public string ButtonText
        {
            get { return m_buttonText; }
            set
            {
                if (CustomValidationResultCast.TryCast(this) != null)
                {
                    if (string.IsNullOrEmpty(value)) throw new ValidationException("Value cannot be null or empty");
                }
                m_buttonText = value;
            }
        }

        public virtual string Data
        {
            get { return m_data; }
            set { m_data = value; }
        }

        /// <summary>
        /// Returns Name, which is never null or empty on a constructed object.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Indeterminate comes first, so it is the default value of eStatus.
        /// </summary>
        public enum eStatus
        {
            /// <summary>
            /// Signature status is unknown. This may be the case for
            /// encapsulated, unrecognized signatures like encrypted PDF files.
            /// </summary>
            Indeterminate,
            
            /// <summary>
            /// No signature in the file.
            /// </summary>
            NotSigned,

            /// <summary>
            /// Signature is valid.
            /// </summary>
            Valid,
            
            /// <summary>
            /// Signature is invalid, see Data.
            /// </summary>
            Invalid
        }
    }
}
