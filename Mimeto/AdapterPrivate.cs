using System.Threading;

namespace Mimeto
{
    /// <summary>
    /// Managed state of an adapter.
    /// </summary>
    internal class AdapterPrivate
    {
        /// <summary>
        /// Serializes the adapter's connection attempts.
        /// </summary>
        public ConnectSync connect_sync = new ConnectSync();
    }

    /// <summary>
    /// A lock that a later acquire waits on until the holder releases it.
    /// </summary>
    internal class ConnectSync
    {
        private readonly SemaphoreSlim m_semaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Waits until the lock is free and takes it.
        /// </summary>
        public void acquire()
        {
            m_semaphore.Wait();
        }

        /// <summary>
        /// Frees the lock.
        /// </summary>
        public void release()
        {
            m_semaphore.Release();
        }
    }
}
