using System;
using System.Collections.Generic;
using SYVERIO.Connectivity.Mimeto.SharedObjects.DeviceDescriptions;

namespace SYVERIO.Connectivity.Mimeto.SharedObjects.Framework.Devices
{
    public interface IDeviceManager : IDisposable
    {
        #region Properties

        /// <summary>
        /// Returns the number of devices that this device manager is monitoring
        /// </summary>
        int DeviceCount { get; }

        /// <summary>
        /// Text describing the service this manager provides.
        /// </summary>
        string ServiceDescription { get; }

        /// <summary>
        /// Returns state of the device manager
        /// </summary>
        bool IsActive { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Starts or stops monitoring; IsActive reports which state the manager is in.
        /// </summary>
        void Activate();
        void Deactivate();

        /// <summary>
        /// Return a summary of the devices managed by this device manager
        /// </summary>
        IEnumerable<IDeviceDescription> GetDeviceInformation();

        #endregion
    }

    /// <summary>
    /// Typed manager that pairs one device type with its description type so GetDevice takes and
    /// returns matching kinds.
    /// </summary>
    public interface IDeviceManager<TDevice, TDescription> : IDeviceManager where TDevice : IDevice 
        where TDescription : IDeviceDescription
    {
        #region Methods

        /// <summary>
        /// Return a detailed summary of the managed devices
        /// </summary>
        IEnumerable<TDescription> GetDetailedDeviceInformation();

        /// <summary>
        /// Returns the device if it is available
        /// </summary>
        /// <param name="deviceUser">requestor</param>
        /// <param name="deviceDescription">description of the requested device</param>
        TDevice GetDevice(IDeviceUser deviceUser, TDescription deviceDescription);
        #endregion
    }
}
