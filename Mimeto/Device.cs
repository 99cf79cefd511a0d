using SYVERIO.Connectivity.Mimeto.SharedObjects.Framework.Devices.ContinuaUsb;
using SYVERIO.Connectivity.Mimeto.SharedObjects.DeviceDescriptions;

namespace Mimeto
{
    /// <summary>
    /// Native device object wrapping a Continua USB device and its description.
    /// </summary>
    internal class Device
    {
        /// <summary>
        /// Managed state of the device.
        /// </summary>
        private DevicePrivate m_private;

        /// <summary>
        /// Wraps the given device, which may be null, and its description.
        /// </summary>
        public Device(IContinuaUsbDevice device, IContinuaUsbDeviceDescription description)
        {
            m_private = new DevicePrivate();
            m_private.device = device;
            m_private.description = description;
        }

        /// <summary>
        /// True when a device is attached to this object.
        /// </summary>
        public bool HasDevice()
        {
            return m_private.device != null;
        }

        /// <summary>
        /// True when the device description reports the device as in use.
        /// </summary>
        public bool InUse()
        {
            return m_private.description.InUse;
        }

        /// <summary>
        /// Checks whether the given device has the same description as this one.
        /// </summary>
        public bool IsSameDevice(IContinuaUsbDevice device)
        {
            // Equality is decided by the stored description's own Equals, so the stored
            // description is the one whose rules apply.
            return m_private.description.Equals(device.Description);
        }

        /// <summary>
        /// Checks whether the given description matches this device.
        /// </summary>
        public bool IsSameDevice(IContinuaUsbDeviceDescription description)
        {
            return m_private.description.Equals(description);
        }

        /// <summary>
        /// Replaces the stored description when the given one describes the same device.
        /// </summary>
        public bool UpdateDescription(IContinuaUsbDeviceDescription description)
        {
            // The new description is taken only when it compares equal to the stored one; it can
            // still differ in fields the equality ignores, such as the in-use state.
            if (m_private.description.Equals(description))
            {
                m_private.description = description;
                return true;
            }
            return false;
        }
    }
}
