/*
 * Exercises the process counter, the named mutex, the adapter's connection lock and the device
 * wrapper. The process, mutex and adapter tests each use a second process or thread, since the
 * behaviour they check only shows across them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using SYVERIO.Connectivity.Mimeto.SharedObjects;
using SYVERIO.Connectivity.Mimeto.SharedObjects.DeviceDescriptions;
using SYVERIO.Connectivity.Mimeto.SharedObjects.Framework.Devices;
using SYVERIO.Connectivity.Mimeto.SharedObjects.Framework.Devices.ContinuaUsb;
using Xunit;

namespace Mimeto.Tests
{
    public class ProcessHelperTests
    {
        [Fact]
        public void TheRunningConfigurationToolIsCounted()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            // The process name comes from the executable's file name, so a copy of sleep saved
            // under this name counts as the tool; the argument 30 keeps it alive for up to thirty
            // seconds.
            string tool = Path.Combine(folder, "AC360DeviceConfiguration");
            File.Copy("/bin/sleep", tool);
            // Taken before the start, since matching processes may already be running; the test
            // then expects exactly one more.
            uint before = ProcessHelper.CountConfigurationProcesses();
            using (Process process = Process.Start(tool, "30"))
            {
                try
                {
                    Assert.Equal(before + 1u, ProcessHelper.CountConfigurationProcesses());
                }
                finally
                {
                    process.Kill();
                    process.WaitForExit();
                    Directory.Delete(folder, true);
                }
            }
        }
    }

    public class NamedMutexTests
    {
        /// <summary>
        /// Opens the same name on another thread and tells whether that thread could take it.
        /// </summary>
        private static bool OtherThreadTakes(string name)
        {
            // A thread may take again a mutex it already holds, so only another thread shows
            // whether the mutex is really held.
            bool taken = false;
            var thread = new Thread(() =>
            {
                var other = new NamedMutex();
                other.Open(name);
                taken = other.TryLock();
                if (taken)
                {
                    other.Unlock();
                }
                other.Close();
            });
            thread.Start();
            thread.Join();
            return taken;
        }

        [Fact]
        public void AMutexIsSharedByNameUntilClosed()
        {
            string name = "Mimeto.Tests." + Guid.NewGuid();
            var mutex = new NamedMutex();
            // A fresh GUID in the name keeps it from colliding with any other mutex on the system.
            Assert.False(NamedMutex.Exists(name));

            Assert.True(mutex.Open(name));
            Assert.True(NamedMutex.Exists(name));
            Assert.True(mutex.IsOpen);
            Assert.True(mutex.TryLock());
            Assert.True(mutex.IsLocked);
            Assert.False(OtherThreadTakes(name));
            mutex.Unlock();
            Assert.True(OtherThreadTakes(name));
            // Ownership is counted: TryLock takes it once, and Relock releases that once and takes
            // it again, so the mutex stays held and the other thread still fails.
            Assert.True(mutex.TryLock());
            Assert.True(mutex.Relock());
            Assert.False(OtherThreadTakes(name));

            // Close clears IsLocked even though the mutex was still held, and the test expects the
            // name to be gone once its only handle is closed.
            mutex.Close();
            Assert.False(mutex.IsOpen);
            Assert.False(mutex.IsLocked);
            Assert.False(NamedMutex.Exists(name));
        }
    }

    public class AdapterTests
    {
        [Fact]
        public void ASecondConnectionAttemptWaitsForTheFirst()
        {
            var adapter = new Adapter();
            adapter.AcquireConnectSync();
            var second = new Thread(adapter.AcquireConnectSync);
            second.Start();

            // The 200 ms timeout only shows that the second thread is still blocked on the
            // one-slot semaphore; after the release it gets the slot and finishes.
            Assert.False(second.Join(200));
            adapter.ReleaseConnectSync();
            Assert.True(second.Join(5000));
        }
    }

    public class DeviceTests
    {
        /// <summary>
        /// Device reads only the Description of the wrapped object, so sending returns false and
        /// the other members do nothing.
        /// </summary>
        private sealed class UsbDevice : IContinuaUsbDevice
        {
            public UsbDevice(IContinuaUsbDeviceDescription description)
            {
                Description = description;
            }

            public IContinuaUsbDeviceDescription Description { get; private set; }

            public bool Send(IDeviceUser deviceUser, IMessage message)
            {
                return false;
            }

            public void SendAsync(IDeviceUser deviceUser, IMessage message)
            {
            }

            public void Disconnect(IDeviceUser deviceUser)
            {
            }

            public void RegisterUser(IDeviceUser deviceUser)
            {
            }

            public void UnregisterUser(IDeviceUser deviceUser)
            {
            }

            public void Dispose()
            {
            }
        }

        [Fact]
        public void ADeviceKnowsItsIdentityAndTakesItsNewerDescription()
        {
            var description = SharedObjectsTests.Description("SN-1", "Scale", false);
            var device = new Device(new UsbDevice(description), description);

            Assert.True(device.HasDevice());
            Assert.False(new Device(null, description).HasDevice());
            Assert.False(device.InUse());
            // Descriptions compare on identifying fields, so a different name and in-use flag
            // still match SN-1, while SN-2 does not.
            Assert.True(device.IsSameDevice(new UsbDevice(SharedObjectsTests.Description("SN-1", "Renamed", true))));
            Assert.False(device.IsSameDevice(new UsbDevice(SharedObjectsTests.Description("SN-2", "Scale", false))));
            Assert.True(device.IsSameDevice(SharedObjectsTests.Description("SN-1", "Renamed", true)));
            Assert.False(device.IsSameDevice(SharedObjectsTests.Description("SN-2", "Scale", false)));

            // SN-2 fails the equality check, so the stored description and its false InUse stay;
            // SN-1 with InUse true passes, replaces it, and InUse turns true.
            Assert.False(device.UpdateDescription(SharedObjectsTests.Description("SN-2", "Scale", true)));
            Assert.False(device.InUse());
            Assert.True(device.UpdateDescription(SharedObjectsTests.Description("SN-1", "Scale", true)));
            Assert.True(device.InUse());
        }
    }
}
