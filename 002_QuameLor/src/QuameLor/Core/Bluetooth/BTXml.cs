namespace QuameLor.Core.Bluetooth
{
    /// <summary>
    /// Root node names of the requests whose constructors name them through this class. They
    /// follow the class names, as the other requests pass them directly.
    /// </summary>
    public static class BTXMLNodes
    {
        public const string Handshake = "BTHandshakeRequest";
        public const string ImportCert = "BTImportCertRequest";
        public const string SetPin = "BTSetPinRequest";
        public const string Sign = "BTSignHashRequest";
        public const string GetRequestStatus = "BTQuerySignMasterRequest";
    }

    /// <summary>
    /// Attribute names read from the device's replies: the response root (result, ticket,
    /// remaining PIN attempts) and each certificate entry.
    /// </summary>
    public static class BTXMLProperties
    {
        public const string Result = "Result";
        public const string Ticket = "Ticket";
        public const string RemainingPinAttempts = "RemainingPinAttempts";
        public const string PKCS12_SAVE_ALIAS = "Alias";
        public const string CERT_ISSUER_CN = "IssuerCN";
        public const string CERT_VALID_FROM = "ValidFrom";
        public const string CERT_VALID_TO = "ValidTo";
    }

    /// <summary>
    /// Attribute name of the subject common name in a certificate entry.
    /// </summary>
    public static class Com
    {
        public const string CN = "CN";
    }

    /// <summary>
    /// Message templates of the requests. {0} is the root node name and {1} the ticket text from
    /// BTRequest.getTicketAsBase64; the request's own values follow from {2} on. The generate
    /// certificate request is built from a head, optional elements (each with {0} as its value)
    /// and the footer closing the root node.
    /// </summary>
    public static class BTRequests
    {
        private const string TicketOnly = "<{0}><Ticket>{1}</Ticket></{0}>";

        public static string getCloseConnectionTemplate() { return TicketOnly; }
        public static string getGetCertListTemplate() { return TicketOnly; }

        public static string getDHPubKExchangeTemplate()
        {
            return "<{0}><Ticket>{1}</Ticket><p>{2}</p><g>{3}</g><Bob>{4}</Bob></{0}>";
        }

        public static string getCompleteSolraLixCertTemplate()
        {
            return "<{0}><Ticket>{1}</Ticket><RequestId>{2}</RequestId><Alias>{3}</Alias><Password>{4}</Password></{0}>";
        }

        public static string getDeletePendingCertReqRequesTemplate()
        {
            return "<{0}><Ticket>{1}</Ticket><RequestId>{2}</RequestId><RequestType>{3}</RequestType><Auth>{4}</Auth></{0}>";
        }

        public static string getDownloadSignMasterCertTemplate()
        {
            return "<{0}><Ticket>{1}</Ticket><RequestId>{2}</RequestId><Env>{3}</Env><Alias>{4}</Alias><Password>{5}</Password></{0}>";
        }

        public static string getDownloadSolraLixCertTemplate()
        {
            return "<{0}><Ticket>{1}</Ticket><RequestId>{2}</RequestId><CertType>{3}</CertType></{0}>";
        }

        public static string getGetCertificateChainTemplate()
        {
            return "<{0}><Ticket>{1}</Ticket><Alias>{2}</Alias></{0}>";
        }

        public static string getGetExpiringCertListTemplate()
        {
            return "<{0}><Ticket>{1}</Ticket><Substring>{2}</Substring><SubstringField>{3}</SubstringField><Days>{4}</Days></{0}>";
        }

        public static string getGetPendingCertReuestsListTemplate()
        {
            return "<{0}><Ticket>{1}</Ticket><Type>{2}</Type><Filter>{3}</Filter></{0}>";
        }

        public static string getGenCertTemplateStart() { return "<{0}><Ticket>{1}</Ticket><Type>{2}</Type>"; }
        public static string getGenCertTemplateCN() { return "<Name>{0}</Name>"; }
        public static string getGenCertTemplateEMAIL() { return "<Email>{0}</Email>"; }
        public static string getGenCertTemplateLOGIN() { return "<Login>{0}</Login>"; }
        public static string getGenCertTemplatePASS() { return "<Password>{0}</Password>"; }
        public static string getGenCertTemplateENV() { return "<Environment>{0}</Environment>"; }
        public static string getGenCertTemplateSET_KEY_STORE_ALIAS() { return "<Alias>{0}</Alias>"; }
        public static string getGenCertTemplateSET_KEY_STORE_PASS() { return "<StorePassword>{0}</StorePassword>"; }
        public static string getTemplateAPDUFooter() { return "</{0}>"; }
    }
}
