/*
 * Carries the identity and state of a Continua USB device as settable, serializable properties
 * behind the read-only description interface. Equality depends only on the device GUID, product
 * ID, serial number, vendor ID and system ID, so connection state, name, manufacturer, model and
 * configuration response never affect it.
 */
using System;
using SYVERIO.Connectivity.Mimeto.Utilities;
using SYVERIO.Connectivity.Mimeto.SharedObjects.DeviceDescriptions;

namespace SYVERIO.Connectivity.Mimeto.SharedObjects.Framework.Devices.ContinuaUsb
{
    [Feature(Feature.CONTINUACOMM)]
    [Feature(Feature.CONTINUA_USB_DEVICES)]
    [Serializable]
    public class ContinuaUsbDeviceDescription : IContinuaUsbDeviceDescription
    {
        #region Properties

        /// <summary>
        /// Returns true if the device has progressed past the Idle state
        /// </summary>
        public bool InUse { get; set; }

        public string Name { get; set; }

        public bool IsConnected { get; set; }

        public bool DataReady { get; set; }

        public Guid DeviceGuid { get; set; }

        public int ProductId { get; set; }

        public string SerialNumber { get; set; }

        public int VendorId { get; set; }

        public string SystemId { get; set; }

        public string Manufacturer { get; set; }

        public string ModelNumber { get; set; }

        public byte[] ConfigurationResponse { get; set; }

        #endregion

        #region IEquatable Member

        public bool Equals(IContinuaUsbDeviceDescription other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // The two-argument calls resolve to the static object.Equals, which is null-safe: two
            // null serial numbers or system IDs count as equal, and strings compare by value.
            return Equals(DeviceGuid, other.DeviceGuid) && Equals(ProductId, other.ProductId)
                && Equals(SerialNumber, other.SerialNumber) && Equals(VendorId, other.VendorId)
                && Equals(SystemId, other.SystemId);
        }

        #endregion
    }
}
