/*
 * Holds a document's encryption settings and permission flags, and answers whether each protected
 * action is allowed. Mode says what saving should do with security (keep, set or remove), and
 * UseSecurity combines it with IsSecured. Reset supplies the unsecured defaults, with every
 * permission granted and owner access; both the parameterless constructor and copying from null
 * end up there. The Can* checks read a permission flag only for a secured document opened without
 * owner rights, and HasForbiddenActions folds all seven checks into one answer.
 */
namespace QuameLor.Core
{
    public class DocumentSecurity
    {
        public enum eMode { Keep = 0, Set, Remove };

        public bool IsSecured;
        public eMode Mode;
        public PDFEncryptAlg encAlgorithm;
        public string UserPass;
        public string OwnerPass; 
        public bool bAllowPrint;
        public bool bAllowModify;
        public bool bAllowExtract;
        public bool bAllowAnnotModification;
        public bool bAllowFillForms;
        public bool bAllowAccessSupport;
        public bool bAllowAssembleDoc;

        /// <summary>
        /// When true, every Can* check returns true whatever the permission flags say.
        /// </summary>
        public bool IsOwner;
        public bool HasUserPass;
        public bool HasOwnerPass;

        /// <summary>
        /// True when Set is requested, or when the document is already secured and Keep leaves it
        /// so; Remove always gives false, e.g. IsSecured=true with Mode=Remove gives false.
        /// </summary>
        public bool UseSecurity
        {
            get { return (Mode == eMode.Set || (IsSecured && Mode == eMode.Keep)); }
        }

        /// <summary>
        /// Starts empty and every assignment goes through Util.StringOrEmpty in the setter below.
        /// </summary>
        private string _openPass = string.Empty;

        public string OpenPass
        {
            get
            {
                return _openPass;
            }
            set
            {
                _openPass = Util.StringOrEmpty(value);
            }
        }

        /// <summary>
        /// Util.CheckInitialized runs before any field is given its default by Reset.
        /// </summary>
        public DocumentSecurity()
        {
            Util.CheckInitialized();
            Reset();
        }

        /// <summary>
        /// Copies every field one by one; a null source leaves the new instance with the Reset
        /// defaults.
        /// </summary>
        public DocumentSecurity(DocumentSecurity sec)
        {
            if (sec == null)
            {
                Reset();
                return;
            }

            Mode = sec.Mode;
            IsSecured = sec.IsSecured;
            encAlgorithm = sec.encAlgorithm;
            UserPass = sec.UserPass;
            OwnerPass = sec.OwnerPass;
            // Goes through the OpenPass setter, so the copied value passes through
            // Util.StringOrEmpty like any other assignment.
            OpenPass = sec.OpenPass;
            bAllowPrint = sec.bAllowPrint;
            bAllowModify = sec.bAllowModify;
            bAllowExtract = sec.bAllowExtract;
            bAllowAnnotModification = sec.bAllowAnnotModification;
            bAllowFillForms = sec.bAllowFillForms;
            bAllowAccessSupport = sec.bAllowAccessSupport;
            bAllowAssembleDoc = sec.bAllowAssembleDoc;
            IsOwner = sec.IsOwner;
            HasUserPass = sec.HasUserPass;
            HasOwnerPass = sec.HasOwnerPass;
        }

        /// <summary>
        /// Compares field by field and stops at the first difference. This is an overload, not an
        /// override of Object.Equals, so it is chosen only when the argument is typed as
        /// DocumentSecurity.
        /// </summary>
        public bool Equals(DocumentSecurity sec)
        {
            if (sec == null)
                return false;

            if (Mode != sec.Mode)
                return false;

            if (IsSecured != sec.IsSecured)
                return false;

            if (encAlgorithm != sec.encAlgorithm)
                return false;

            // A password pair is compared, ordinally, only when both sides are non-null; if either
            // side is null the pair counts as matching, e.g. UserPass null against "abc" passes
            // this check.
            if (UserPass != null && sec.UserPass != null && !UserPass.Equals(sec.UserPass)) return false;
            if (OwnerPass != null && sec.OwnerPass != null && !OwnerPass.Equals(sec.OwnerPass)) return false;
            if (OpenPass != null && sec.OpenPass != null && !OpenPass.Equals(sec.OpenPass)) return false;

            if (bAllowPrint != sec.bAllowPrint)
                return false;

            if (bAllowModify != sec.bAllowModify)
                return false;

            if (bAllowExtract != sec.bAllowExtract)
                return false;

            if (bAllowAnnotModification != sec.bAllowAnnotModification)
                return false;

            if (bAllowFillForms != sec.bAllowFillForms)
                return false;

            if (bAllowAccessSupport != sec.bAllowAccessSupport)
                return false;

            if (bAllowAssembleDoc != sec.bAllowAssembleDoc)
                return false;

            if (IsOwner != sec.IsOwner)
                return false;

            if (HasUserPass != sec.HasUserPass)
                return false;

            if (HasOwnerPass != sec.HasOwnerPass)
                return false;

            return true;
        }

        /// <summary>
        /// The defaults describe an unsecured document: Keep mode, unknown algorithm, empty
        /// passwords, all seven permissions granted and owner access.
        /// </summary>
        public void Reset()
        {
            Mode = eMode.Keep;
            IsSecured = false;
            encAlgorithm = PDFEncryptAlg.ENC_ALG_UNKNOWN;
            UserPass = OwnerPass = "";
            OpenPass = "";
            bAllowPrint = bAllowModify = bAllowExtract = bAllowAnnotModification = bAllowFillForms = bAllowAccessSupport = bAllowAssembleDoc = true;
            IsOwner = true;
            HasUserPass = false;
            HasOwnerPass = false;
        }

        /// <summary>
        /// True if any of the seven checks is false. Each check returns true unless the document is
        /// secured and not opened as owner, so this is always false for unsecured or owner-opened
        /// documents.
        /// </summary>
        public bool HasForbiddenActions()
        {
            return !CanPrint() || !CanModify() || !CanExtract()
                || !CanModifyAnnots() || !CanFillForms()
                || !CanAccessSupport() || !CanAssembleDoc();
        }

        /// <summary>
        /// The flag counts only when the document is secured and opened without owner rights;
        /// otherwise the action is allowed. The six checks below follow the same pattern, each with
        /// its own flag.
        /// </summary>
        public bool CanPrint()
        {
            if (IsSecured && !IsOwner)
                return bAllowPrint;
            return true;
        }

        public bool CanModify()
        {
            if (IsSecured && !IsOwner)
                return bAllowModify;
            return true;
        }

        public bool CanExtract()
        {
            if (IsSecured && !IsOwner)
                return bAllowExtract;
            return true;
        }

        public bool CanModifyAnnots()
        {
            if (IsSecured && !IsOwner)
                return bAllowAnnotModification;
            return true;
        }

        public bool CanFillForms()
        {
            if (IsSecured && !IsOwner)
                return bAllowFillForms;
            return true;
        }

        public bool CanAccessSupport()
        {
            if (IsSecured && !IsOwner)
                return bAllowAccessSupport;
            return true;
        }

        public bool CanAssembleDoc()
        {
            if (IsSecured && !IsOwner)
                return bAllowAssembleDoc;
            return true;
        }
    }
}
