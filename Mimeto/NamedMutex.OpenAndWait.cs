using System;
using System.Runtime.InteropServices;

namespace Mimeto
{
    /// <summary>
    /// Opening and waiting half of the named mutex wrapper.
    /// </summary>
    internal partial class NamedMutex
    {
        /// <summary>
        /// Result of WaitForSingleObject when the mutex was taken.
        /// </summary>
        private const uint WAIT_OBJECT_0 = 0x00000000u;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateMutexW(IntPtr lpMutexAttributes, bool bInitialOwner, string lpName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);

        /// <summary>
        /// Creates the mutex with the given name, or opens it when it already exists.
        /// </summary>
        public bool Open(string name)
        {
            IntPtr handle = CreateMutexW(IntPtr.Zero, false, name);
            // CreateMutexW reports failure with a null handle.
            if (handle == IntPtr.Zero)
            {
                return false;
            }
            m_handle = handle;
            m_name = name;
            return true;
        }

        /// <summary>
        /// Tries to take the mutex, waiting at most the given number of milliseconds.
        /// </summary>
        public bool TryLock(uint milliseconds)
        {
            m_locked = WaitForSingleObject(m_handle, milliseconds) == WAIT_OBJECT_0;
            return m_locked;
        }
    }
}
