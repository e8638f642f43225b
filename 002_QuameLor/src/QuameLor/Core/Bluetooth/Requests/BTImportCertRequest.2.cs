/*
 * Builds the XML request that uploads a PFX file together with its load password and the alias and
 * password to store it under.
 */
using QuameLor.Core.Bluetooth.Model;
using System;
using System.IO;

namespace QuameLor.Core.Bluetooth.Requests {
    public class BTImportCertRequest: BTRequest {
        private string mPfxPath;
        private string mLoadPass;
        private string mSaveWithAlias;
        private string mSaveWithPass; 

        public BTImportCertRequest(string certFilePath, string loadPass, string saveWithAlias, string saveWithPass): base(XML_NODE_IMPORT_CERT, true) {
            mPfxPath = certFilePath;
            mLoadPass = loadPass;
            mSaveWithAlias = saveWithAlias;
            mSaveWithPass = saveWithPass;
        }

        public override string getXML() {
            const string FORMAT_IMPORT_CERT = XML_WITH_TICKET + XML_TAG_LOAD_PASS + XML_TAG_SAVE_ALIAS + XML_TAG_SAVE_PASS + XML_TAG_PFX + XML_NODE_END;
            // The file is read when the XML is built, not at construction, so it must still exist
            // at that point; its bytes are sent Base64 encoded as the last value.
            return XML_HEADER + string.Format(FORMAT_IMPORT_CERT, rootNodeName, getTicketAsBase64(), mLoadPass, mSaveWithAlias, mSaveWithPass, Convert.ToBase64String(File.ReadAllBytes(mPfxPath)));
        }
    }
}
