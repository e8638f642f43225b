// Stand-in for SecureBlackbox unit SBOfficeSecurity (not served): the base of the Office signature
// handlers and the handler kind for binary (OLE compound) documents, whose CryptoAPI signatures are
// not made by this stand-in.
using System;
using SBOffice;

namespace SBOfficeSecurity
{
    public abstract class TElOfficeCustomSignatureHandler : IDisposable
    {
        /// <summary>The document the handler was added to (TElOfficeDocument.AddSignature).</summary>
        internal TElOfficeDocument Document { get; set; }

        internal OfficePackage Package =>
            Document?.Package ?? throw new EElOfficeError("The signature handler is not added to an open document");

        public virtual void Dispose() { }
    }

    /// <summary>CryptoAPI signatures of binary Office documents (.doc, .xls, .ppt).</summary>
    public class TElOfficeBinaryCryptoAPISignatureHandler : TElOfficeCustomSignatureHandler
    {
    }
}
