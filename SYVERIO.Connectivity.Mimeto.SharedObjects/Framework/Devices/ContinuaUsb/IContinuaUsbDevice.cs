/*
 * Ties a device to its Continua USB description on top of the general device contract.
 */
using SYVERIO.Connectivity.Mimeto.SharedObjects.DeviceDescriptions;

namespace SYVERIO.Connectivity.Mimeto.SharedObjects.Framework.Devices.ContinuaUsb
{
    public interface IContinuaUsbDevice : IDevice
    {
        IContinuaUsbDeviceDescription Description { get; }
    }
}
