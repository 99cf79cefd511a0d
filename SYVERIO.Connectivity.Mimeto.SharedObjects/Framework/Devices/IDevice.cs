using System;

namespace SYVERIO.Connectivity.Mimeto.SharedObjects.Framework.Devices
{
    /// <summary>
    /// Base interface for all Device objects
    /// </summary>
    public interface IDevice : IDisposable
    {
        /// <summary>
        /// Send data to the device and wait until it writes the data.
        /// </summary>
        /// <param name="message">data to send</param>
        /// <param name="deviceUser">requestor</param>
        /// <returns>true if successful, otherwise false</returns>
        bool Send(IDeviceUser deviceUser, IMessage message);

        /// <summary>
        /// Send data to the device asynchronously.  This method will not wait for the device to write the data
        /// </summary>
        /// <param name="message">data to send</param>
        /// <param name="deviceUser">requestor</param>
        void SendAsync(IDeviceUser deviceUser, IMessage message);

        /// <summary>
        /// Disconnect the device.
        /// </summary>
        /// <param name="deviceUser">requestor</param>
        void Disconnect(IDeviceUser deviceUser);

        /// <summary>
        /// Register the user with the device instance
        /// </summary>
        /// <param name="deviceUser">user to register</param>
        void RegisterUser(IDeviceUser deviceUser);

        /// <summary>
        /// Unregisters the user with the device instance
        /// </summary>
        /// <param name="deviceUser">user to unregister</param>
        void UnregisterUser(IDeviceUser deviceUser);
    }
}
