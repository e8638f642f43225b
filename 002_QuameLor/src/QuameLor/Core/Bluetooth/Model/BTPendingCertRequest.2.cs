/*
 * Adds a lifecycle state to a pending certificate request and maps that state to a localized
 * display string.
 */
using QuameLor.Core.PS;

namespace QuameLor.Core.Bluetooth.Model {
    public class BTPendingCertRequest: PSPendingRequest {
        public enum RequestState {
            UNKNOWN, RECEIVED, ACCEPTED, CERT_ISSUED, REJECTED
        }
        /// <summary>
        /// Defaults to UNKNOWN, the enum's first member, so an unset state falls to the default
        /// branch and shows the generic unknown text.
        /// </summary>
        public RequestState State;

        public BTPendingCertRequest() { }

        public string GetLocalizedState() {
            switch (State) {
                case RequestState.ACCEPTED:
                    return Properties.Resources.SignMaster_Request_Accepted;
                case RequestState.CERT_ISSUED:
                    return Properties.Resources.SignMaster_Request_Accepted_CertIssued;
                case RequestState.RECEIVED:
                    return Properties.Resources.SignMaster_Request_Received;
                case RequestState.REJECTED:
                    return Properties.Resources.SignMaster_Request_Rejected;
                default:
                    return Properties.Resources.Unknown_Masculinum;
            }
        }
    }
}
