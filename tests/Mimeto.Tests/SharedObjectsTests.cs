/*
 * Checks that device descriptions compare equal on their identifying USB fields and ignore the
 * name and the in-use flag.
 */
using System;
using SYVERIO.Connectivity.Mimeto.SharedObjects.Framework.Devices.ContinuaUsb;
using Xunit;

namespace Mimeto.Tests
{
    public class SharedObjectsTests
    {
        /// <summary>
        /// Fixes every field but the serial number, name and in-use flag, so two results differ
        /// only where a test asks.
        /// </summary>
        internal static ContinuaUsbDeviceDescription Description(string serialNumber, string name, bool inUse)
        {
            return new ContinuaUsbDeviceDescription
            {
                DeviceGuid = new Guid("6f1d2a3b-0000-4000-8000-000000000001"),
                ProductId = 0x5001,
                VendorId = 0x0B1A,
                SerialNumber = serialNumber,
                SystemId = "0011223344556677",
                Name = name,
                InUse = inUse
            };
        }

        [Fact]
        public void DescriptionsAreEqualOnTheIdentifyingUsbFieldsOnly()
        {
            var description = Description("SN-1", "Scale", false);

            Assert.True(description.Equals(Description("SN-1", "Other name", true)));
            Assert.False(description.Equals(Description("SN-2", "Scale", false)));
            // Equals with null is expected to return false rather than throw.
            Assert.False(description.Equals(null));
        }
    }
}
