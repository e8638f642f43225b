/*
 * Builds a description-and-time pair from an event element; a null element, a missing child or an
 * unparsable time leaves Text null and Date at DateTime.MinValue.
 */
using System;
using System.Xml;
using QuameLor.Core.ClassExtensions;

namespace DocumentSigning
{
  public class DatedValue
  {
    public string Text;
    public DateTime Date = DateTime.MinValue;

    public DatedValue(XmlElement dmEvents, string namespaceUri)
    {
      if (dmEvents == null)
        return;
      XmlElement element = IsdsService.FindElement(dmEvents, "eventTime", namespaceUri);
      if (element != null)
        DateTime.TryParse(element.InnerText, out Date);
      element = IsdsService.FindElement(dmEvents, "dmEventDescr", namespaceUri);
      if (element != null)
        Text = element.InnerText;
    }
  }
}
