using System;

namespace SYVERIO.Connectivity.Mimeto.SharedObjects.DeviceDescriptions
{
    /// <summary>
    /// Equality over the identifying USB fields lets a caller match a description from a newer
    /// listing against one it already holds.
    /// </summary>
    public interface IContinuaUsbDeviceDescription : IDeviceDescription, IEquatable<IContinuaUsbDeviceDescription>
    {
        #region Properties

        /// <summary>
        /// Returns the guid that defines the USB device we are managing
        /// </summary>
        Guid DeviceGuid { get; }

        /// <summary>
        /// Returns the product ID of the USB device we are managing
        /// </summary>
        int ProductId { get; }

        /// <summary>
        /// Returns the serial number of the USB device we are managing
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Returns the vendor ID of the USB device we are managing
        /// </summary>
        int VendorId { get; }

        /// <summary>
        /// Return the System ID of the USB device we are managing
        /// </summary>
        string SystemId { get; }

        /// <summary>
        /// Return the Manufacturer of the USB device we are managing
        /// </summary>
        string Manufacturer { get; }

        /// <summary>
        /// Return the ModelNumber of the USB device we are managing
        /// </summary>
        string ModelNumber { get; }

        /// <summary>
        /// Return the value returned from the Attach response handler
        /// </summary>
        byte[] ConfigurationResponse { get; }

        #endregion
    }
}
