using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using QuameLor.Core.Logging;
using QuameLor.ISDS.Model;

namespace App.Signing
{
    /// <summary>
    /// Base of the data box entities read from an ISDS reply element (owners, users).
    /// </summary>
    public class IsdsEntity
    {
        /// <summary>
        /// The element the entity was read from; null for an empty entity.
        /// </summary>
        public XmlElement Source { get; private set; }

        public IsdsEntity(XmlElement element)
        {
            Source = element;
        }
    }

    /// <summary>
    /// The header of a message read from a message reply: its envelope record, whether the
    /// service verified it, and its annotation.
    /// </summary>
    public class MessageHeader
    {
        public MessageRecord Record;
        public bool Verified;
        public string Annotation;
        public string AnnotationType;

        public MessageHeader(XmlElement headerElement)
        {
            Record = new MessageRecord(headerElement);
        }

        /// <summary>
        /// The message's record (the same as Record).
        /// </summary>
        public MessageRecord Message => Record;
    }

    /// <summary>
    /// A message that could not be sent or downloaded, with the reason.
    /// </summary>
    public class SendError
    {
        public SendError(MessageRecord message, string errorMessage)
        {
            Message = message;
            ErrorMessage = errorMessage;
        }

        public MessageRecord Message { get; private set; }

        public string ErrorMessage { get; private set; }

        public override string ToString()
        {
            return (Message?.DmID ?? string.Empty) + ": " + ErrorMessage;
        }
    }

    /// <summary>
    /// The reply of the message author lookup (GetMessageAuthor).
    /// </summary>
    public class AuthorLookupResult : DataBoxResponseBase
    {
        public SenderIdentity Author;

        public AuthorLookupResult(HttpWebResponse response) : base(response)
        {
        }

        public AuthorLookupResult(XmlElement element) : base(element)
        {
            if (element != null)
                Author = new SenderIdentity(element);
        }
    }

    /// <summary>
    /// A downloaded signed data message (ZFO): the multipart reply's signed content is written to
    /// a temporary file, ZFOFile.
    /// </summary>
    public class DataMessageResponse : IMessageResult
    {
        public string ZFOFile;

        public DataMessageResponse(HttpWebResponse response, DataMessageType type, string messageId)
        {
            // The reply is read here; Response stays null so that IsErrorStatus judges the
            // dmStatus read from it (a kept Response counts as a failed call).
            Type = type;
            this.messageId = messageId;
            ReadMultipart(response, ReadSignature);
        }

        /// <summary>
        /// Writes the dmSignature element's Base64 content to the temporary file.
        /// </summary>
        private bool ReadSignature()
        {
            if (!"dmSignature".Equals(reader.LocalName, StringComparison.OrdinalIgnoreCase))
                return false;
            ZFOFile = Path.Combine(QuameLor.Core.Util.GetTempFolder(true), (messageId ?? Guid.NewGuid().ToString("N")) + ".zfo");
            using (FileStream file = File.Create(ZFOFile))
            {
                byte[] buffer = new byte[65536];
                int read;
                while ((read = reader.ReadElementContentAsBase64(buffer, 0, buffer.Length)) > 0)
                    file.Write(buffer, 0, read);
            }
            return true;
        }
    }

    /// <summary>
    /// The data box the client is logged in to.
    /// </summary>
    public class IsdsSession
    {
        public string DbID;
        public string UserName;
        public DateTime LoggedInAt = DateTime.Now;
    }

    /// <summary>
    /// The operation the client runs, with the time of its login.
    /// </summary>
    public class IsdsOperation
    {
        private readonly string description;
        private readonly DateTime lastLogin;

        public IsdsOperation(string description, DateTime lastLogin)
        {
            this.description = description;
            this.lastLogin = lastLogin;
        }

        public string GetDescription()
        {
            return description;
        }

        public string GetLastLogin()
        {
            return lastLogin == DateTime.MinValue ? string.Empty : lastLogin.ToString("g", LocaleSettings.Culture);
        }
    }

    /// <summary>
    /// An open connection to the data box service; Close ends it.
    /// </summary>
    public class ConnectionConfig
    {
        public HttpWebRequest Request;

        public void Close()
        {
            Request?.Abort();
            Request = null;
        }
    }

    /// <summary>
    /// Checks the service's TLS certificate: the chain must be trusted and the name must match.
    /// </summary>
    public class CertificateValidator
    {
        public bool Validate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (errors != SslPolicyErrors.None)
                Logger.Log("ISDS TLS certificate rejected: " + errors, Logger.Verbosity.Normal);
            return errors == SslPolicyErrors.None;
        }
    }

    /// <summary>
    /// Order of stored data box logins (by name), and the TLS callbacks the client registers.
    /// The callbacks accept the service's certificate only when it validates (no policy errors).
    /// </summary>
    public class LoginOrdering
    {
        public static readonly LoginOrdering Instance = new LoginOrdering();

        public static RemoteCertificateValidationCallback AcceptAnyCertificateCallback;

        public static RemoteCertificateValidationCallback AcceptAnyCertificateChainCallback;

        internal int CompareOrder(LoginInfo first, LoginInfo second)
        {
            return string.Compare(first?.BoxName, second?.BoxName, StringComparison.CurrentCultureIgnoreCase);
        }

        internal bool AcceptAnyCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        internal bool AcceptAnyCertificateChain(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return (IsdsClient.Validator ?? new CertificateValidator()).Validate(sender, certificate, chain, errors);
        }
    }

    /// <summary>
    /// Namespaces of the ISDS replies.
    /// </summary>
    public static class IsdsSchemas
    {
        public const string FaultsSchema = "http://isds.czechpoint.cz/v20/faults";
    }

    public partial class IsdsClient
    {
        public const string EnvelopeTag = "Envelope";
        public const string BodyTag = "Body";

        private sealed partial class ExecuteDataBoxFetchState
        {
            public Action<IMessageResult> OnCompleted;
        }
    }
}
