/*
 * Holds a broadcast listener ID as a plain settable property, with a parameterless constructor.
 */
namespace QuameLor.Core.Login.Agent.Data {

    public class GoodbyeData {
        private string _broadcastListenerID;

        public GoodbyeData() {

        }

        public string BroadcastListenerID {
            get { return this._broadcastListenerID; }
            set {
                this._broadcastListenerID = value;
            }
        }
    }
}
