/*
 * Base for Bluetooth request messages: each subclass builds its own XML, and getTicketAsBase64
 * supplies the ticket and nonce attributes. The ticket is static and is set by BTResponse from the
 * last parsed reply, so every request echoes the most recent ticket received.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace QuameLor.Core.Bluetooth.Model {
    public abstract partial class BTRequest {
        protected readonly string XML_HEADER = @"<?xml version=""1.0"" encoding=""utf-8""?>";
        protected string rootNodeName = "";
        protected bool bEncryptionRequired;

        /// <summary>
        /// Shared by all requests; it is replaced whenever a parsed response carries a new ticket
        /// and is otherwise reused unchanged.
        /// </summary>
        protected static byte[] awaitedTicket;
        private static RNGCryptoServiceProvider sNonceGenerator;
        private static byte[] sNonceByte;
        

        /// <summary>
        /// Interface for all request classes
        /// </summary>
        /// <param name="nodeName">XML node name, all derived classes must define this</param>
        /// <param name="encryptionRequired">Whether following stuff shall be encrypted (e.g. SignHash/SetPin requests)</param>
        public BTRequest(string nodeName, bool encryptionRequired = true) {
            rootNodeName = nodeName;
            bEncryptionRequired = encryptionRequired;

            // The generator and the buffer are created by the first request constructed and then
            // shared by all later ones.
            if (sNonceGenerator == null) {
                sNonceGenerator = new RNGCryptoServiceProvider();
            }
            if (sNonceByte == null) {
                sNonceByte = new byte[16];
            }
        }

        public bool encryptionRequired() {
            return bEncryptionRequired;
        }

        public static void setNextTicket(byte[] ticket) {
            awaitedTicket = ticket;
        }

        protected string getTicketAsBase64() {
            const string FORMAT_TICKET = " " + XML_TAG_TICKET + "=\"";
            // A null or empty ticket still yields the ticket attribute, with an empty value,
            // rather than omitting it.
            string tickets = (awaitedTicket != null && awaitedTicket.Length != 0) ? Convert.ToBase64String(awaitedTicket) : "";
            const string FORMAT_VALUE_END = "\"";
            const string FORMAT_NONCE = " " + XML_TAG_NONCE + "=\"";

            string ticket = FORMAT_TICKET + tickets + FORMAT_VALUE_END;
            byte[] nonce = sNonceByte;
            // Each call fills the buffer with 16 fresh random bytes, which encode to 24 Base64
            // characters ending in two padding signs.
            sNonceGenerator.GetBytes(nonce);

            return ticket + FORMAT_NONCE + Convert.ToBase64String(nonce) + FORMAT_VALUE_END;
        }

        public abstract string getXML();
    }
}
