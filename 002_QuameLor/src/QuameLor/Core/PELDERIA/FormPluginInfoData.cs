using System;

namespace QuameLor.Core.PELDERIA
{
    /// <summary>
    /// Evidence class for Plugin Information request 
    /// </summary>
    public class FormPluginInfoData : FormData
    {
        /// <summary>
        /// Carries only the common form data, because this request adds no fields of its own.
        /// </summary>
        public FormPluginInfoData() : base() { }
        public FormPluginInfoData(FormData commonData, Uri uri) : base(commonData,uri) { }
    }
}
