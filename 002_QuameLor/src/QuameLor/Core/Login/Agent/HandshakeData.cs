/*
 * Carries a broadcast listener ID as a settable string, which is null until assigned.
 */
namespace QuameLor.Core.Login.Agent
{
    public class HandshakeData
    {
        private string _broadcastListenerID;

        public HandshakeData()
        {
        }

        public string BroadcastListenerID
        {
            get => _broadcastListenerID;
            set => _broadcastListenerID = value;
        }
    }
}
