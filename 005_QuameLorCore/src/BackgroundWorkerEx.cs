/*
 * Adds a public Tag field so a worker can carry caller-chosen state.
 */
using System.ComponentModel;

namespace QuameLor.Core
{
    public class BackgroundWorkerEx : BackgroundWorker
    {
        public object Tag;
    }
}
