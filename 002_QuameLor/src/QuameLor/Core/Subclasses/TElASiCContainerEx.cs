/*
 * ASiC container that keeps the stream passed to Add and disposes it in Destroy, after the base
 * cleanup.
 */
using SBArcZip;
using SBASiCContainer;

namespace QuameLor.Core.Subclasses
{
    public class TElASiCContainerEx : TElASiCContainer
    {
        System.IO.Stream inputDataStream = null;

        public TElASiCContainerEx() : base()
        {
        }

        public TElZipArchiveDirectoryEntry Add(System.IO.Stream Stream, string FileName)
        {
            // Only the latest stream is held, so a second Add replaces this reference.
            inputDataStream = Stream;
            return base.Add(Stream, FileName);
        }

        public override void Destroy()
        {
            base.Destroy();
            inputDataStream?.Dispose();
            inputDataStream = null;
        }
    }
}
