/*
 * Integer codes for request states, with IsFinal marking the codes after which polling stops.
 */
namespace QuameLor.Core.ISDS.AdvancedAuthentication.MEP
{
    public static class MEPState
    {
        public const int RequestIdNotFound = -1;
        public const int Cancelled = 0;
        public const int WaitingForPushSending = 1;
        public const int RequestAccepted = 2;
        public const int RequestDeniedOrTimedOut = 3;
        public const int PushSentToDevice = 11;
        public const int UserNotified = 12;
        public const int MobileKeyStarted = 13;
        public const int PushSendingFailure = 19;

        public static bool IsFinal(int state)
        {
            // Only -1, 2 and 3 count as final, so Cancelled (0) and PushSendingFailure (19) are
            // treated as not final here.
            return state == RequestIdNotFound || state == RequestAccepted || state == RequestDeniedOrTimedOut;
        }
    }
}
