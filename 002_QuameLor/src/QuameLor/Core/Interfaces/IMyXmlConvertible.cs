/*
 * Lets a type write itself as an XmlElement for the given XmlDocument, with the requested
 * encryption mode for login data.
 */
using System.Xml;
using QuameLor.Core.Login;

namespace QuameLor.Core.Interfaces {
	public interface IMyXmlConvertible {
		XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode);
	}
}
