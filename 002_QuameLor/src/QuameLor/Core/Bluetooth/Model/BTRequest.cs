/*
 * Abstract base for the XML requests sent to the Bluetooth device; each subclass builds getXML
 * around the root node name given at construction. getTicketAsBase64 writes the ticket attribute
 * from the last ticket any response delivered, together with 16 fresh random bytes as rnd.
 */
using System;
using System.Security.Cryptography;

namespace QuameLor.Core.Bluetooth.Model
{
	public abstract class BTRequest
	{
		protected bool bEncryptionRequired;
		protected readonly string XML_HEADER = @"<?xml version=""1.0"" encoding=""ISO-8859-1""?>" + "\n";
		protected string rootNodeName = "";
		/// <summary>
		/// Static, so every request shares it; BTResponse sets it when a response has a ticket. A
		/// null or empty value gives ticket="".
		/// </summary>
		protected static byte[] awaitedTicket = null;

		private static RNGCryptoServiceProvider randGen = null;
		private static byte[] bytes = null;

		public BTRequest(string nodeName, bool encryptionRequired = true)
		{
			this.rootNodeName = nodeName;
			this.bEncryptionRequired = encryptionRequired;

			// Initialize random generator if not done
			if (randGen == null)
				randGen = new RNGCryptoServiceProvider();
			// One buffer shared by all instances, refilled on every getTicketAsBase64 call.
			if (bytes == null)
				bytes = new byte[16];
		}

		public bool encryptionRequired()
		{
			return this.bEncryptionRequired;
		}

		public static void setNextTicket(byte[] ticket)
		{
			BTRequest.awaitedTicket = ticket;
		}

		protected string getTicketAsBase64()
		{
			string ticketB64 = BTRequest.awaitedTicket == null || BTRequest.awaitedTicket.Length == 0 ?
				"" : Convert.ToBase64String(BTRequest.awaitedTicket);
			string strTicket = @"ticket=""" + ticketB64 + @"""";

			randGen.GetBytes(bytes);

			return strTicket + @" rnd=""" + Convert.ToBase64String(bytes) + @"""";
		}

		public abstract string getXML();
	}
}
