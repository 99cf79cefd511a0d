using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using SYVERIO.Connectivity.Mimeto.SharedObjects.Framework.Devices.ContinuaUsb;
using SYVERIO.Connectivity.Mimeto.SharedObjects.DeviceDescriptions;

namespace Mimeto
{
    /// <summary>
    /// Helpers for inspecting the processes running on this machine.
    /// </summary>
    internal static class ProcessHelper
    {
        /// <summary>
        /// Counts the running instances of the device configuration tool.
        /// </summary>
        internal static uint CountConfigurationProcesses()
        {
            uint count = 0u;
            // Only processes on the local machine are listed; "." names this computer.
            Process[] processes = Process.GetProcesses(".");
            // The match is case-insensitive and unanchored, so any process whose name merely
            // contains this text is counted as well.
            Regex pattern = new Regex("AC360DeviceConfiguration", RegexOptions.IgnoreCase);

            for (int i = 0; i < processes.Length; ++i)
            {
                // ProcessName carries no ".exe" extension, so the pattern is tested against the
                // bare name.
                if (pattern.IsMatch(processes[i].ProcessName))
                {
                    // The count starts at zero and stays zero when no instance runs.
                    count = count + 1u;
                }
            }
            return count;
        }
    }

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

    /// <summary>
    /// Native device object wrapping a Continua USB device and its description.
    /// </summary>
    internal class Device
    {
        /// <summary>
        /// Managed state of the device.
        /// </summary>
        private DevicePrivate m_private;

        /// <summary>
        /// Wraps the given device, which may be null, and its description.
        /// </summary>
        public Device(IContinuaUsbDevice device, IContinuaUsbDeviceDescription description)
        {
            m_private = new DevicePrivate();
            m_private.device = device;
            m_private.description = description;
        }

        /// <summary>
        /// True when a device is attached to this object.
        /// </summary>
        public bool HasDevice()
        {
            return m_private.device != null;
        }

        /// <summary>
        /// True when the device description reports the device as in use.
        /// </summary>
        public bool InUse()
        {
            return ((IDeviceDescription)m_private.description).InUse;
        }

        /// <summary>
        /// Checks whether the given device has the same description as this one.
        /// </summary>
        public bool IsSameDevice(IContinuaUsbDevice device)
        {
            IContinuaUsbDeviceDescription description = device.Description;
            // Equality is decided by the stored description's own Equals, so the stored
            // description is the one whose rules apply.
            return ((IEquatable<IContinuaUsbDeviceDescription>)m_private.description).Equals(description);
        }

        /// <summary>
        /// Checks whether the given description matches this device.
        /// </summary>
        public bool IsSameDevice(IContinuaUsbDeviceDescription description)
        {
            return ((IEquatable<IContinuaUsbDeviceDescription>)m_private.description).Equals(description);
        }

        /// <summary>
        /// Replaces the stored description when the given one describes the same device.
        /// </summary>
        public bool UpdateDescription(IContinuaUsbDeviceDescription description)
        {
            DevicePrivate devicePrivate = m_private;
            // The new description is taken only when it compares equal to the stored one; it can
            // still differ in fields the equality ignores, such as the in-use state.
            if (((IEquatable<IContinuaUsbDeviceDescription>)devicePrivate.description).Equals(description))
            {
                devicePrivate.description = description;
                return true;
            }
            return false;
        }
    }
}
