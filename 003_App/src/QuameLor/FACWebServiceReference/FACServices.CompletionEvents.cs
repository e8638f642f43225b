/*
 * Exposes public events on the SOAP client whose add and remove accessors forward each
 * subscription to a private delegate field instead of compiler-generated storage. Each event pairs
 * one DocumentSigning delegate type with exactly one field, operationHandler34 through
 * operationHandler55. The event's numeric suffix does not track the field number: for example,
 * OperationCompleted082 stores into operationHandler41, so read the accessor body to find the
 * mapping. No accessor raises an event or checks its argument.
 */
namespace QuameLor.FACWebServiceReference
{
    public partial class FACServices : global::System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Subscribing the same handler twice puts it in operationHandler34's invocation list
        /// twice, so it then runs twice each time that field is invoked.
        /// </summary>
        public event global::DocumentSigning.ServiceOperationHandler34 OperationCompleted012 {
            // += combines delegates: adding null leaves the field as it was, and the first add to
            // a null field makes the field that handler.
            add { operationHandler34 += value; }
            // -= removes only the last matching occurrence. Removing a handler that was never
            // added changes nothing, and removing the sole handler sets the field back to null, so
            // whatever invokes it must check for null first.
            remove { operationHandler34 -= value; }
        }

        public event global::DocumentSigning.ServiceOperationHandler35 OperationCompleted022 {
            add { operationHandler35 += value; }
            remove { operationHandler35 -= value; }
        }

        public event global::DocumentSigning.ServiceOperationHandler36 OperationCompleted032 {
            add { operationHandler36 += value; }
            remove { operationHandler36 -= value; }
        }

        public event global::DocumentSigning.ServiceOperationHandler37 OperationCompleted042 {
            add { operationHandler37 += value; }
            remove { operationHandler37 -= value; }
        }

        public event global::DocumentSigning.ServiceOperationHandler38 OperationCompleted052 {
            add { operationHandler38 += value; }
            remove { operationHandler38 -= value; }
        }

        public event global::DocumentSigning.ServiceOperationHandler39 OperationCompleted062 {
            add { operationHandler39 += value; }
            remove { operationHandler39 -= value; }
        }

        public event global::DocumentSigning.ServiceOperationHandler40 OperationCompleted072 {
            add { operationHandler40 += value; }
            remove { operationHandler40 -= value; }
        }

        /// <summary>
        /// The delegate type differs from the ServiceOperationHandler series, but the accessors
        /// behave the same way; only the signature a subscriber must match changes.
        /// </summary>
        public event global::DocumentSigning.DownloadStartedHandler OperationCompleted082 {
            add { operationHandler41 += value; }
            remove { operationHandler41 -= value; }
        }

        public event global::DocumentSigning.UploadStartedHandler OperationCompleted092 {
            add { operationHandler42 += value; }
            remove { operationHandler42 -= value; }
        }

        public event global::DocumentSigning.ServiceOperationHandler43 OperationCompleted103 {
            add { operationHandler43 += value; }
            remove { operationHandler43 -= value; }
        }

        public event global::DocumentSigning.PageRenderedHandler OperationCompleted113 {
            add { operationHandler44 += value; }
            remove { operationHandler44 -= value; }
        }

        public event global::DocumentSigning.ResetHandler OperationCompleted122 {
            add { operationHandler45 += value; }
            remove { operationHandler45 -= value; }
        }

        public event global::DocumentSigning.ConnectionOpenedHandler OperationCompleted132 {
            add { operationHandler46 += value; }
            remove { operationHandler46 -= value; }
        }

        public event global::DocumentSigning.ServiceOperationHandler47 OperationCompleted142 {
            add { operationHandler47 += value; }
            remove { operationHandler47 -= value; }
        }

        /// <summary>
        /// The two-digit suffix breaks the pattern of the earlier events, but this event still maps
        /// to a single field, operationHandler48.
        /// </summary>
        public event global::DocumentSigning.ServiceOperationHandler48 OperationCompleted15 {
            add { operationHandler48 += value; }
            remove { operationHandler48 -= value; }
        }

        public event global::DocumentSigning.ServiceOperationHandler49 OperationCompleted16 {
            add { operationHandler49 += value; }
            remove { operationHandler49 -= value; }
        }

        public event global::DocumentSigning.ServiceOperationHandler50 OperationCompleted17 {
            add { operationHandler50 += value; }
            remove { operationHandler50 -= value; }
        }

        public event global::DocumentSigning.ServiceOperationHandler51 OperationCompleted182 {
            add { operationHandler51 += value; }
            remove { operationHandler51 -= value; }
        }

        public event global::DocumentSigning.ServiceOperationHandler52 OperationCompleted192 {
            add { operationHandler52 += value; }
            remove { operationHandler52 -= value; }
        }

        public event global::DocumentSigning.ServiceOperationHandler53 OperationCompleted202 {
            add { operationHandler53 += value; }
            remove { operationHandler53 -= value; }
        }

        public event global::DocumentSigning.ServiceOperationHandler54 OperationCompleted21 {
            add { operationHandler54 += value; }
            remove { operationHandler54 -= value; }
        }

        /// <summary>
        /// This last event uses operationHandler55, the highest field; across the file, each field
        /// from 34 to 55 is wired to exactly one event.
        /// </summary>
        public event global::DocumentSigning.PageRequestedHandler OperationCompleted22 {
            add { operationHandler55 += value; }
            remove { operationHandler55 -= value; }
        }
    }
}
