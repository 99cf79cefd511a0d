using System;
using SYVERIO.Connectivity.Mimeto.SharedObjects.Framework.Devices;

namespace SYVERIO.Connectivity.Mimeto.SharedObjects.Framework
{
    /// <summary>
    /// A session is opened, then authenticated with the key from OpenSession and a session id, and
    /// later closed by that same id.
    /// </summary>
    public interface IMimetoHost
    {
        #region Server Methods

        /// <summary>
        /// Returns the server software version
        /// </summary>
        Version ServerProtocolVersion { get; }

        #endregion

        #region Method

        /// <summary>
        /// Open a connection to the ACS.
        /// </summary>
        Guid OpenSession();

        /// <summary>
        /// Finalize a connected session
        /// </summary>
        /// <param name="sessionKey">Key returned when the session was opened</param>
        /// <param name="sessionId">Session Id for the session to be finalized</param>
        void AuthenticateSession(Guid sessionKey, long sessionId);

        /// <summary>
        /// Close the existing ACS session.
        /// </summary>
        /// <param name="sessionId">Session Id for the session to be closed</param>
        void CloseSession(long sessionId);

        /// <summary>
        /// Returns a reference to the device manager of type T
        /// </summary>
        /// <typeparam name="T">type of the device manager</typeparam>
        T GetDeviceManager<T>() where T : class, IDeviceManager;

        #endregion
    }
}
