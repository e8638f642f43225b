/*
 * Holds the data for the verify pipe command: a request that names the file, its open password and
 * a validity-only flag, and a response that carries the signatures found along with a result code
 * and an error message.
 */
using QuameLor.Core;
using SBPDF;
using SBUtils;
using SBX509;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace QuameLor.Core.Isolation
{
    /// <summary>
    /// Empty base type that marks request parameter classes.
    /// </summary>
    public abstract class _RequestParams
    {
    }

    public class VerificationParams : _RequestParams
    {
        /// <summary>
        /// Links this request type to the verify pipe command string.
        /// </summary>
        public const string Name = Constants.SignPDFIsolation.PipeCommands.VerifyCommand;

        public string File;
        public string OpenPassword;
        /// <summary>
        /// False unless the caller sets it.
        /// </summary>
        public bool CheckValidityOnly = false;
    }

    public class VerifyResponse : Response
    {
        /// <summary>
        /// Leaves Signatures null.
        /// </summary>
        public VerifyResponse()
        {
        }

        public VerifyResponse(List<DocumentSignature> signatures, int result, string errorMessage)
            : base(result, errorMessage)
        {
            Signatures = signatures;
        }

        public List<DocumentSignature> Signatures;
    }
}
