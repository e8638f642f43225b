/*
 * Reply with no payload of its own; both constructors pass their input to the base class.
 */
using System.Net;
using System.Xml;

namespace App.Signing
{
  
    class SimpleResponse : DataBoxResponseBase
    {
        public SimpleResponse(HttpWebResponse response) : base(response)
        {
        }

        public SimpleResponse(XmlElement element):base(element)
        {

        }
    }
}
