namespace QuameLor.Core.HSMService
{
    using Dalvavia.Generators;
    using Dalvavia.SignPDF;
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [GeneratedCode("System.Web.Services", "4.8.9221.0"), DebuggerStepThrough, DesignerCategory("code")]
    public class SealCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SealCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public int Result
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (int)this.results[0];
            }
        }

        public byte[] Output
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (byte[])this.results[1];
            }
        }

        public string StatusMessage
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (string)this.results[2];
            }
        }
    }
}
