using SYVERIO.Connectivity.Mimeto.SharedObjects.DeviceDescriptions;
using SYVERIO.Connectivity.Mimeto.SharedObjects.Framework.Devices.ContinuaUsb;

namespace Mimeto
{
    /// <summary>
    /// Managed state of a device.
    /// </summary>
    internal class DevicePrivate
    {
        /// <summary>
        /// The attached device, or null.
        /// </summary>
        public IContinuaUsbDevice device;

        /// <summary>
        /// The latest description of the device.
        /// </summary>
        public IContinuaUsbDeviceDescription description;
    }
}
