/*
 * Builds the device identification sent with uploads: a readable device name and the metadata
 * block that goes with each save.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Solitaire
{
    public static class UserStateHelper
    {
        public static string GenerateDeviceName()
        {
            // Skips the placeholder values n/a and <unknown>, trying the device name first, then
            // the model, then the operating system string.
            if (SystemInfo.deviceName != "n/a" && SystemInfo.deviceName != "<unknown>")
            { return SystemInfo.deviceName; }
            if (SystemInfo.deviceModel != "n/a" && SystemInfo.deviceModel != "<unknown>")
            { return SystemInfo.deviceModel; }
            return SystemInfo.operatingSystem;
        }

        public static Solitaire.ServerApi.Member.MetaInfo GenerateMeta()
        {
            // The sync time is formatted with invariant culture, so its text does not depend on
            // the device locale; the store user name is set only when it is not empty.
            var meta = new Solitaire.ServerApi.Member.MetaInfo()
            {
                ClientVersion = Version.Client,
                DeviceName = GenerateDeviceName(),
                LastSyncTime = System.DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture)
            };

            var storeUserName = StoreId.UserName;
            if (!string.IsNullOrEmpty(storeUserName))
                meta.StoreUserName = storeUserName;

            return meta;
        }
    }
}
