/*
 * Carries a new and an old device token with the device type, so a registration can be replaced.
 */
namespace SyveRio.Shared
{
    public class DeviceToken
    {
        public string NewDeviceToken { get; set; }
        public string OldDeviceToken { get; set; }
        public string DeviceType { get; set; }
    }
}
