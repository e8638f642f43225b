using System;
using System.IO;

namespace App.Signing
{
    /// <summary>
    /// The viewer of a local ZFO as the local-ZFO worker of the main window opens it: the data
    /// message viewer (PageRangeDialog) under the name and load call that worker uses.
    /// </summary>
    public class ZfoSigner : PageRangeDialog
    {
        /// <param name="filePath">The ZFO file.</param>
        /// <param name="verificationResult">The result of the ZFO's signature check.</param>
        /// <param name="verificationContext">The signing certificate found by the check.</param>
        /// <param name="client">The data box client; null when no data box is logged in.</param>
        /// <param name="allowDisplayHistory">Offers the message actions of the viewer.</param>
        internal ZfoSigner(string filePath, QuameLor.Core.ZFOSignatureVerificationResult verificationResult, SignatureVerificationContext verificationContext, IsdsClient client, bool allowDisplayHistory)
            : base(filePath, verificationResult, verificationContext, client, allowDisplayHistory)
        {
        }

        /// <summary>
        /// Parses the ZFO's signed content in the background; completed gets null on success,
        /// else the error.
        /// </summary>
        public void LoadAsync(Stream zfoContent, Action<Exception> completed)
        {
            ProcessZfo(zfoContent, completed == null ? null : new ProgressCallback(completed));
        }
    }
}
