namespace QuameLor.Core.Usb
{
    /// <summary>
    /// WMI names the USB watcher uses: the creation and deletion event queries for Plug and Play
    /// devices, the event's TargetInstance, the Win32_PnPEntity properties read into
    /// USBDeviceInfo, and the PnP class of smart card readers.
    /// </summary>
    internal static class LocalEnumeratorDevicesConstants
    {
        public const string DeviceInsertedEventQueryLocation = "SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_PnPEntity'";
        public const string DeviceRemovedEventQueryLocation = "SELECT * FROM __InstanceDeletionEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_PnPEntity'";
        public const string DevicePropertyName = "TargetInstance";
        public const string PNPClassPropertyName = "PNPClass";
        public const string SmartCardReaderDevicePNPClass = "SmartCardReader";
        public const string DescriptionPropertyName = "Description";
        public const string DeviceIdPropertyName = "DeviceID";
        public const string NamePropertyName = "Name";
        public const string PNPDeviceIdPropertyName = "PNPDeviceID";
        public const string PresentPropertyName = "Present";
    }
}
