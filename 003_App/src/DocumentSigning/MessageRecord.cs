/*
 * Maps one message between its XML form and a record object derived from CallbackTypes, and
 * derives a file name or archive path for it. The XML constructor reads each field from a child
 * element or an attribute, with names supplied by MessageStrings keys, and parses numbers, flags
 * and times. ExportToXml writes the fields back as child elements under a new element, with a
 * caller-supplied index. BuildFilePath joins the message ID and a sanitized subject into a file
 * name and can place it under a per-user archive folder, creating that folder. Setting
 * AttachmentSize also recomputes DmAttachmentSizeReal.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Xml;
using QuameLor.Core;

namespace DocumentSigning
{
	//通过xml生成message实例
	public class MessageRecord : CallbackTypes
	{
		/// <summary>
		/// Nothing is read or derived here, so AttachmentSize and DmAttachmentSizeReal keep their
		/// defaults.
		/// </summary>
		public MessageRecord() : base()
		{
		}
		
		/// <summary>
		/// A null element or one without child nodes yields the same record as the parameterless
		/// constructor, and no attributes are read from it.
		/// </summary>
		public  MessageRecord(XmlElement xe)  : base()
		{
			if (xe == null || !xe.HasChildNodes)
				return;

			// The case state, dmHasDeliveredFile and dmUief come from attributes of xe, and every
			// other field comes from child element text via GetElementText.
			dmCaseState                         = xe.GetAttribute(MessageStrings.c08f9929d101551add6612a6850e54c32(326548));
			DmID                                = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(324679));
			dmType                              = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(353308));
			DmSender                            = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(353329));
			dmRecipient                         = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(353346));
			// TryParse writes its out field even when it fails, so a missing or malformed value
			// sets the field to 0 or false.
			int.TryParse(GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(353377)), out DmSenderType);
			dmSenderIdent                       = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(353402));
			dmSenderRefNumber                   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(353425));
			dmRecipientIdent                    = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(327009));
			dmRecipientRefNumber                = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(324280));
			dmSenderAddress                     = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326561));
			dmRecipientAddress                  = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(327040));
			dmAmbiguousRecipient                = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(323850));
			dmSenderOrgUnit                     = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326912));
			DmAnnotation                        = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326588));

			// With this fallback, a record built from XML never has an empty DmAnnotation, and
			// BuildFilePath needs that subject to build a name.
			if (string.IsNullOrEmpty(DmAnnotation))
				DmAnnotation = ErrorMessages.MessageList_NoSubject;

			dmSenderOrgUnitNum                  = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326613));
			dmRecipientOrgUnit                  = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326687));
			dmRecipientOrgUnitNum               = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326654));
			dmToHands                           = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326722));
			dmLegalTitleSect                    = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326749));
			dmLegalTitlePoint                   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326780));
			dmPersonalDelivery                  = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326813));
			dmSenderIdentAttr                   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326846));
			dmRecipientIdentAttr                = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326877));
			bool.TryParse(GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326931)), out dmPublished);
			bool.TryParse(GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326968)), out dmAllowSubstDelivery);
			int.TryParse(GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(348072)), out dmLegalTitleYear);
			int attSize;
			// Going through a temporary makes the AttachmentSize setter run, so
			// DmAttachmentSizeReal is updated too. If parsing fails, neither size changes.
			if (int.TryParse(GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(348103)), out attSize))
				AttachmentSize = attSize;
			// Both times use one exact format from MessageStrings and the invariant culture, and
			// are taken as local time. A value that does not match leaves DateTime.MinValue.
			// ExportToXml formats with the same key.
			DateTime.TryParseExact(GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(348010)), MessageStrings.c08f9929d101551add6612a6850e54c32(200175), CallbackTypes.INVARIANT_CULTURE, DateTimeStyles.AssumeLocal, out dmDeliveryTime);
			DateTime.TryParseExact(GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(348039)), MessageStrings.c08f9929d101551add6612a6850e54c32(200175), CallbackTypes.INVARIANT_CULTURE, DateTimeStyles.AssumeLocal, out dmAcceptanceTime);
			bool.TryParse(xe.GetAttribute(MessageStrings.c08f9929d101551add6612a6850e54c32(347278)), out dmHasDeliveredFile);
			int.TryParse(xe.GetAttribute(MessageStrings.c08f9929d101551add6612a6850e54c32(347291)), out dmUief);
		}
		
		int attachmentSize;
		
		public int AttachmentSize
		{
			get { return attachmentSize; }
			set {
				attachmentSize = value;
				// Rounds three quarters of the value up. For example, 1000 gives 750, 1001 gives
				// 750.75 and so 751, and 0 gives 0.
				DmAttachmentSizeReal = (int)Math.Ceiling(value * 0.75);
			}
		}
		
		int attachmentSizeReal;
		
		/// <summary>
		/// Only the AttachmentSize setter changes this, so it always matches the last size assigned
		/// there.
		/// </summary>
		public int DmAttachmentSizeReal
		{
			get { return attachmentSizeReal; }
			private set { attachmentSizeReal = value; }
		}
		
		string GetElementText(XmlElement element, 
			string name, 
			string defaultValue = null  )
		{
			// Delegates to IsdsService.GetElementText and always passes a fixed third argument
			// taken from MessageStrings.
			return IsdsService.GetElementText(element, name, MessageStrings.c08f9929d101551add6612a6850e54c32(316571));
		}
		
		/// <summary>
		/// Builds an element owned by doc but not attached to it, so the caller must append it.
		/// Element names use the same MessageStrings keys that the XML constructor reads.
		/// </summary>
		[Obsolete] 
		public XmlElement ExportToXml(XmlDocument doc, int index  )
		{
			XmlElement de = null;
			try {
				de = IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(353291));
				// The index comes only from the caller, and the constructor never reads it back.
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(332933), index.ToString()));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326548), dmCaseState));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(324679), DmID));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(353308), dmType));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(353329), DmSender));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(353346), dmRecipient));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(353377), DmSenderType.ToString()));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(353402), dmSenderIdent));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(353425), dmSenderRefNumber));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(327009), dmRecipientIdent));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(324280), dmRecipientRefNumber));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326561), dmSenderAddress));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(327040), dmRecipientAddress));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(323850), dmAmbiguousRecipient));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326912), dmSenderOrgUnit));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326588), DmAnnotation));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326613), dmSenderOrgUnitNum));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326687), dmRecipientOrgUnit));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326654), dmRecipientOrgUnitNum));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326722), dmToHands));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326749), dmLegalTitleSect));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326780), dmLegalTitlePoint));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326813), dmPersonalDelivery));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326846), dmSenderIdentAttr));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326877), dmRecipientIdentAttr));
				// Flags are written as lowercase "true" or "false", and bool.TryParse accepts
				// either case when reading them.
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326931), dmPublished.ToString().ToLower()));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326968), dmAllowSubstDelivery.ToString().ToLower()));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(348072), dmLegalTitleYear.ToString()));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(348103), AttachmentSize.ToString()));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(348010), dmDeliveryTime.ToString(MessageStrings.c08f9929d101551add6612a6850e54c32(200175))));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(348039), dmAcceptanceTime.ToString(MessageStrings.c08f9929d101551add6612a6850e54c32(200175))));
			} catch (Exception) {
			
			}
			return de;
		}
		
		/// <summary>
		/// Returns one of four results: the bare file name, the full archive path, an empty string
		/// when no archive root is set, or null when any step throws.
		/// </summary>
		public string BuildFilePath(bool withFolder)
		{
			try {
				// If DmAnnotation is null, which can happen after the parameterless constructor,
				// Replace throws and the catch returns null.
				string safeSubject = DmAnnotation.Replace('@', '_') ;
				// Each invalid file name character is replaced by a MessageStrings separator. For
				// example, "a/b@c" becomes "a" and "b_c" joined by that separator, because '@' was
				// already turned into '_'.
				safeSubject = String.Join(MessageStrings.c08f9929d101551add6612a6850e54c32(12594), safeSubject.Split(System.IO.Path.GetInvalidFileNameChars()) );

				// The message ID comes first, then a fixed separator and the subject, then a fixed
				// suffix from MessageStrings.
				string fileName = DmID + MessageStrings.c08f9929d101551add6612a6850e54c32(231247) + safeSubject + MessageStrings.c08f9929d101551add6612a6850e54c32(32484) ;

				if (withFolder)
				{
					string baseFolder = SearchResultsForm.GetArchiveRootPath();
					// A missing archive root is logged and returned as an empty string, which
					// keeps it apart from the null that signals an exception.
					if (string.IsNullOrEmpty(baseFolder))
					{
						QuameLor.Core.Logger.Log(MessageStrings.c08f9929d101551add6612a6850e54c32(353462), QuameLor.Core.Logger.Verbosity.Normal);
						return string.Empty;
					}
					// Without a data box service the subfolder is empty, and Path.Combine then
					// returns baseFolder, so the file goes straight into the archive root.
					string subFolder = SearchResultsForm.DataBoxService != null ? SearchResultsForm.DataBoxService.GetUserName() : string.Empty;
					var folder = System.IO.Path.Combine(baseFolder, subFolder);
					// The folder is created as a side effect whenever a full path is requested. If
					// creation fails, the catch below handles it.
					if (!System.IO.Directory.Exists(folder))
						System.IO.Directory.CreateDirectory(folder);
					return System.IO.Path.Combine(folder, fileName);
				}
				return fileName;
			} catch (Exception ee) {
				// Logs the full exception text, including the stack trace, before returning null.
				QuameLor.Core.Logger.Log(MessageStrings.c08f9929d101551add6612a6850e54c32(353581) + ee.ToString(), QuameLor.Core.Logger.Verbosity.Normal);
				return null;
			}
		}
		
	}
}
