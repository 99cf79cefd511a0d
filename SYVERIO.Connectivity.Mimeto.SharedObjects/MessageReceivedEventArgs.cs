using System;
using SYVERIO.Connectivity.Mimeto.Utilities;

namespace SYVERIO.Connectivity.Mimeto.SharedObjects
{
    /// <summary>
    /// Serializable so the received message can cross the boundary to a device user.
    /// </summary>
    [Feature(Feature.CLASSICACM_RAWDATA)]
    [Feature(Feature.MIMETO_RAW_DATA)]
    [Feature(Feature.ACMCOMM)]
    [Serializable]
    public class MessageReceivedEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// The message received from the device
        /// </summary>
        public IMessage Message { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for a MessageReceivedEventArgs
        /// </summary>
        /// <param name="message">the received message</param>
        public MessageReceivedEventArgs(IMessage message)
        {
            Message = message;
        }

        #endregion
    }
}
