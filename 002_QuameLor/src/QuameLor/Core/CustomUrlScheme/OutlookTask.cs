namespace QuameLor.Core.CustomUrlScheme
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;

    using QuameLor.Core.ClassExtensions;
    using QuameLor.Core.MSGraph;

    using Newtonsoft.Json;

    /// <summary>
    /// Outlook task.
    /// </summary>
    public class OutlookTask : CUSTask
    {
        /// <summary>
        /// URL než parametr 'messageId' byl zakódovaný do Base64
        ///
        /// https://graph.microsoft.com/v1.0/me/messages/AAMkAGZkYjY0MTdlLTNmMWQtNDc2OS04YTcwLWIxNjQzYmYyOTY3MwBGAAAAAACjwbklc%2FwDTa7IGTvBO69dBwC0NfWHG%2BNs2L0ZDJs6isoLAAAAAAEMAAC0NfWHG%2BNs2L0ZDJs6isoLAABTPc1HAAA%3D
        /// </summary>
        [Obsolete]
        private readonly string _messageIdOld;

        /// <summary>
        /// URL kde není pouze odkaz konkrétní email, ale je tam předávaná address + message
        /// </summary>
        [Obsolete]
        private readonly string _attachmentIdOld;

        /// <summary>
        /// Attachment Name.
        /// </summary>
        [Obsolete]
        private readonly string _attachmentNameOld;

        /// <summary>
        /// Seriazovaný vstup.
        /// </summary>
        private readonly OutlookAddInAttachmentData _attachmentData;

        /// <summary>
        /// Id dokumentu do kterého se bude zapisovat.
        /// </summary>
        private string _uploadToId;

        /// <summary>
        /// Název dokumentu, se kterým se zapisuje.
        /// </summary>
        private string _uploadAs;

        /// <summary>
        /// Keys are compared case-insensitively with the incoming query parameters.
        /// </summary>
        private static class ParameterNames
        {
            public static string DataKey = "message";

            /// <summary>
            /// These keys are used only by the older link format, when no encoded message block is
            /// present.
            /// </summary>
            [Obsolete]
            public static string MessageIdKey = "messageId";

            [Obsolete]
            public static string AttachmentIdKey = "attachmentId";

            [Obsolete]
            public static string AttachmentNameKey = "name";

            public static string UploadToIdKey = "uploadTo";

            public static string UploadAsKey = "uploadAs";
        }

        #region KonstruktoryAInicializace

        private OutlookTask(string queryString)
        {
            // Keys are matched case-insensitively, and a repeated key resolves to its first match.
            var parameters = System.Web.HttpUtility.ParseQueryString(queryString).ToEnumerable();

            var parameter = parameters.FirstOrDefault(c => ParameterNames.DataKey.EqualsIgnoreCase(c.Key)).Value;

            if (parameter != null)
            {
                // The value has already been URL-decoded by ParseQueryString, so a literal '+' in
                // the Base64 text arrives as a space; the sender must percent-encode it. Invalid
                // Base64 throws FormatException.
                parameter = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(parameter));
                // JSON text "null" deserializes to null, which sends parsing to the older format
                // below.
                this._attachmentData = JsonConvert.DeserializeObject<OutlookAddInAttachmentData>(parameter);
            }

            // The separate parameters are read only when the encoded message block is absent or
            // yields null; otherwise they are ignored.
            if (this._attachmentData == null)
            {
                this._messageIdOld = parameters.FirstOrDefault(c => ParameterNames.MessageIdKey.EqualsIgnoreCase(c.Key)).Value;

                // messageId and attachmentId are required in the older format, while name is
                // optional and may stay null.
                if (string.IsNullOrWhiteSpace(this._messageIdOld))
                    throw new FormatException($"Parameter '{ParameterNames.MessageIdKey}' not found");

                this._attachmentIdOld = parameters.FirstOrDefault(c => ParameterNames.AttachmentIdKey.EqualsIgnoreCase(c.Key)).Value;

                if (string.IsNullOrWhiteSpace(this._attachmentIdOld))
                    throw new FormatException($"Parameter '{ParameterNames.AttachmentIdKey}' not found");

                this._attachmentNameOld = parameters.FirstOrDefault(c => ParameterNames.AttachmentNameKey.EqualsIgnoreCase(c.Key)).Value;
            }

            // Both upload parameters are read for either format and stay null when absent.
            this.UploadToId = parameters.FirstOrDefault(c => ParameterNames.UploadToIdKey.EqualsIgnoreCase(c.Key)).Value;
            this.UploadAs = parameters.FirstOrDefault(c => ParameterNames.UploadAsKey.EqualsIgnoreCase(c.Key)).Value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Id zprávy.
        /// </summary>
        public string MessageId => this._attachmentData?.msgId ?? this._messageIdOld;

        /// <summary>
        /// Attachment id.
        /// O ID stále může být zakódováno,
        /// v tomto případě se rozkóduje při další komunikaci s přidaným Base64Decoder u MSGraphHelper
        /// </summary>
        [Obsolete("Pokud obsahuje lomitko, dojde k chybe zpracovani URL ze strany MS Graph")]
        public string AttachmentId => this._attachmentIdOld;

        /// <summary>
        /// Název dokumentu.
        /// </summary>
        public string AttachmentName => this._attachmentData?.name ?? this._attachmentNameOld;
        
        /// <summary>
        /// Velikost neupravovaného originálu
        /// </summary>
        public long AttachmentSize => this._attachmentData?.size ?? 0;

        /// <summary>
        /// Content type neupravovaného originálu
        /// </summary>
        public string AttachmentContentType => this._attachmentData?.contentType;

        /// <summary>
        /// Id dokumentu do kterého se bude zapisovat.
        /// </summary>
        public string UploadToId
        {
            get => this._uploadToId;
            private set => this._uploadToId = value;
        }

        /// <summary>
        /// Název dokumentu, se kterým se zapisuje.
        /// </summary>
        public string UploadAs
        {
            get => this._uploadAs;
            private set => this._uploadAs = value;
        }

        #endregion

        /// <summary>
        /// Parsování <see cref="OutlookTask"/> z <paramref name="str"/>.
        /// </summary>
        /// <param name="str">Vstupní argumenty.</param>
        /// <returns>Parsovaný <see cref="OutlookTask"/>.</returns>
        public static OutlookTask Parse(string str)
        {
            // Both login prefixes are removed wherever they occur in the string, not only at its
            // start, and this must happen before the task prefix is checked.
            var outputStr = str
                .Replace(CUSDesinalConstants.OFFICE_ADDIN_PREFIX_URL_LOGIN, "")
                .Replace(CUSDesinalConstants.WEB_PREFIX_URL_LOGIN, "");
            // Without the task prefix, toParse keeps QUERY_EMPTY, and the blank check below
            // decides whether that is rejected.
            var toParse = CUSDesinalConstants.QUERY_EMPTY;
            if (outputStr.StartsWith(CUSDesinalConstants.WEB_PREFIX_URL_OUTLOOKTASK))
                toParse = outputStr.Substring(CUSDesinalConstants.WEB_PREFIX_URL_OUTLOOKTASK.Length);

            if (string.IsNullOrWhiteSpace(toParse))
                throw new FormatException($"'{nameof(str)}' is null or empty");

            return new OutlookTask(toParse);
        }

        /// <summary>
        /// Pokus o parsování <see cref="OutlookTask"/> z <paramref name="str"/>.
        /// </summary>
        /// <param name="str">Vstupní argumenty.</param>
        /// <param name="task">Parsovaný <see cref="OutlookTask"/>.</param>
        /// <returns>Vrací <see langword="true"/> když je parsování úspěšné, jinak <see langword="false"/>.</returns>
        public static bool TryParse(string str, out OutlookTask task)
        {
            // Every exception from Parse is turned into false, including Base64 and JSON errors,
            // so callers cannot tell the causes apart.
            try
            {
                task = Parse(str);
                return true;
            }
            catch (Exception)
            {
                // On failure the out value is always null.
                task = null;
                return false;
            }
        }

        private static bool TryParseParameter(string parameter, out KeyValuePair<string, string>? value)
        {
            var kvpParam = parameter.Split('=');

            if (kvpParam.Length == 1)
            {
                value = new KeyValuePair<string, string>(kvpParam[0], null);
                return true;
            }

            if (kvpParam.Length == 2)
            {
                value = new KeyValuePair<string, string>(kvpParam[0], kvpParam[1]);
                return true;
            }

            value = default;
            return false;
        }
    }
}
