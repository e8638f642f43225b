/*
 * Keeps a map from certificate SHA1 strings to request IDs in a static dictionary, persisted in
 * one user setting as Base64-encoded UTF-8 XML. Each public method first calls GetMap, which loads
 * the setting lazily. After the first load it serves the cached dictionary and does not reread the
 * setting. Add and remove change the dictionary and then rewrite the whole setting through Save.
 * Both return false on blank input or a caught error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using QuameLor.Core;

namespace DocumentSigning
{
    /// <summary>
    /// Stores and gets the map of certificate SHA1s to SolraLix / I.CA request IDs
    /// </summary>
    public class RequestIdMap
    {
        #region Private Fields

        /// <summary>
        /// Null until a load finds stored data or the first successful add. Null is treated as an
        /// empty map.
        /// </summary>
        static Dictionary<string, string> HWCertIDMap;

        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// Loads all key value pairs from the user settings, once:
        /// </summary>
        static void GetMap()
        {
            // Loads only once. Later calls keep the cached dictionary even if the setting changes.
            if (HWCertIDMap != null)
                return;

            Logger.Log("GetMap() - Getting ID Map from user.config...", Logger.Verbosity.Informational);

            // An empty setting leaves the map null, so the next call checks the setting again.
            if (string.IsNullOrWhiteSpace(QuameLor.Properties.Settings.Default.HWCertReqIDMap))
            {
                Logger.Log("GetMap()- ID Map was empty!!! ", Logger.Verbosity.Informational);
                return;
            }
          
            // The map is stored as Base64 encoded UTF8 XML:
           var xmlBytes = Convert.FromBase64String(QuameLor.Properties.Settings.Default.HWCertReqIDMap);
           if (xmlBytes != null)
           {

               var xmlDoc = new XmlDocument();
               xmlDoc.XmlResolver = null;
               // The stored XML looks like <Pairs><Kvp KEY="sha1" VALUE="id"/></Pairs>, which is
               // what Save writes.
               xmlDoc.LoadXml(Encoding.UTF8.GetString(xmlBytes));

               // Get pairs:
               var allPairs = xmlDoc.GetElementsByTagName("Kvp");
               if (allPairs != null)
               {
                   Logger.Log($"GetMap() - Count: {allPairs.Count}", Logger.Verbosity.Informational);

                   // Create Map:
                   HWCertIDMap = new Dictionary<string, string>();

                   // Fill it:
                   foreach (var nd in allPairs)
                   {
                       var kvp = (XmlElement)nd;
                       var valueAtt = kvp.GetAttribute("VALUE");
                       var keyAtt = kvp.GetAttribute("KEY");

                       // Pairs whose key or value is blank are dropped while loading.
                       if (!string.IsNullOrWhiteSpace(valueAtt))

                           if (!string.IsNullOrWhiteSpace(keyAtt))

                               HWCertIDMap.Add(keyAtt, valueAtt);
                   }
               }
            }
            else
                Logger.Log("GetMap()- Saved ID Settings could not be loaded into UTF8 String!!! ", Logger.Verbosity.Informational);
        }

        /// <summary>
        /// Gets the request ID for the certificateSHA1
        /// </summary>
        public static string GetCertRequestId(string certificateSHA1)
        {
            GetMap();
            // Returns null both when nothing is stored and when the SHA1 has no entry.
            if (HWCertIDMap != null && HWCertIDMap.ContainsKey(certificateSHA1))
                return HWCertIDMap[certificateSHA1];

            return null;
        }


        /// <summary>
        /// Adds a pair certSHA1-RequestPispRefID to the map
        /// </summary>
        public static bool AddRequestMapping (string certSHA1, string pispRefID)
        {
               Logger.Log($"AddRequestPispRefIDForCertificate({pispRefID}) for certSha");
                // A blank SHA1 or blank ID is rejected before the map is loaded or changed.
                if (string.IsNullOrWhiteSpace(certSHA1) || string.IsNullOrWhiteSpace(pispRefID) )
                {
                    Logger.Log("AddRequestID() Empty certSha or request ID");
                    return false;
                }

                    try
                    {
                        GetMap();

                        if (HWCertIDMap == null)
                            HWCertIDMap = new Dictionary<string, string>();

                      // Dictionary.Add throws on a key that is already present. The catch below
                      // logs that case and returns false, and the existing mapping stays as it
                      // was.
                      HWCertIDMap.Add(certSHA1, pispRefID);
                        Save();
                      Logger.Log($"AddRequestID() Save Returned OK");
                      return true;
                }
                  catch (Exception e)
                    {
                      Logger.Log($"AddRequestID() Error: {e.ToString()}");
                    }
                return false;           
        }

        /// <summary>
        /// Attempts to remove the value form the dictionary under the passed certificateSHA1 key
        /// The value should be a SolraLix / I.CA request id
        /// </summary>
        public static bool RemoveRequestMapping(string certificateSHA1)
        {
            // Returns true only when an entry existed, was removed and Save ran. A missing key
            // returns false without saving.
            if (string.IsNullOrWhiteSpace(certificateSHA1))
                return false;
            try
            {
                GetMap();
                if ( HWCertIDMap != null && HWCertIDMap.ContainsKey(certificateSHA1))
                {
                    Logger.Log($"RemoveRequestID() Removing existing MAP value for {certificateSHA1}");
                   var removed = HWCertIDMap.Remove(certificateSHA1);
                   Save();
                    Logger.Log("RemoveRequestID() Returned");
                    return true;
                }
            }
            catch (Exception e)
            {
              Logger.Log($"RemoveRequestID() Error: {e.ToString()}");
            }
            return false;
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Saves the current map to user config
        /// </summary>
        private static void Save()
        {
            Logger.Log($"Save()",Logger.Verbosity.Informational);
            XmlDocument xmlDoc = new XmlDocument();
            
            XmlElement rootNode = xmlDoc.CreateElement("Pairs");

            // Entries with a blank key or value are left out of the saved XML.
            foreach (var kvp in HWCertIDMap.Keys)
            {
                if (string.IsNullOrWhiteSpace(kvp))
                {
                    continue;
                }

                try
                {
                    var val = HWCertIDMap[kvp];
                    if (!string.IsNullOrWhiteSpace(val))
                    {
                        var itemXML = xmlDoc.CreateElement("Kvp");
                        itemXML.SetAttribute("KEY", kvp);
                        itemXML.SetAttribute("VALUE", val);
                        var appendedItem = rootNode.AppendChild(itemXML);
                    }
                    
                }
                catch (Exception e)
                {
                    Logger.Log($"Save() Error: {e.ToString()}");
                }
                
            }
            try {
                StringBuilder sb = new StringBuilder();
                // With no pairs, nothing is written, so the setting becomes the Base64 of an empty
                // string, which is itself empty. GetMap then treats it as having no map.
                if (rootNode.HasChildNodes)
                {
                    var xmlNode = xmlDoc.AppendChild(rootNode);

                    var xmlSettings = new XmlWriterSettings() { Indent = false, OmitXmlDeclaration = true};
                    var xmlWriter = XmlWriter.Create(sb, xmlSettings);

                    xmlDoc.Save(xmlWriter);
                    
                }
                // XML text goes to UTF-8 bytes and then to Base64, the reverse of GetMap's decode,
                // and the settings are saved at once.
                QuameLor.Properties.Settings.Default.HWCertReqIDMap = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(sb.ToString()));
                QuameLor.Properties.Settings.Default.Save();
            }
            catch (Exception e)
            {
                Logger.Log($"Save() Error:, {e.Message}");
            }
        }
        #endregion Private Methods
    }
}
