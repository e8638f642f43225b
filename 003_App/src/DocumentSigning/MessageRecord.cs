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
		public MessageRecord() : base()
		{
		}
		
		/// <summary>
		/// Fills the record from a message element. Values that are missing or fail to parse keep
		/// their defaults.
		/// </summary>
		public  MessageRecord(XmlElement xe)  : base()
		{
			// An empty or missing element leaves every field at its default and DmAnnotation null.
			// BuildFilePath then fails on Replace and returns null.
			if (xe == null || !xe.HasChildNodes)
				return;

			ca84744564eb07bd7518e5b54a2195a57  = xe.GetAttribute(MessageStrings.c08f9929d101551add6612a6850e54c32(326548));
			DmID                                = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(324679));
			cd3616e740451b1ca7f96ff9e6b65e1c4   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(353308));
			DmSender                            = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(353329));
			c29216fb5319f0cff12d4cda91efff9cc   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(353346));
			// On a failed parse TryParse sets the out field to its default (0, false, or
			// DateTime.MinValue for dates), so bad or missing values read as defaults.
			int.TryParse(GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(353377)), out c237b04da120323967b658107b9c98074);
			c17d3767bbe9fcae292598818b84b934b   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(353402));
			c08e00b273198b1b7da122f12fa966bcb   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(353425));
			c34cd224f2e2b19f16d771e574cac0784   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(327009));
			cda3d4b03080e7c248ceb7fd760fc738c   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(324280));
			c85589195fe70a98ff30d56364601d0b6   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326561));
			c2a244319150f8a8e60cdbd2e8073df3d   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(327040));
			ca38256b57a2d1b56bb71fa6870e717f6   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(323850));
			c4d055056d83c49038183e662192e1923   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326912));
			DmAnnotation                        = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326588));

			// The placeholder keeps the subject part of the file name from being empty.
			// ExportToXml also writes it back in place of the empty value.
			if (string.IsNullOrEmpty(DmAnnotation))
				DmAnnotation = ErrorMessages.MessageList_NoSubject;

			c1c530cf22d3e1566cb4694de78f0a54e   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326613));
			c7dae727d33400d87169c81fcfc77ea13   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326687));
			cf78fcec1cdfd6a578f13d8ed73aaa488   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326654));
			cf3ad6ac395ce4e6a8448f7d4308d6e7f   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326722));
			cb550538c5531d66e17cd706c300e610e   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326749));
			cc298fb86decc1f182393199d8e3b8b43   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326780));
			cf6d0070cd3391b24a4d1d8b4ffd94f30   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326813));
			c88c5ee0c81d6b7bd0aafafefb9927730   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326846));
			c4ab54f1b5eb68268bb99aec72a602740   = GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326877));
			bool.TryParse(GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326931)), out c7cabf970fc088b83b08ad3116120feac);
			bool.TryParse(GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(326968)), out ca91ae7f4f11d4027a2c226d1f5bc8a84);
			int.TryParse(GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(348072)), out cec4857609d38d74ce9b88dc32ad9c2b8);
			int attSize;
			// Goes through the setter rather than parsing straight into a field, so the real size
			// is derived too. On a parse failure both sizes stay 0.
			if (int.TryParse(GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(348103)), out attSize))
				AttachmentSize = attSize;
			// Parsed with the same format string ExportToXml writes, so an exported date reads
			// back unchanged down to that format's precision.
			DateTime.TryParseExact(GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(348010)), MessageStrings.c08f9929d101551add6612a6850e54c32(200175), CallbackTypes.cc7ee3198db15f6099ce80e32032cdd5d, DateTimeStyles.AssumeLocal, out cd9c28ea7f8e87b718dec32c94e154f17);
			DateTime.TryParseExact(GetElementText(xe, MessageStrings.c08f9929d101551add6612a6850e54c32(348039)), MessageStrings.c08f9929d101551add6612a6850e54c32(200175), CallbackTypes.cc7ee3198db15f6099ce80e32032cdd5d, DateTimeStyles.AssumeLocal, out caadea22e39b0e6df09fe77731d141e67);
			bool.TryParse(xe.GetAttribute(MessageStrings.c08f9929d101551add6612a6850e54c32(347278)), out cd275ff801a8aec1f1058371a082f9ff2);
			int.TryParse(xe.GetAttribute(MessageStrings.c08f9929d101551add6612a6850e54c32(347291)), out c11803e889e3c243cef27ae50df53ec20);
		}
		
		int attachmentSize;
		
		/// <summary>
		/// Setting this is the only way DmAttachmentSizeReal changes, so the two stay in step.
		/// </summary>
		public int AttachmentSize
		{
			get { return attachmentSize; }
			set {
				attachmentSize = value;
				// Three quarters of the stored size, rounded up: 1000 gives 750, 1001 gives 751
				// (750.75 up), 0 gives 0. The multiply is done in double, so it cannot overflow
				// int.
				DmAttachmentSizeReal = (int)Math.Ceiling(value * 0.75);
			}
		}
		
		int attachmentSizeReal;
		
		public int DmAttachmentSizeReal
		{
			get { return attachmentSizeReal; }
			private set { attachmentSizeReal = value; }
		}
		
		string GetElementText(XmlElement element, 
			string name, 
			string defaultValue = null  )
		{
			return IsdsService.GetElementText(element, name, MessageStrings.c08f9929d101551add6612a6850e54c32(316571));
		}
		
		[Obsolete] 
		public XmlElement ExportToXml(XmlDocument doc, int index  )
		{
			// Any exception is swallowed. The result is null if the root element can't be created,
			// or else an element holding only the children appended before the failure.
			XmlElement de = null;
			try {
				de = IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(353291));
				// The index is written only here; the constructor does not read it back.
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(332933), index.ToString()));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326548), ca84744564eb07bd7518e5b54a2195a57));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(324679), DmID));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(353308), cd3616e740451b1ca7f96ff9e6b65e1c4));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(353329), DmSender));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(353346), c29216fb5319f0cff12d4cda91efff9cc));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(353377), c237b04da120323967b658107b9c98074.ToString()));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(353402), c17d3767bbe9fcae292598818b84b934b));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(353425), c08e00b273198b1b7da122f12fa966bcb));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(327009), c34cd224f2e2b19f16d771e574cac0784));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(324280), cda3d4b03080e7c248ceb7fd760fc738c));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326561), c85589195fe70a98ff30d56364601d0b6));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(327040), c2a244319150f8a8e60cdbd2e8073df3d));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(323850), ca38256b57a2d1b56bb71fa6870e717f6));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326912), c4d055056d83c49038183e662192e1923));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326588), DmAnnotation));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326613), c1c530cf22d3e1566cb4694de78f0a54e));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326687), c7dae727d33400d87169c81fcfc77ea13));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326654), cf78fcec1cdfd6a578f13d8ed73aaa488));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326722), cf3ad6ac395ce4e6a8448f7d4308d6e7f));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326749), cb550538c5531d66e17cd706c300e610e));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326780), cc298fb86decc1f182393199d8e3b8b43));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326813), cf6d0070cd3391b24a4d1d8b4ffd94f30));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326846), c88c5ee0c81d6b7bd0aafafefb9927730));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326877), c4ab54f1b5eb68268bb99aec72a602740));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326931), c7cabf970fc088b83b08ad3116120feac.ToString().ToLower()));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(326968), ca91ae7f4f11d4027a2c226d1f5bc8a84.ToString().ToLower()));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(348072), cec4857609d38d74ce9b88dc32ad9c2b8.ToString()));
				// The raw size is exported, not DmAttachmentSizeReal, so reading the element again
				// derives the same real size.
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(348103), AttachmentSize.ToString()));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(348010), cd9c28ea7f8e87b718dec32c94e154f17.ToString(MessageStrings.c08f9929d101551add6612a6850e54c32(200175))));
				de.AppendChild(IsdsService.CreateXmlElement(doc, MessageStrings.c08f9929d101551add6612a6850e54c32(348039), caadea22e39b0e6df09fe77731d141e67.ToString(MessageStrings.c08f9929d101551add6612a6850e54c32(200175))));
			} catch (Exception) {
			
			}
			return de;
		}
		
		/// <summary>
		/// Builds the message file name, optionally inside the save folder, and creates that folder
		/// if needed.
		/// </summary>
		public string BuildFilePath(bool withFolder)
		{
			try {
				// '@' is a legal file-name character, so it needs its own replacement.
				string safeSubject = DmAnnotation.Replace('@', '_') ;
				// Each invalid file-name character becomes one copy of the separator, so "a//b"
				// keeps two separators side by side.
				safeSubject = String.Join(MessageStrings.c08f9929d101551add6612a6850e54c32(12594), safeSubject.Split(System.IO.Path.GetInvalidFileNameChars()) );

				// The same DmID and subject always yield the same name, so saving again targets
				// the same file.
				string fileName = DmID + MessageStrings.c08f9929d101551add6612a6850e54c32(231247) + safeSubject + MessageStrings.c08f9929d101551add6612a6850e54c32(32484) ;

				if (withFolder)
				{
					string baseFolder = SearchResultsForm.c591a321ac27042b5fd22866096913734();
					// An empty string here means no base folder is set, while null means an
					// exception was caught. Callers need to tell the two apart.
					if (string.IsNullOrEmpty(baseFolder))
					{
						QuameLor.Core.Logger.Log(MessageStrings.c08f9929d101551add6612a6850e54c32(353462), QuameLor.Core.Logger.Verbosity.Normal);
						return string.Empty;
					}
					// Without a sub-folder source, Path.Combine with an empty part returns
					// baseFolder, so files land directly in it.
					string subFolder = SearchResultsForm.c8309dacb6477209c6f94577362a7e896 != null ? SearchResultsForm.c8309dacb6477209c6f94577362a7e896.cd7e43bbea262a9e9ee166527d81e53c4() : string.Empty;
					// A rooted subFolder would make Path.Combine ignore baseFolder.
					var folder = System.IO.Path.Combine(baseFolder, subFolder);
					// CreateDirectory also creates any missing parent folders.
					if (!System.IO.Directory.Exists(folder))
						System.IO.Directory.CreateDirectory(folder);
					return System.IO.Path.Combine(folder, fileName);
				}
				return fileName;
			} catch (Exception ee) {
				QuameLor.Core.Logger.Log(MessageStrings.c08f9929d101551add6612a6850e54c32(353581) + ee.ToString(), QuameLor.Core.Logger.Verbosity.Normal);
				return null;
			}
		}
		
	}
}
