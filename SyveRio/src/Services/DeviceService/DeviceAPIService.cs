/*
 * Registers the device token with the server, sending the new token, the previous token and the
 * device type. It creates its own RequestService instance rather than resolving IRequestService.
 */
using SyveRio.Helpers;
using SyveRio.Services.RequestService;
using SyveRio.Shared;

namespace SyveRio.Services.DeviceService;

public class DeviceAPIService : IDeviceService
{
    RequestService.RequestService requestService = new();
    public async Task<bool> AddDevice(string newtoken, string oldtoken, string type)
    {
        DeviceToken token = new()
        {
            NewDeviceToken = newtoken,
            OldDeviceToken = oldtoken,
            DeviceType = type,
        };


        return await requestService.PostAsync<DeviceToken, bool>(Settings.BaseUrl + "/api/device/add", token,Settings.Token);
    }
}
