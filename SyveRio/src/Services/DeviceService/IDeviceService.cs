/*
 * Sends a new token together with the old one and a type string.
 */
namespace SyveRio.Services.DeviceService
{
    public interface IDeviceService
    {
        Task<bool> AddDevice(string newtoken, string oldtoken, string type);
    }
}
