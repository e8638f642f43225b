/*
 * Declares twenty-two public events on the FACServices SOAP client. Each event is backed by its
 * own private delegate field, which holds the combined list of subscribers. Every add and remove
 * accessor updates its field without a lock. It takes a snapshot of the field, builds a new
 * delegate with Delegate.Combine or Delegate.Remove, and publishes it with
 * Interlocked.CompareExchange, retrying until no other thread has changed the field in between.
 * The events share no state with one another, so subscribing to one never affects another, and the
 * accessors require no particular call order.
 */
namespace QuameLor.FACWebServiceReference {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    public partial class FACServices : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Subscriber list for OperationCompleted1. It is null until the first handler is added,
        /// and it returns to null once the last handler is removed, because Delegate.Remove yields
        /// null when nothing is left.
        /// </summary>
        private DocumentSigning.ValidationFailedHandler operationHandler12;

        /// <summary>
        /// Backing field for OperationCompleted2. The field digits run from 12 to 33 while the
        /// event suffixes follow a different sequence, so match each event to the field its
        /// accessors name, not by the digits.
        /// </summary>
        private DocumentSigning.ServiceOperationHandler13 operationHandler13;

        private DocumentSigning.ServiceOperationHandler14 operationHandler14;

        /// <summary>
        /// Backing field for OperationCompleted4, typed DownloadCompletedHandler rather than a
        /// numbered handler type. Its accessors must cast to this type, so the field and event
        /// types have to stay identical.
        /// </summary>
        private DocumentSigning.DownloadCompletedHandler operationHandler15;

        private DocumentSigning.ServiceOperationHandler16 operationHandler16;

        /// <summary>
        /// Backing field for OperationCompleted6, typed ItemRemovedHandler. Like every field here,
        /// it is written only through its event's CompareExchange loop.
        /// </summary>
        private DocumentSigning.ItemRemovedHandler operationHandler17;

        private DocumentSigning.ServiceOperationHandler18 operationHandler18;

        private DocumentSigning.ServiceOperationHandler19 operationHandler19;

        private DocumentSigning.ServiceOperationHandler20 operationHandler20;

        private DocumentSigning.ServiceOperationHandler21 operationHandler21;

        private DocumentSigning.ServiceOperationHandler22 operationHandler22;

        private DocumentSigning.ServiceOperationHandler23 operationHandler23;

        private DocumentSigning.ServiceOperationHandler24 operationHandler24;

        private DocumentSigning.ServiceOperationHandler25 operationHandler25;

        private DocumentSigning.ServiceOperationHandler26 operationHandler26;

        /// <summary>
        /// Backing field for OperationCompleted162, typed ConnectionClosedHandler.
        /// </summary>
        private DocumentSigning.ConnectionClosedHandler operationHandler27;

        private DocumentSigning.ServiceOperationHandler28 operationHandler28;

        private DocumentSigning.ServiceOperationHandler29 operationHandler29;

        private DocumentSigning.ServiceOperationHandler30 operationHandler30;

        private DocumentSigning.ServiceOperationHandler31 operationHandler31;

        /// <summary>
        /// Backing field for OperationCompleted212, typed UploadCompletedHandler.
        /// </summary>
        private DocumentSigning.UploadCompletedHandler operationHandler32;

        /// <summary>
        /// Last of the backing fields, used by OperationCompleted222. Adding an event means adding
        /// a field and a pair of accessors that name that same field in every reference.
        /// </summary>
        private DocumentSigning.ServiceOperationHandler33 operationHandler33;

        /// <summary>
        /// Subscribing with += runs the add accessor, and unsubscribing with -= runs remove. Both
        /// act only on operationHandler12, and neither invokes any handler.
        /// </summary>
        public event DocumentSigning.ValidationFailedHandler OperationCompleted1{ add { DocumentSigning.ValidationFailedHandler local0 = this.operationHandler12, local1; DocumentSigning.ValidationFailedHandler exp0;
                // local1 is the snapshot and exp0 is the new list. CompareExchange stores exp0
                // only if the field still equals local1, and it returns whatever it found.
                // Example: the field is null, thread A adds h1, but thread B adds h2 first. A's
                // exchange returns h2, which differs from A's null snapshot, so A retries from h2
                // and publishes the list h2, h1.
                do { local1 = local0; exp0 = (DocumentSigning.ValidationFailedHandler)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler12, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ValidationFailedHandler local2 = this.operationHandler12, local3; DocumentSigning.ValidationFailedHandler exp5;
                // Delegate.Remove drops the last occurrence of value. If value was never added,
                // exp5 is the snapshot itself, so the exchange writes back the same reference and
                // the loop exits after one pass.
                do { local3 = local2; exp5 = (DocumentSigning.ValidationFailedHandler)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler12, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted2 reads and writes operationHandler13 only.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler13 OperationCompleted2{ add { DocumentSigning.ServiceOperationHandler13 local0 = this.operationHandler13, local1; DocumentSigning.ServiceOperationHandler13 exp0;
                // The loop test casts both sides to object so that it compares references.
                // Delegate equality compares invocation lists, so a different list built by
                // another thread could test equal and end the loop with this thread's update lost.
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler13)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler13, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler13 local2 = this.operationHandler13, local3; DocumentSigning.ServiceOperationHandler13 exp5;
                // A handler added twice appears twice in the list, and each remove takes out one
                // copy. It keeps receiving calls until it has been removed as many times as it was
                // added.
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler13)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler13, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted3 reads and writes operationHandler14 only.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler14 OperationCompleted3{ add { DocumentSigning.ServiceOperationHandler14 local0 = this.operationHandler14, local1; DocumentSigning.ServiceOperationHandler14 exp0;
                // Combine appends value after the existing entries, so handlers are invoked in the
                // order they were subscribed. Example: adding f then g yields the list f, g.
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler14)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler14, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler14 local2 = this.operationHandler14, local3; DocumentSigning.ServiceOperationHandler14 exp5;
                // Remove with a null value returns the current list unchanged, so unsubscribing
                // null makes a single pass and alters nothing.
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler14)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler14, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted4 uses operationHandler15.
        /// </summary>
        public event DocumentSigning.DownloadCompletedHandler OperationCompleted4{ add { DocumentSigning.DownloadCompletedHandler local0 = this.operationHandler15, local1; DocumentSigning.DownloadCompletedHandler exp0;
                // The cast back to DownloadCompletedHandler is needed because Combine returns the
                // base Delegate type. Both operands are of this delegate type or null, so the
                // result has the same type.
                do { local1 = local0; exp0 = (DocumentSigning.DownloadCompletedHandler)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler15, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.DownloadCompletedHandler local2 = this.operationHandler15, local3; DocumentSigning.DownloadCompletedHandler exp5;
                // Removal matches by target and method, not by delegate instance, so a freshly
                // created delegate for the same method on the same object unsubscribes the earlier
                // one.
                do { local3 = local2; exp5 = (DocumentSigning.DownloadCompletedHandler)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler15, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted5 uses operationHandler16.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler16 OperationCompleted5{ add { DocumentSigning.ServiceOperationHandler16 local0 = this.operationHandler16, local1; DocumentSigning.ServiceOperationHandler16 exp0;
                // Adding a null handler is a no-op, because Combine returns the existing list when
                // its second argument is null. The exchange then stores the same reference and
                // succeeds at once.
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler16)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler16, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler16 local2 = this.operationHandler16, local3; DocumentSigning.ServiceOperationHandler16 exp5;
                // If two threads remove the only copy of one handler at the same time, the first
                // exchange wins. The second retries against the new list, finds nothing to remove,
                // and exits without error.
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler16)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler16, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted6 uses operationHandler17 and the ItemRemovedHandler type.
        /// </summary>
        public event DocumentSigning.ItemRemovedHandler OperationCompleted6{ add { DocumentSigning.ItemRemovedHandler local0 = this.operationHandler17, local1; DocumentSigning.ItemRemovedHandler exp0;
                // Delegates are immutable, so Combine never alters the list a reader may already
                // hold. A copy taken before this add keeps its old contents.
                do { local1 = local0; exp0 = (DocumentSigning.ItemRemovedHandler)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler17, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ItemRemovedHandler local2 = this.operationHandler17, local3; DocumentSigning.ItemRemovedHandler exp5;
                // When value is itself a multicast delegate, Remove looks for its whole invocation
                // list as one contiguous run. The list changes only if that exact sequence is
                // present.
                do { local3 = local2; exp5 = (DocumentSigning.ItemRemovedHandler)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler17, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted7 uses operationHandler18.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler18 OperationCompleted7{ add { DocumentSigning.ServiceOperationHandler18 local0 = this.operationHandler18, local1; DocumentSigning.ServiceOperationHandler18 exp0;
                // A retry happens only when another thread's exchange succeeded in between. Each
                // failed attempt therefore means some update was published, although a single
                // thread has no fixed bound on its retries.
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler18)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler18, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler18 local2 = this.operationHandler18, local3; DocumentSigning.ServiceOperationHandler18 exp5;
                // Each retry rebuilds exp5 from the freshly read list, so handlers added by other
                // threads during the race are kept and not overwritten.
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler18)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler18, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted8 uses operationHandler19.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler19 OperationCompleted8{ add { DocumentSigning.ServiceOperationHandler19 local0 = this.operationHandler19, local1; DocumentSigning.ServiceOperationHandler19 exp0;
                // Subscribing a multicast delegate appends all of its entries in their existing
                // order. Example: adding the list a, b to a field holding x gives x, a, b.
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler19)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler19, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler19 local2 = this.operationHandler19, local3; DocumentSigning.ServiceOperationHandler19 exp5;
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler19)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler19, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted9 uses operationHandler20.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler20 OperationCompleted9{ add { DocumentSigning.ServiceOperationHandler20 local0 = this.operationHandler20, local1; DocumentSigning.ServiceOperationHandler20 exp0;
                // The local0 assignment before the loop is the first snapshot. Later snapshots
                // come from CompareExchange's return value, so the field is read directly only
                // once.
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler20)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler20, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler20 local2 = this.operationHandler20, local3; DocumentSigning.ServiceOperationHandler20 exp5;
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler20)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler20, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted102 uses operationHandler21.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler21 OperationCompleted102{ add { DocumentSigning.ServiceOperationHandler21 local0 = this.operationHandler21, local1; DocumentSigning.ServiceOperationHandler21 exp0;
                // Adding to an empty field stores value itself, because Combine(null, value)
                // returns value. A one-handler event therefore holds no wrapper list.
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler21)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler21, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler21 local2 = this.operationHandler21, local3; DocumentSigning.ServiceOperationHandler21 exp5;
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler21)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler21, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted112 uses operationHandler22.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler22 OperationCompleted112{ add { DocumentSigning.ServiceOperationHandler22 local0 = this.operationHandler22, local1; DocumentSigning.ServiceOperationHandler22 exp0;
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler22)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler22, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler22 local2 = this.operationHandler22, local3; DocumentSigning.ServiceOperationHandler22 exp5;
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler22)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler22, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted12 uses operationHandler23. Its number does not match
        /// OperationCompleted1 or OperationCompleted2 or their fields.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler23 OperationCompleted12{ add { DocumentSigning.ServiceOperationHandler23 local0 = this.operationHandler23, local1; DocumentSigning.ServiceOperationHandler23 exp0;
                // Combine checks that both delegates are of the same type. A handler of a
                // different delegate type cannot reach here, because the event parameter is typed.
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler23)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler23, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler23 local2 = this.operationHandler23, local3; DocumentSigning.ServiceOperationHandler23 exp5;
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler23)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler23, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted13 uses operationHandler24.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler24 OperationCompleted13{ add { DocumentSigning.ServiceOperationHandler24 local0 = this.operationHandler24, local1; DocumentSigning.ServiceOperationHandler24 exp0;
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler24)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler24, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler24 local2 = this.operationHandler24, local3; DocumentSigning.ServiceOperationHandler24 exp5;
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler24)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler24, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted14 uses operationHandler25.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler25 OperationCompleted14{ add { DocumentSigning.ServiceOperationHandler25 local0 = this.operationHandler25, local1; DocumentSigning.ServiceOperationHandler25 exp0;
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler25)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler25, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler25 local2 = this.operationHandler25, local3; DocumentSigning.ServiceOperationHandler25 exp5;
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler25)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler25, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted152 uses operationHandler26.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler26 OperationCompleted152{ add { DocumentSigning.ServiceOperationHandler26 local0 = this.operationHandler26, local1; DocumentSigning.ServiceOperationHandler26 exp0;
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler26)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler26, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler26 local2 = this.operationHandler26, local3; DocumentSigning.ServiceOperationHandler26 exp5;
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler26)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler26, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted162 uses operationHandler27 and the ConnectionClosedHandler type.
        /// </summary>
        public event DocumentSigning.ConnectionClosedHandler OperationCompleted162{ add { DocumentSigning.ConnectionClosedHandler local0 = this.operationHandler27, local1; DocumentSigning.ConnectionClosedHandler exp0;
                do { local1 = local0; exp0 = (DocumentSigning.ConnectionClosedHandler)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler27, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ConnectionClosedHandler local2 = this.operationHandler27, local3; DocumentSigning.ConnectionClosedHandler exp5;
                // Removing the last remaining handler makes Remove return null. The field is reset
                // to null, and a later add starts from an empty list again.
                do { local3 = local2; exp5 = (DocumentSigning.ConnectionClosedHandler)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler27, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted172 uses operationHandler28.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler28 OperationCompleted172{ add { DocumentSigning.ServiceOperationHandler28 local0 = this.operationHandler28, local1; DocumentSigning.ServiceOperationHandler28 exp0;
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler28)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler28, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler28 local2 = this.operationHandler28, local3; DocumentSigning.ServiceOperationHandler28 exp5;
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler28)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler28, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted18 uses operationHandler29.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler29 OperationCompleted18{ add { DocumentSigning.ServiceOperationHandler29 local0 = this.operationHandler29, local1; DocumentSigning.ServiceOperationHandler29 exp0;
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler29)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler29, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler29 local2 = this.operationHandler29, local3; DocumentSigning.ServiceOperationHandler29 exp5;
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler29)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler29, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted19 uses operationHandler30.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler30 OperationCompleted19{ add { DocumentSigning.ServiceOperationHandler30 local0 = this.operationHandler30, local1; DocumentSigning.ServiceOperationHandler30 exp0;
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler30)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler30, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler30 local2 = this.operationHandler30, local3; DocumentSigning.ServiceOperationHandler30 exp5;
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler30)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler30, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted20 uses operationHandler31.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler31 OperationCompleted20{ add { DocumentSigning.ServiceOperationHandler31 local0 = this.operationHandler31, local1; DocumentSigning.ServiceOperationHandler31 exp0;
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler31)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler31, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler31 local2 = this.operationHandler31, local3; DocumentSigning.ServiceOperationHandler31 exp5;
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler31)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler31, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted212 uses operationHandler32 and the UploadCompletedHandler type.
        /// </summary>
        public event DocumentSigning.UploadCompletedHandler OperationCompleted212{ add { DocumentSigning.UploadCompletedHandler local0 = this.operationHandler32, local1; DocumentSigning.UploadCompletedHandler exp0;
                // Copying this accessor pair for a new event requires changing the field name in
                // all four places, including both CompareExchange calls. A stale name would
                // silently update another event's list.
                do { local1 = local0; exp0 = (DocumentSigning.UploadCompletedHandler)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler32, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.UploadCompletedHandler local2 = this.operationHandler32, local3; DocumentSigning.UploadCompletedHandler exp5;
                do { local3 = local2; exp5 = (DocumentSigning.UploadCompletedHandler)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler32, exp5, local3); } while (((object)local2 != (object)local3)); } }

        /// <summary>
        /// OperationCompleted222 uses operationHandler33, the last field declared above.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler33 OperationCompleted222{ add { DocumentSigning.ServiceOperationHandler33 local0 = this.operationHandler33, local1; DocumentSigning.ServiceOperationHandler33 exp0;
                do { local1 = local0; exp0 = (DocumentSigning.ServiceOperationHandler33)Delegate.Combine(local1, value); local0 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler33, exp0, local1); } while (((object)local0 != (object)local1)); } remove { DocumentSigning.ServiceOperationHandler33 local2 = this.operationHandler33, local3; DocumentSigning.ServiceOperationHandler33 exp5;
                // The remove loop exits only when CompareExchange returns the snapshot local3,
                // which is the case exactly when its write took effect.
                do { local3 = local2; exp5 = (DocumentSigning.ServiceOperationHandler33)Delegate.Remove(local3, value); local2 = System.Threading.Interlocked.CompareExchange(ref this.operationHandler33, exp5, local3); } while (((object)local2 != (object)local3)); } }
    }
}
