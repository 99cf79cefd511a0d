namespace Mimeto
{
    /// <summary>
    /// Native adapter object; connection attempts are serialized through its private state.
    /// </summary>
    internal class Adapter
    {
        /// <summary>
        /// Managed state of the adapter.
        /// </summary>
        private AdapterPrivate m_private = new AdapterPrivate();

        /// <summary>
        /// Enters the connection lock.
        /// </summary>
        public void AcquireConnectSync()
        {
            // Each acquire must be paired with ReleaseConnectSync so that later connection
            // attempts are not blocked.
            m_private.connect_sync.acquire();
        }

        /// <summary>
        /// Leaves the connection lock.
        /// </summary>
        public void ReleaseConnectSync()
        {
            m_private.connect_sync.release();
        }
    }
}
