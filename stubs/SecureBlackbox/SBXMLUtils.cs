// Stand-in for SecureBlackbox unit SBXMLUtils (not served): helpers on DOM elements (System.Xml).
using System;
using SBXMLCore;

namespace SBXMLUtils
{
    public static class __Global
    {
        /// <summary>Gives the element the Id attribute a signature reference ("#" + Id) can point at.</summary>
        public static void SetElementId(TElXMLDOMElement Element, string Id)
        {
            if (Element == null) throw new ArgumentNullException(nameof(Element));
            ((System.Xml.XmlElement)Element.Node).SetAttribute("Id", Id ?? "");
        }
    }
}
