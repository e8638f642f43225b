/*
 * Keeps a map from certificate serial number to request ID, saved as Base64-encoded UTF-8 XML in
 * an application setting. It also provides a dialog for choosing a PEM file and a holder for the
 * details of a pending certificate request. RequestIdCache loads the map lazily on the first
 * lookup, add or remove, and rewrites the whole setting after each change. In the dialog, the OK
 * button's state follows the read-only path box, which the browse handler fills.
 * PendingCertRequest keeps name, mail and type fixed after construction and exposes public fields
 * for the target and a stage callback.
 */
using QuameLor.Core.PS.Targets;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using QuameLor.Core.PS;
using QuameLor.Core.Logging;
using System.Xml;

namespace App.Signing
{
    #region RequestIdCache
    public class RequestIdCache
    {
        #region variables
        /// <summary>
        /// Null until a non-empty setting has been loaded or AddMapping creates it; keys are serial
        /// numbers (the CertSN attribute) and values are request IDs, shared by all callers.
        /// </summary>
        private static Dictionary<String, String> certmap;
        #endregion

        #region XML processing
        private static void loadXMLMap()
        {
            // The map loads at most once per process; while the setting is empty the map stays
            // null, so each call re-reads the setting.
            if (certmap != null) return;

            Logger.Log("Loading Hardware Certificate DB from XML", Logger.Verbosity.Debug);

            if (String.IsNullOrWhiteSpace(QuameLor.Properties.Settings.Default.HWCertReqIDMap))
            {
                Logger.Log("No List", Logger.Verbosity.Debug);
                return;
            }

            // An invalid Base64 string throws here; AddMapping and RemoveMapping catch it, but
            // FindRequestId lets it propagate.
            byte[] data = Convert.FromBase64String(QuameLor.Properties.Settings.Default.HWCertReqIDMap);

            if (data != null)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(Encoding.UTF8.GetString(data));
                // Reads the shape saveXMLMap writes, such as <list><ID CertSN="A1"
                // reqID="42"/></list>; entries with a blank attribute are skipped.
                XmlNodeList nodelist = doc.GetElementsByTagName("ID");
                if (nodelist != null)
                {
                    Logger.Log(nodelist.Count + " Elements Loaded", Logger.Verbosity.Debug);
                    certmap = new Dictionary<string, string>();
                    foreach (XmlElement node in nodelist)
                    {
                        String id = node.GetAttribute("reqID");
                        String sn = node.GetAttribute("CertSN");
                        if (!String.IsNullOrWhiteSpace(id) && !String.IsNullOrWhiteSpace(sn))
                        {
                            // A repeated serial number makes Add throw and leaves the map non-null
                            // but partly filled, so later calls do not reload it.
                            certmap.Add(sn, id);
                        }
                    }
                }
            }
            else Logger.Log("No hardware documents found", Logger.Verbosity.Debug);
        }

        /// <summary>
        /// Returns null when there is no map or no entry; a null cert makes ContainsKey throw.
        /// </summary>
        public static String FindRequestId(String cert)
        {
            loadXMLMap();
            if (certmap == null || !certmap.ContainsKey(cert)) return null;
            return certmap[cert];
        }

        /// <summary>
        /// Returns false for blank arguments or on any exception, including a serial number that is
        /// already mapped, since Dictionary.Add throws on duplicate keys.
        /// </summary>
        public static bool AddMapping(String cert, String requestid)
        {
            Logger.Log("Cert Mapping[" + requestid + "]", Logger.Verbosity.Debug);

            if (String.IsNullOrWhiteSpace(cert) || String.IsNullOrWhiteSpace(requestid))
            {
                Logger.Log("params not defined", Logger.Verbosity.Debug);
                return false;
            }

            try
            {
                loadXMLMap();

                if (certmap == null)
                    certmap = new Dictionary<string, string>();

                // The whole map is saved after every add, not just the new entry.
                certmap.Add(cert, requestid);
                saveXMLMap();
                Logger.Log("Cert Mapped", Logger.Verbosity.Debug);
                return true;
            }
            catch (Exception e)
            {
                Logger.Log("Could not add Cert Mapping:" + e.ToString(), Logger.Verbosity.Debug);
            }
            return false;
        }

        /// <summary>
        /// Returns true only after an existing entry is removed and the map is saved; blank,
        /// unknown or failing input gives false.
        /// </summary>
        public static bool RemoveMapping(string cert)
        {
            if (String.IsNullOrWhiteSpace(cert)) return false;
            try
            {
                loadXMLMap();
                if (certmap == null || !certmap.ContainsKey(cert)) return false;
                Logger.Log("Remove Cert Mapping[" + cert + "]", Logger.Verbosity.Debug);
                bool r = certmap.Remove(cert);
                saveXMLMap();
                Logger.Log("Cert Mapping Removed", Logger.Verbosity.Debug);
                return true;
            }
            catch (Exception e)
            {
                Logger.Log("Could not remove Cert Mapping:" + e.ToString(), Logger.Verbosity.Debug);
            }
            return false;
        }

        /// <summary>
        /// Needs a non-null map; entries with a blank key or value are left out of the XML.
        /// </summary>
        private static void saveXMLMap()
        {
            Logger.Log("Saving Cert Mappings to XML", Logger.Verbosity.Debug);
            XmlDocument doc = new XmlDocument();
            XmlElement eleOut = doc.CreateElement("list");
            foreach (String cert in certmap.Keys)
            {
                if (string.IsNullOrWhiteSpace(cert)) continue;
                try
                {
                    String id = certmap[cert];
                    if (string.IsNullOrWhiteSpace(id)) continue;
                    XmlElement ele = doc.CreateElement("ID");
                    ele.SetAttribute("CertSN", cert);
                    ele.SetAttribute("reqID", id);
                    XmlNode element = eleOut.AppendChild(ele);
                }
                catch (Exception e)
                {
                    Logger.Log("Writing Element" + e.ToString(), Logger.Verbosity.Debug);
                }
            }

            try
            {
                StringBuilder strBuilder = new StringBuilder();

                // With no entries the builder stays empty, so the setting becomes an empty string,
                // which loadXMLMap treats as no list.
                if (eleOut.HasChildNodes)
                {
                    XmlNode node = doc.AppendChild(eleOut);
                    XmlWriterSettings setting = new XmlWriterSettings();
                    setting.Indent = false;
                    setting.OmitXmlDeclaration = true;
                    XmlWriter writer = XmlWriter.Create(strBuilder, setting);
                    doc.Save(writer);
                }

                // Encodes in the same way loadXMLMap decodes: XML text, then UTF-8 bytes, then
                // Base64.
                QuameLor.Properties.Settings.Default.HWCertReqIDMap = Convert.ToBase64String(Encoding.UTF8.GetBytes(strBuilder.ToString()));
                QuameLor.Properties.Settings.Default.Save();
            }
            catch (Exception e)
            {
                Logger.Log("Writing XML" + e.Message, Logger.Verbosity.Debug);
            }
        }
        #endregion
    }
    #endregion

    #region CertificateFileDialog
    public partial class CertificateFileDialog : System.Windows.Forms.Form
    {
        private string requestID;

        /// <summary>
        /// The request ID is kept and formatted into the label3 message.
        /// </summary>
        public CertificateFileDialog(string requestID)
        {
            InitializeComponent();
            this.requestID = requestID;
            label3.Text = string.Format(ErrorMessages2.SolraLix_CertNotPublic_RequestID, this.requestID);
        }

        public string SelectedFilePath
        {
            get { return PickFile.Text; }
        }

        /// <summary>
        /// Clears the previous name and limits the choice to one *.pem file; the path box changes
        /// only when the user confirms the picker.
        /// </summary>
        private void btPickFile_Click(object sender, EventArgs e)
        {
            openFileDialog1.FileName = "";
            openFileDialog1.Multiselect = false;
            openFileDialog1.Filter = ErrorMessages2.FileDialog_PEMs + "|*.pem";
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                PickFile.Text = openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Runs on each PickFile text change, so a path of only whitespace keeps OK disabled.
        /// </summary>
        private void SetButton(object sender, EventArgs e)
        {
            OK_Button.Enabled = PickFile.Text.Trim().Length > 0;
        }
    }
    #endregion

    #region PendingRequestException
    /// <summary>
    /// Carries no message or data; only its type tells it apart.
    /// </summary>
    public class PendingRequestException : Exception
    {
        public PendingRequestException() : base() { }
    }
    #endregion

    #region PendingCertRequest
    /// <summary>
    /// The name, mail and type setters are private, so these values are fixed by the constructor;
    /// Tag, Target and StageChanged are public fields set by callers.
    /// </summary>
    public class PendingCertRequest
    {
        //var staff
        public String Tag;
        private String Person_Name;
        private String E_mail;

        public PSCertTarget Target;

        //progress updater
        public Action<PSCertRequestStage> StageChanged;

        public PendingCertRequest(String name, String mail, PSPendingRequest.CertificateType type)
        {
            PersonName = name;
            Email = mail;
            CertType = type;
        }

        public String PersonName { get { return Person_Name; } private set { Person_Name = value; } }

        public String Email { get { return E_mail; } private set { E_mail = value; } }

        public PSPendingRequest.CertificateType CertType { get; private set; }
    }
    #endregion
}
