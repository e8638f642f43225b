/*
 * Builds the XML request asking for a signature over a hash using the certificate stored under an
 * alias, with that certificate's password sent in the PIN tag.
 */
using QuameLor.Core.Bluetooth.Model;
using System;

namespace QuameLor.Core.Bluetooth.Requests {
    public class BTSignHashRequest: BTRequest {
        private byte[] mHash;
        private string mCertAlias;
        private string mCertPass;
        private string mHashAlg;

        public BTSignHashRequest(byte[] hash, string certAlias, string certPass, string hashAlg): base(XML_NODE_SIGN_HASH, true) {
            mHash = hash;
            mCertAlias = certAlias;
            mCertPass = certPass;
            mHashAlg = hashAlg;
        }

        public override string getXML() {
            const string FORMAT_SIGN_HASH = XML_WITH_TICKET + XML_TAG_ALIAS + XML_TAG_PIN + XML_TAG_HASH_ALG + XML_TAG_HASH + XML_NODE_END;
            // The hash bytes are sent Base64 encoded after the algorithm name; a null hash makes
            // Convert throw.
            return XML_HEADER + string.Format(FORMAT_SIGN_HASH, rootNodeName, getTicketAsBase64(), mCertAlias, mCertPass, mHashAlg, Convert.ToBase64String(mHash));
        }
    }
}
