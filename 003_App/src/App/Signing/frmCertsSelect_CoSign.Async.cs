/*
 * Adds two private enums to the partial form class: one lists conversion availability states, the
 * other termination reasons None, Cancel and Error.
 */
using System.Windows.Forms;

namespace App.Signing
{
    public partial class BatchSignForm : QuameLor.Core.FormWithWait
    {
        private enum ConversionAvailability
        {
            Available,
            SubscriptionNotValid,
            NotRegistered,
            LTDUnavailable
        }

        private enum eTerminationReason
        {
            None, Cancel, Error
        }
    }
}
