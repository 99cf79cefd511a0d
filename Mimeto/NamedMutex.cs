using System;
using System.Runtime.InteropServices;

namespace Mimeto
{
    /// <summary>
    /// Wrapper around a named system mutex that can be shared between processes.
    /// </summary>
    internal partial class NamedMutex
    {
        /// <summary>
        /// Access right needed to wait on a mutex.
        /// </summary>
        private const uint SYNCHRONIZE = 0x00100000u;

        /// <summary>
        /// A closed mutex is marked with -1, not zero, so IsOpen and Close compare against this
        /// value rather than IntPtr.Zero.
        /// </summary>
        private static readonly IntPtr InvalidHandle = new IntPtr(-1);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenMutexW(uint dwDesiredAccess, bool bInheritHandle, string lpName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool ReleaseMutex(IntPtr hMutex);

        /// <summary>
        /// Name of the mutex.
        /// </summary>
        private string m_name = string.Empty;

        /// <summary>
        /// Handle of the opened mutex, or -1 when closed.
        /// </summary>
        private IntPtr m_handle = InvalidHandle;

        /// <summary>
        /// True while this instance holds the mutex.
        /// </summary>
        private bool m_locked = false;

        /// <summary>
        /// Closes the mutex handle and forgets the name.
        /// </summary>
        public void Close()
        {
            // The handle is closed only while open, so calling Close twice passes no stale handle
            // to CloseHandle.
            if (m_handle != InvalidHandle)
            {
                CloseHandle(m_handle);
            }
            // The fields are reset after the close so the instance reads as closed and unlocked
            // whatever state it was in.
            m_handle = InvalidHandle;
            m_locked = false;
            m_name = string.Empty;
        }

        /// <summary>
        /// Releases the mutex.
        /// </summary>
        public void Unlock()
        {
            // A mutex can only be released by the thread that owns it; the locked flag is cleared
            // here whatever ReleaseMutex returns.
            ReleaseMutex(m_handle);
            m_locked = false;
        }

        /// <summary>
        /// Tries to take the mutex without waiting.
        /// </summary>
        public bool TryLock()
        {
            return TryLock(0u);
        }

        /// <summary>
        /// Releases the mutex and tries to take it again without waiting.
        /// </summary>
        public bool Relock()
        {
            // The release comes first so the following zero-timeout attempt competes for the mutex
            // afresh instead of just re-entering it.
            ReleaseMutex(m_handle);
            m_locked = false;
            return TryLock(0u);
        }

        /// <summary>
        /// True when a mutex handle is open.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return m_handle != InvalidHandle;
            }
        }

        /// <summary>
        /// True while this instance holds the mutex.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return m_locked;
            }
        }

        /// <summary>
        /// Checks whether a mutex with the given name exists on the system.
        /// </summary>
        public static bool Exists(string name)
        {
            // Only the right to wait is requested, which is enough to learn whether a mutex of
            // this name exists.
            IntPtr handle = OpenMutexW(SYNCHRONIZE, false, name);
            // OpenMutexW reports failure with a null handle, unlike the -1 this class uses for a
            // closed handle.
            if (handle == IntPtr.Zero)
            {
                return false;
            }
            // The handle opened just for the check is closed at once so the probe keeps no
            // reference to the mutex.
            CloseHandle(handle);
            return true;
        }
    }
}
