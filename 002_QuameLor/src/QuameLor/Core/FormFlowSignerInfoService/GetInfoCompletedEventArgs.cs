namespace QuameLor.Core.FormFlowSignerInfoService
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [GeneratedCode("System.Web.Services", "4.8.9032.0"), DebuggerStepThrough, DesignerCategory("code")]
    public class GetInfoCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetInfoCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public Components Result
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (Components)this.results[0];
            }
        }

        public User user
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (User)this.results[1];
            }
        }

        public Organization[] organizations
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (Organization[])this.results[2];
            }
        }

        public int status
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (int)this.results[3];
            }
        }

        public string statusMessage
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (string)this.results[4];
            }
        }

        public bool useMultiCompanySoftCardId
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (bool)this.results[5];
            }
        }

        public bool useMultiCompanySoftCardIdSpecified
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (bool)this.results[6];
            }
        }
    }
}
