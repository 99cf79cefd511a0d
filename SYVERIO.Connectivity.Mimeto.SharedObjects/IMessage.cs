namespace SYVERIO.Connectivity.Mimeto.SharedObjects
{
    /// <summary>
    /// A message sent to or received from a device.
    /// </summary>
    public interface IMessage
    {
    }
}
