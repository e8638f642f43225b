// Stand-in for SecureBlackbox unit SBBaseClasses (not served): the base of the components, which
// carries the caller's Tag.
using System;

namespace SBBaseClasses
{
    public class TSBControlBase : IDisposable
    {
        public object Tag { get; set; }

        public virtual void Dispose() { }
    }
}
