using System.Collections.Generic;

namespace App.Signing
{
    /// <summary>
    /// The signings of one Web-API session (a task or a whole batch): the documents signed in it.
    /// </summary>
    public class SigningSession2
    {
        private readonly List<string> signedDocuments;

        /// <param name="signedDocuments">Paths of the documents signed in the session.</param>
        public SigningSession2(IEnumerable<string> signedDocuments)
        {
            this.signedDocuments = new List<string>(signedDocuments ?? new string[0]);
        }

        /// <summary>
        /// How many documents the session signed.
        /// </summary>
        public int GetSigningCount()
        {
            return signedDocuments.Count;
        }
    }
}
