using System;
using SYVERIO.Connectivity.Mimeto.Utilities;

namespace SYVERIO.Connectivity.Mimeto.SharedObjects
{
    /// <summary>
    /// Serializable so the result can cross the boundary to a device user.
    /// </summary>
    [Feature(Feature.CLASSICACM_RAWDATA)]
    [Feature(Feature.MIMETO_RAW_DATA)]
    [Feature(Feature.ACMCOMM)]
    [Serializable]
    public class SendCompletedEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Inform caller whether or not the Send was successful
        /// </summary>
        public bool SendSuccessful { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for a SendCompletedEventArgs
        /// </summary>
        /// <param name="sendSuccessful">whether the send succeeded</param>
        public SendCompletedEventArgs(bool sendSuccessful)
        {
            // Set only here; the result cannot change after construction.
            SendSuccessful = sendSuccessful;
        }

        #endregion
    }
}
