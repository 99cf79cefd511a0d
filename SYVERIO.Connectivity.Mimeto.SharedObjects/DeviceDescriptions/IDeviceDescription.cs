namespace SYVERIO.Connectivity.Mimeto.SharedObjects.DeviceDescriptions
{
    /// <summary>
    /// Minimal state every device description exposes; the flags are read-only here and only report
    /// state.
    /// </summary>
    public interface IDeviceDescription
    {
        #region Properties

        /// <summary>
        /// Returns true if the device is in use
        /// </summary>
        bool InUse { get; }

        /// <summary>
        /// Returns the name of the device
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns true if the device is connected
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Returns true if the device has data ready
        /// </summary>
        bool DataReady { get; }

        #endregion
    }
}
