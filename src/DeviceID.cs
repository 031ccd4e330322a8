/*
 * Exposes Unity's device unique identifier. Raw, FetchId and Id all return the same SystemInfo
 * value.
 */
using UnityEngine;

namespace Solitaire
{
    public static class DeviceId
    {
        public static string Raw { get { return SystemInfo.deviceUniqueIdentifier; } }

        public static string FetchId()
        {
            return Raw;
        }

        public static string Id { get { return FetchId(); } }
    }
}
