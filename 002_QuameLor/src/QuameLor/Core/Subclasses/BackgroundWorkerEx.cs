/*
 * BackgroundWorker with a public Tag field for attaching any caller-chosen object.
 */
namespace QuameLor.Core.Subclasses
{
    public class BackgroundWorkerEx : System.ComponentModel.BackgroundWorker
    {
        // Additional properties
        public object Tag;
    }
}
