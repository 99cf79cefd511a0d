namespace SYVERIO.Connectivity.Mimeto.SharedObjects.Framework.Devices
{
    /// <summary>
    /// Interface contract that a device user shall implement.  A device user uses a device
    /// to send and/or receive data from a remote instance.
    /// </summary>
    public interface IDeviceUser
    {
        #region Methods

        /// <summary>
        /// Determines if the device user is still using the device
        /// </summary>
        bool IsStillUsingDevice();

        /// <summary>
        /// Send received messages to the user
        /// </summary>
        /// <param name="args">received message</param>
        void Receive(MessageReceivedEventArgs args);

        /// <summary>
        /// Send asynchronous send completion back to the user
        /// </summary>
        /// <param name="args">send result</param>
        void SendCompleted(SendCompletedEventArgs args);

        #endregion
    }
}
