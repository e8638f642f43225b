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
    public class Preserve_getInfoCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal Preserve_getInfoCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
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

        public DocEvidence Report
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (DocEvidence)this.results[1];
            }
        }

        public byte[] XMLReport
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (byte[])this.results[2];
            }
        }

        public byte[] HTMLReport
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (byte[])this.results[3];
            }
        }

        public byte[] PDFReport
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (byte[])this.results[4];
            }
        }

        public string StatusMessage
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (string)this.results[5];
            }
        }
    }
}
