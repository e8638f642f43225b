/*
 * CMS signed message that keeps the data stream passed to CreateNew and disposes it in Destroy,
 * after the base cleanup, so the message ends up owning that stream.
 */
using SBCMS;

namespace QuameLor.Core.Subclasses
{
    public class TElSignedCMSMessageEx : TElSignedCMSMessage
    {
        System.IO.Stream inputDataStream = null;

        public TElSignedCMSMessageEx() : base()
        {
        }

        public void CreateNew(System.IO.Stream DataStream, long Offset, long Size)
        {
            inputDataStream = DataStream;
            base.CreateNew(DataStream, Offset, Size);
        }

        public override void Destroy()
        {
            base.Destroy();
            inputDataStream?.Dispose();
            inputDataStream = null;
        }
    }
}
