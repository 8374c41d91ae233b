namespace Welnonor.Core.Interfaces
{
    /// <summary>
    /// Identity of the device that the platform gives; sent with every request.
    /// </summary>
    public interface IDeviceInformation
    {
        string DeviceId { get; }

        string DeviceFullName();
    }
}
