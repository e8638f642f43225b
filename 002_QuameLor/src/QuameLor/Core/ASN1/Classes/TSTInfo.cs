/*
 * Reads the generation time and the TSA name from a timestamp token's encapsulated content. The
 * constructor unwraps the [0] element, then an octet string whose children are parsed on demand,
 * then the TSTInfo sequence. It returns early with default values if any of these layers is
 * missing.
 */
using System;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1.Classes
{
    public class TSTInfo
    {
        private string version;
        /// <summary>
        /// MinValue stays in place when no GeneralizedTime child is found.
        /// </summary>
        private DateTime creationTime = DateTime.MinValue;
        private DN generalName;

        public TSTInfo(ASN1A0Attribute a0)
        {
            if (a0 == null || a0.ObjectCount == 0)
                return;

            ASN1OctetString os;
            if ((os = a0.GetFirstChild() as ASN1OctetString) == null)
                return;

            if (os.ObjectCount == 0)
                os.ProcessChildren();

            ASN1Sequence tstStructure;
            if ((tstStructure = os.GetFirstChild() as ASN1Sequence) == null)
                return;

            for (int i = 0; i < tstStructure.ObjectCount; i++)
            {
                ASN1Object item = tstStructure.GetObjectAt(i);

                ASN1GeneralizedTime gt;
                if ((gt = item as ASN1GeneralizedTime) != null)
                {
                    // The value is converted to local time, and if several GeneralizedTime
                    // children exist the last one wins.
                    creationTime = gt.Time.ToLocalTime().DateTime;

                }
                else if (item as ASN1A0Attribute != null)
                {
                    ASN1Object innerItem = item.GetFirstChild();

                    if (innerItem != null)
                    {
                        // The TSA name is accepted either inside a [4] directory-name tag or as a
                        // bare sequence, and any other form leaves GeneralName null.
                        if (innerItem as ASN1A4Attribute != null)
                        {
                            generalName = new DN(innerItem.GetFirstChild() as ASN1Sequence);
                        }
                        else if (innerItem as ASN1Sequence != null)
                        {
                            generalName = new DN((ASN1Sequence)innerItem);
                        }
                    }

                }
            }
        }

        #region Properties

        public string Version { get { return version; } }

        public DateTime Time { get { return creationTime; } }

        public DN GeneralName { get { return generalName; } }

        #endregion
    }
}
