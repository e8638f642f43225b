using System;
using System.Collections.Generic;
using System.Management;
using QuameLor.Core.Logging;

namespace QuameLor.Core.Usb {
    /// <summary>
    /// Represents a container for list of local USB devices
    /// </summary>
    public static class USB {
        /// <summary>
        /// Enumerates local devices
        /// </summary>
        /// <param name="deviceType">Type of devices to list in response, separate multiple with OR operation (Ex. DeviceQueryResponse=Storage|SmartCards)</param>
        /// <returns>Returns list of device objects</returns>
        public static List<USBDeviceInfo> EnumerateConnectedDevices(USB.DeviceType deviceType) {
            // All is zero, so HasFlag(All) is true for every value; it must be checked first to
            // return the unfiltered hub list instead of the per-class queries.
            if (deviceType == USB.DeviceType.All) {
                return getManagementObjectsWithQuery("SELECT * FROM Win32_USBHub");
            }
            else {
                // Each set flag runs its own query and appends in the order storage, smart card
                // readers, printers. A row has one PNPClass, so the results do not overlap. A
                // value with no known bits, such as 8, yields an empty list.
                List<USBDeviceInfo> devicesInResponse = new List<USBDeviceInfo>();
                if (deviceType.HasFlag(USB.DeviceType.Storage)) {
                    devicesInResponse.AddRange(getManagementObjectsWithQuery("SELECT * FROM Win32_USBHub WHERE PNPClass = 'DiskDrive'"));
                }

                if (deviceType.HasFlag(USB.DeviceType.SmartCards)) {
                    devicesInResponse.AddRange(getManagementObjectsWithQuery("SELECT * FROM Win32_USBHub WHERE PNPClass = 'SmartCardReader'"));
                }

                if (deviceType.HasFlag(USB.DeviceType.Printers)) {
                    devicesInResponse.AddRange(getManagementObjectsWithQuery("SELECT * FROM Win32_USBHub WHERE PNPClass = 'Printer'"));
                }

                return devicesInResponse;
            }
        }

        /// <summary>
        /// Never throws: a null or blank query, or any WMI failure, gives an empty or partial list,
        /// and the failure is only logged.
        /// </summary>
        private static List<USBDeviceInfo> getManagementObjectsWithQuery(string query) {
            List<USBDeviceInfo> devices = new List<USBDeviceInfo>();
            if (!String.IsNullOrWhiteSpace(query)) {
                try {
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query)) {
                        using (ManagementObjectCollection collection = searcher.Get()) {
                            if (collection != null) {
                                if (collection.Count > 0) {
                                    foreach ( var device in collection ) {
                                        // Caught per device, so one entry that fails to convert
                                        // (for example an unparsable Present value) is skipped and
                                        // the rest are still returned.
                                        try {
                                            devices.Add(new USBDeviceInfo(device.Properties));
                                        }
                                        catch ( Exception ex ) {
                                            Logger.Log("Skipping USB Hub because of exception - " + ex.Message, Logger.Verbosity.DEFAULT);
                                        }
                                    }

                                    collection.Dispose();
                                }
                            }
                        }
                    }
                }
                catch ( Exception ex ) {
                    Logger.Log(String.Format("Unable to enumerate local USB devices: {0}", ex), Logger.Verbosity.DEFAULT);
                }
            }

            return devices;
        }

        /// <summary>
        /// Represents a type of devices
        /// </summary>
        public enum DeviceType {
            /// <summary>
            /// Represents all supported types
            /// </summary>
            All = 0,

            /// <summary>
            /// Represents storage devices
            /// </summary>
            Storage = 1,

            /// <summary>
            /// Represents smart card devices
            /// </summary>
            SmartCards = 2,

            /// <summary>
            /// Represents printer devices
            /// </summary>
            Printers = 4
        }
    }

    /// <summary>
    /// Represents a smart card watcher, that allows to subscribe for connected / disconnected smart cards
    /// </summary>
    public static class SmartCardWatcher {
        /// <summary>
        /// Represents a handler for smart card insert event
        /// </summary>
        /// <param name="insertedCard">Descriptor of the smart card that has been inserted into the system </param>
        public delegate void SmartCardInsertedHandler(USBDeviceInfo insertedCard);

        /// <summary>
        /// Represents a handler for smart card ejection event
        /// </summary>
        /// <param name="ejectedCard">Descriptor of the smart card that has been ejected from the system </param>
        public delegate void SmartCardEjectedHandler(USBDeviceInfo ejectedCard);

        /// <summary>
        /// Process-wide state: one pair of handlers and watchers shared by all callers, and each
        /// Start replaces the stored handlers.
        /// </summary>
        static SmartCardInsertedHandler _smartCardInsertedHandler;
        static SmartCardEjectedHandler _smartCardEjectedHandler;
        static ManagementEventWatcher _insertWatcher;
        static ManagementEventWatcher _ejectWatcher;

        /// <summary>
        /// Starts the watcher
        /// </summary>
        /// <param name="cardInsertedHandler">Handler that will be called on smart card insert</param>
        public static void Start(SmartCardInsertedHandler cardInsertedHandler, SmartCardEjectedHandler cardEjectedHandler) {
            _smartCardInsertedHandler = cardInsertedHandler;
            _smartCardEjectedHandler = cardEjectedHandler;

            Dispose();
            _insertWatcher = new ManagementEventWatcher(LocalEnumeratorDevicesConstants.DeviceInsertedEventQueryLocation);
            // The handler is attached before Start, so no arrival can be raised without a
            // subscriber.
            _insertWatcher.EventArrived += insertWatcher_EventArrived;
            _insertWatcher.Start();

            _ejectWatcher = new ManagementEventWatcher(new WqlEventQuery(LocalEnumeratorDevicesConstants.DeviceRemovedEventQueryLocation));
            _ejectWatcher.EventArrived += ejectWatcher_EventArrived;
            _ejectWatcher.Start();
        }

        /// <summary>
        /// ManagementEventWatcher raises EventArrived on its own thread, so the handler runs there
        /// and callers touching UI must marshal.
        /// </summary>
        static void insertWatcher_EventArrived(object sender, EventArrivedEventArgs e) {
            // The event carries the affected device as an embedded object under this property.
            // Only rows whose PNPClass matches the reader class reach the handler. A missing class
            // gives null, which Equals treats as no match.
            var bo = (ManagementBaseObject)e.NewEvent[LocalEnumeratorDevicesConstants.DevicePropertyName];
            object value = bo.Properties[LocalEnumeratorDevicesConstants.PNPClassPropertyName]?.Value;
            string deviceType = value?.ToString();
            if ( LocalEnumeratorDevicesConstants.SmartCardReaderDevicePNPClass.Equals(deviceType) ) {
				_smartCardInsertedHandler?.Invoke(new USBDeviceInfo(bo.Properties));
			}
		}

        /// <summary>
        /// Same filtering as the insert path, so removals of other device classes are ignored.
        /// </summary>
        static void ejectWatcher_EventArrived(object sender, EventArrivedEventArgs e) {
            var bo = (ManagementBaseObject)e.NewEvent[LocalEnumeratorDevicesConstants.DevicePropertyName];
            object value = bo.Properties[LocalEnumeratorDevicesConstants.PNPClassPropertyName]?.Value;
            string deviceType = value?.ToString();
            if ( LocalEnumeratorDevicesConstants.SmartCardReaderDevicePNPClass.Equals(deviceType) ) {
				_smartCardEjectedHandler?.Invoke(new USBDeviceInfo(bo.Properties));
			}
		}

        /// <summary>
        /// Stops current watcher
        /// </summary>
        public static void Stop() {
            _insertWatcher?.Stop();
            _ejectWatcher?.Stop();
        }

        /// <summary>
        /// Disposes and removes the watcher, also stops the watcher if its running
        /// </summary>
        public static void Dispose() {
            // Events stop before the watchers are disposed. The fields are not cleared, so a later
            // Start creates fresh watchers.
            Stop();
			_insertWatcher?.Dispose();
            _ejectWatcher?.Dispose();
        }
    }

    /// <summary>
    /// Represents information about USB device
    /// </summary>
    public class USBDeviceInfo {
        /// <summary>
        /// Constructor that tries to parse Win32_USBHub entries to retrieve details about USB device
        /// </summary>
        /// <param name="properties">Properties of the ManagementObject</param>
        public USBDeviceInfo(PropertyDataCollection properties) {
            // Each text property becomes null when the collection, the property or its value is
            // missing.
            this.Description = properties?[LocalEnumeratorDevicesConstants.DescriptionPropertyName]?.Value?.ToString();
            this.DeviceID = properties?[LocalEnumeratorDevicesConstants.DeviceIdPropertyName]?.Value?.ToString();
            this.Name = properties?[LocalEnumeratorDevicesConstants.NamePropertyName]?.Value?.ToString();
            this.PNPClass = properties?[LocalEnumeratorDevicesConstants.PNPClassPropertyName]?.Value?.ToString();
            this.PNPDeviceID = properties?[LocalEnumeratorDevicesConstants.PNPDeviceIdPropertyName]?.Value?.ToString();
            object value = properties?[LocalEnumeratorDevicesConstants.PresentPropertyName].Value;
            // Present keeps its default of false when the value is absent. Convert.ToBoolean
            // throws on text other than True or False, which ends construction.
            if (value?.ToString() != null) {
                this.Present = Convert.ToBoolean(value);
            }
        }

        /// <summary>
        /// Description of the device
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Local full device identifier (Ex. USB\VID_26CE&PID_01A0\5&2ADBA88A&1&4)
        /// </summary>
        public string DeviceID { get; private set; }

        /// <summary>
        /// Name of the device
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// PNP class (hardware class) of the device (Ex. SmartCardReader)
        /// </summary>
        public string PNPClass { get; private set; }

        /// <summary>
        /// Another PNP device identifier (contains vender ID, product ID and hardware serial number)
        /// </summary>
        public string PNPDeviceID { get; private set; }

        /// <summary>
        /// Defines whether this device still present in the system
        /// </summary>
        public bool Present { get; private set; }
    }
}
