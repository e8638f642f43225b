namespace QuameLor.Core
{
    /// <summary>
    /// The document security data used to add, change, or remove a security in a document.
    /// </summary>
    public class DocumentSecurity
    {
        /// <summary>
        /// Defines how a session will use the document security data
        /// </summary>
        public enum eMode
        {
            /// <summary>
            /// Keep the original document security (if any) as it is
            /// </summary>
            Keep = 0,
            /// <summary>
            /// Set or change the document security to this configuration
            /// </summary>
            Set = 1,
            /// <summary>
            /// Remove the document security
            /// </summary>
            Remove = 2
        }

        //
        // document security info
        //
        /// <summary>
        /// Tell if the document is going to be secured as a result of applying this security or is already secured
        /// </summary>
        public bool bIsSecured;

        /// <summary>
        /// Document security mode: keep, set or remove
        /// </summary>
        public eMode Mode;

        public PDFEncryptAlg encAlgorithm;
        public string UserPass;
        public string OwnerPass;
        string m_strOpenPass = string.Empty;

        //
        // access perms
        //
        public bool bAllowPrint;
        public bool bAllowModify;
        public bool bAllowExtract;
        public bool bAllowAnnotModification;
        public bool bAllowFillForms;
        public bool bAllowAccessSupport;
        public bool bAllowAssembleDoc;
        /// <summary>
        /// This is true when the document was opened with owner rights. While it is true, every Can
        /// method returns true whatever the permission flags hold.
        /// </summary>
        public bool IsOwner;
        public bool HasUserPass;
        public bool HasOwnerPass;

        public DocumentSecurity()
        {
            // Util.CheckInitialized runs before Reset so that a default instance is only built
            // after the check has passed. The copy constructor does not make this call.
            Util.CheckInitialized();
            Reset();
        }

        public DocumentSecurity(DocumentSecurity sec)
        {
            if (sec == null)
            {
                // A null source gives the same defaults as Reset, but without the
                // Util.CheckInitialized call.
                Reset();
            }
            else
            {
                // Each field is copied one by one, so a field added to the class also has to be
                // added here, in Equals and in Reset.
                Mode = sec.Mode;
                bIsSecured = sec.bIsSecured;
                encAlgorithm = sec.encAlgorithm;
                UserPass = sec.UserPass;
                OwnerPass = sec.OwnerPass;
                // This goes through the property rather than m_strOpenPass, so the copied value
                // passes through Util.StringOrEmpty.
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
        }

        public bool UseSecurity
        {
            get
            {
                // Security is in effect when this configuration sets it, or when the document is
                // already secured and the mode keeps it. Remove always yields false, and so does
                // Keep on an unsecured document.
                return Mode == eMode.Set
                    || (bIsSecured && Mode == eMode.Keep);
            }
        }

        /// <summary>
        /// Open (user) password
        /// </summary>
        public string OpenPass
        {
            get { return m_strOpenPass; }
            // Assigning null stores an empty string instead, so OpenPass is never null and its
            // check in Equals always runs.
            set { m_strOpenPass = Util.StringOrEmpty(value); }
        }

        /// <summary>
        /// Comparer for equality of document security instances
        /// </summary>
        /// <param name="sec">Another object of DocumentSecurity type</param>
        /// <returns>True - if all properties of objects are the same, otherwise false</returns>
        public bool Equals(DocumentSecurity sec)
        {
            if (sec == null)
            {
                return false;
            }
            if (Mode != sec.Mode)
            {
                return false;
            }
            if (bIsSecured != sec.bIsSecured)
            {
                return false;
            }
            if (encAlgorithm != sec.encAlgorithm)
            {
                return false;
            }
            // A password is compared only when both sides hold a non-null value, so a null on
            // either side never makes two instances unequal.
            if (UserPass != null && sec.UserPass != null)
            {
                if (UserPass.Equals(sec.UserPass) == false)
                {
                    return false;
                }
            }
            if (OwnerPass != null && sec.OwnerPass != null)
            {
                if (OwnerPass.Equals(sec.OwnerPass) == false)
                {
                    return false;
                }
            }
            if (OpenPass != null && sec.OpenPass != null)
            {
                if (OpenPass.Equals(sec.OpenPass) == false)
                {
                    return false;
                }
            }
            if (bAllowPrint != sec.bAllowPrint)
            {
                return false;
            }
            if (bAllowModify != sec.bAllowModify)
            {
                return false;
            }
            if (bAllowExtract != sec.bAllowExtract)
            {
                return false;
            }
            if (bAllowAnnotModification != sec.bAllowAnnotModification)
            {
                return false;
            }
            if (bAllowFillForms != sec.bAllowFillForms)
            {
                return false;
            }
            if (bAllowAccessSupport != sec.bAllowAccessSupport)
            {
                return false;
            }
            if (bAllowAssembleDoc != sec.bAllowAssembleDoc)
            {
                return false;
            }
            if (IsOwner != sec.IsOwner)
            {
                return false;
            }
            if (HasUserPass != sec.HasUserPass)
            {
                return false;
            }
            if (HasOwnerPass != sec.HasOwnerPass)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears properties to original state
        /// </summary>
        public void Reset()
        {
            // keep security as it, if any
            Mode = eMode.Keep;
            bIsSecured = false;
            // ENC_ALG_UNKNOWN marks that no encryption algorithm has been chosen.
            encAlgorithm = PDFEncryptAlg.ENC_ALG_UNKNOWN;
            UserPass = OwnerPass = "";
            OpenPass = "";
            // By default every action is allowed and the caller is treated as owner, so
            // HasForbiddenActions returns false after a reset.
            bAllowPrint = bAllowModify = bAllowExtract = bAllowAnnotModification =
            bAllowFillForms = bAllowAccessSupport = bAllowAssembleDoc = true;
            IsOwner = true;
            HasUserPass = false;
            HasOwnerPass = false;
        }

        /// <summary>
        /// Determine whether the document security is actually a restricted security
        /// </summary>
        public bool HasForbiddenActions()
        {
            // This is true when at least one action is blocked. Since every Can method returns
            // true unless the document is secured and not opened as owner, this can only be true
            // in that case.
            bool bHasForbidden = CanPrint() == false
                                 || CanModify() == false
                                 || CanExtract() == false;

            bHasForbidden |= CanModifyAnnots() == false
                             || CanFillForms() == false
                             || CanAccessSupport() == false
                             || CanAssembleDoc() == false;

            return bHasForbidden;
        }

        /// <summary>
        /// Determine whether printing is allowed
        /// </summary>
        public bool CanPrint()
        {
            // The stored permission flags only restrict a secured document opened without owner
            // rights; for an owner or an unsecured document every action is allowed. For example,
            // with bIsSecured true, IsOwner false and bAllowPrint false, this returns false, but
            // setting IsOwner to true makes it return true.
            return (bIsSecured && !IsOwner) ? bAllowPrint : true;
        }

        /// <summary>
        /// Determine whether modifying is allowed
        /// </summary>
        public bool CanModify()
        {
            return (bIsSecured && !IsOwner) ? bAllowModify : true;
        }

        /// <summary>
        /// Determine whether extraction is allowed
        /// </summary>
        public bool CanExtract()
        {
            return (bIsSecured && !IsOwner) ? bAllowExtract : true;
        }

        /// <summary>
        /// Determine whether annotation modification is allowed
        /// </summary>
        public bool CanModifyAnnots()
        {
            return (bIsSecured && !IsOwner) ? bAllowAnnotModification : true;
        }

        /// <summary>
        /// Determine whether fields filling is allowed
        /// </summary>
        public bool CanFillForms()
        {
            return (bIsSecured && !IsOwner) ? bAllowFillForms : true;
        }

        /// <summary>
        /// Determine whether accessibility support is allowed
        /// </summary>
        public bool CanAccessSupport()
        {
            return (bIsSecured && !IsOwner) ? bAllowAccessSupport : true;
        }

        /// <summary>
        /// Determine whether page assembling is allowed
        /// </summary>
        public bool CanAssembleDoc()
        {
            return (bIsSecured && !IsOwner) ? bAllowAssembleDoc : true;
        }

    }
}
