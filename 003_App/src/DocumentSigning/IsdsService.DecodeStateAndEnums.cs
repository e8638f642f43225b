/*
 * Nested helpers and endpoint enums for IsdsService: a completion handler that passes a background
 * worker's result to a callback, a resettable pending flag, and numbered endpoint,
 * endpoint-version and SOAP-version choices.
 */
using System.ComponentModel;

namespace DocumentSigning
{
    public partial class IsdsService
    {
        private sealed partial class ContentDecodeState
        {
            internal void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs args)
            {
                // A result that is not a ContentResult arrives as null; with no callback set,
                // nothing is invoked.
                Callback?.Invoke(args.Result as ContentResult);
            }
        }

        private sealed class PendingFlagState
        {
            public bool Pending;

            public PendingFlagState()
            {
            }

            internal string Reset()
            {
                Pending = false;
                return null;
            }
        }

        private enum ISDSEndPoint
        {
            Info = 0,
            Operations = 1,
            Search = 2,
            Manage = 3,
            VoDZ = 4,
        }

        public enum ISDSEndPointVersion
        {
            V1 = 0,
            V2 = 1,
        }

        public enum SoapVersion
        {
            Soap11 = 0,
            Soap12 = 1,
        }
    }
}
