using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuameLor.Core;
using QuameLor.Core.Logging;

namespace App.Signing
{
    /// <summary>
    /// How the SharePoint upload authenticates.
    /// </summary>
    public enum SharePointAuthMode
    {
        /// <summary>
        /// The login and password of the options (from the options file or the upload dialog);
        /// without a login, the Windows logon of the user. A failed upload reopens the dialog.
        /// </summary>
        Credentials,

        /// <summary>
        /// The user enters the target and the credentials in the upload dialog before uploading.
        /// </summary>
        Interactive
    }

    /// <summary>
    /// Uploads a signed file into a SharePoint document library folder over HTTP: the file is
    /// written with a PUT to the folder URL, then the list item's columns are set through the
    /// SharePoint REST API.
    /// </summary>
    public class SharePointUpload
    {
        /// <summary>
        /// What to upload, where, and as whom.
        /// </summary>
        public class UploadOptions
        {
            /// <summary>The local file to upload.</summary>
            public string SourceFile;

            /// <summary>The name of the file in the library.</summary>
            public string TargetFileName;

            /// <summary>The absolute URL of the library folder, ending with "/".</summary>
            public string TargetFolder;

            /// <summary>The site the folder belongs to; when not set, the server's root site.</summary>
            public string SiteUrl;

            public string Login;
            public string Password;
            public SharePointAuthMode AuthMode = SharePointAuthMode.Credentials;

            /// <summary>
            /// Set when the file was uploaded but its columns could not be set.
            /// </summary>
            public Exception MetadataException;

            /// <summary>
            /// The columns (internal names) set on the uploaded file's list item.
            /// </summary>
            public readonly Dictionary<string, string> Properties = new Dictionary<string, string>();

            /// <summary>
            /// Sets a column of the uploaded file's list item; a null value removes it.
            /// </summary>
            public void SetProperty(string name, string value)
            {
                if (string.IsNullOrEmpty(name))
                    return;
                if (value == null)
                    Properties.Remove(name);
                else
                    Properties[name] = value;
            }

            /// <summary>
            /// Reads the options file given on the command line (-SharePointOptions):
            /// <code>
            /// &lt;SharePointOptions&gt;
            ///   &lt;AuthMode&gt;Credentials|Interactive&lt;/AuthMode&gt;
            ///   &lt;Login&gt;…&lt;/Login&gt; &lt;Password&gt;…&lt;/Password&gt;
            ///   &lt;SiteUrl&gt;…&lt;/SiteUrl&gt; &lt;TargetFolder&gt;…&lt;/TargetFolder&gt;
            ///   &lt;Property Name="…"&gt;…&lt;/Property&gt;
            /// &lt;/SharePointOptions&gt;
            /// </code>
            /// Every element is optional; a value not given keeps the present one.
            /// </summary>
            public void Load(string path)
            {
                Logger.Log("SharePointUpload.UploadOptions.Load " + path, Logger.Verbosity.Normal);
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                XmlElement root = doc.DocumentElement;
                if (root == null)
                    throw new Error(ErrorMessages2.Error_SharePoint_LoadAuth);

                string mode = ReadValue(root, "AuthMode");
                if (!string.IsNullOrWhiteSpace(mode))
                {
                    SharePointAuthMode parsed;
                    if (!Enum.TryParse(mode.Trim(), true, out parsed))
                        throw new Error(ErrorMessages2.Error_SharePoint_LoadAuth);
                    AuthMode = parsed;
                }
                Login = ReadValue(root, "Login") ?? Login;
                Password = ReadValue(root, "Password") ?? Password;
                SiteUrl = ReadValue(root, "SiteUrl") ?? SiteUrl;
                string folder = ReadValue(root, "TargetFolder");
                if (!string.IsNullOrWhiteSpace(folder))
                    TargetFolder = folder.EndsWith("/") ? folder : folder + "/";
                foreach (XmlElement property in root.GetElementsByTagName("Property"))
                    SetProperty(property.GetAttribute("Name"), property.InnerText);
            }

            private static string ReadValue(XmlElement root, string name)
            {
                XmlNodeList nodes = root.GetElementsByTagName(name);
                return nodes.Count > 0 ? nodes[0].InnerText : null;
            }
        }

        private readonly UploadOptions options;

        public SharePointUpload(UploadOptions options)
        {
            this.options = options ?? throw new ArgumentNullException(nameof(options));
        }

        /// <summary>
        /// Uploads the file. Failures of the upload itself throw; a failure to set the columns is
        /// kept in MetadataException, because the file is in the library by then.
        /// </summary>
        public void Upload()
        {
            Logger.Log("SharePointUpload.Upload", Logger.Verbosity.Normal);
            Logger.Indent();
            try
            {
                if (string.IsNullOrWhiteSpace(options.SourceFile) || !File.Exists(options.SourceFile))
                    throw new Error(ErrorMessages2.Error_SharePoint_Upload);
                Uri folder;
                if (string.IsNullOrWhiteSpace(options.TargetFolder)
                    || !Uri.TryCreate(options.TargetFolder.EndsWith("/") ? options.TargetFolder : options.TargetFolder + "/", UriKind.Absolute, out folder)
                    || (folder.Scheme != Uri.UriSchemeHttp && folder.Scheme != Uri.UriSchemeHttps))
                    throw new Error(ErrorMessages2.Error_SharePoint_NoTargetFolderSpecified);

                string fileName = string.IsNullOrWhiteSpace(options.TargetFileName) ? Path.GetFileName(options.SourceFile) : options.TargetFileName;
                Uri fileUri = new Uri(folder, Uri.EscapeDataString(fileName));
                options.MetadataException = null;

                CheckFolder(folder);
                PutFile(fileUri);
                Logger.Log("Uploaded to " + fileUri, Logger.Verbosity.Normal);

                if (options.Properties.Count > 0)
                {
                    try
                    {
                        SetColumns(fileUri);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("Setting the columns failed: " + ex, Logger.Verbosity.Normal);
                        options.MetadataException = ex;
                    }
                }
            }
            finally
            {
                Logger.Unindent();
            }
        }

        private ICredentials GetCredentials()
        {
            if (string.IsNullOrEmpty(options.Login))
                return CredentialCache.DefaultCredentials;
            // "DOMAIN\user" is split into the domain and the user name.
            int slash = options.Login.IndexOf('\\');
            return slash > 0
                ? new NetworkCredential(options.Login.Substring(slash + 1), options.Password ?? string.Empty, options.Login.Substring(0, slash))
                : new NetworkCredential(options.Login, options.Password ?? string.Empty);
        }

        private HttpWebRequest CreateRequest(Uri uri, string method)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Credentials = GetCredentials();
            request.PreAuthenticate = true;
            request.AllowAutoRedirect = true;
            return request;
        }

        /// <summary>
        /// The target folder must exist; SharePoint answers 404 for a missing folder.
        /// </summary>
        private void CheckFolder(Uri folder)
        {
            HttpWebRequest request = CreateRequest(folder, "HEAD");
            try
            {
                using (request.GetResponse())
                {
                }
            }
            catch (WebException ex) when ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
            {
                throw new Error(ErrorMessages2.Error_SharePoint_NoParentFolder);
            }
        }

        private void PutFile(Uri fileUri)
        {
            HttpWebRequest request = CreateRequest(fileUri, "PUT");
            request.ContentType = "application/octet-stream";
            using (FileStream source = File.OpenRead(options.SourceFile))
            {
                request.ContentLength = source.Length;
                using (Stream body = request.GetRequestStream())
                {
                    source.CopyTo(body);
                }
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                Logger.Log("PUT " + fileUri + ": " + (int)response.StatusCode, Logger.Verbosity.Normal);
            }
        }

        /// <summary>
        /// Sets the columns of the file's list item: a form digest is fetched from the site's
        /// context info, then the item is merged with the properties.
        /// </summary>
        private void SetColumns(Uri fileUri)
        {
            string site = string.IsNullOrWhiteSpace(options.SiteUrl) ? fileUri.GetLeftPart(UriPartial.Authority) : options.SiteUrl.TrimEnd('/');

            string digest;
            HttpWebRequest contextRequest = CreateRequest(new Uri(site + "/_api/contextinfo"), "POST");
            contextRequest.Accept = "application/json;odata=nometadata";
            contextRequest.ContentLength = 0;
            using (WebResponse response = contextRequest.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                digest = (string)JObject.Parse(reader.ReadToEnd())["FormDigestValue"];
            }

            string serverRelativeUrl = Uri.UnescapeDataString(fileUri.AbsolutePath).Replace("'", "''");
            Uri itemUri = new Uri(site + "/_api/web/GetFileByServerRelativeUrl('" + Uri.EscapeDataString(serverRelativeUrl) + "')/ListItemAllFields");
            HttpWebRequest request = CreateRequest(itemUri, "POST");
            request.Accept = "application/json;odata=nometadata";
            request.ContentType = "application/json;odata=nometadata";
            request.Headers["X-HTTP-Method"] = "MERGE";
            request.Headers["IF-MATCH"] = "*";
            if (!string.IsNullOrEmpty(digest))
                request.Headers["X-RequestDigest"] = digest;
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(options.Properties));
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                Logger.Log("MERGE " + itemUri + ": " + (int)response.StatusCode, Logger.Verbosity.Normal);
            }
        }
    }
}
