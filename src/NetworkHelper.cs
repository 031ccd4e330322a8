/*
 * Network helpers: a frame-throttled reachability check, a variant that shows a no-internet
 * notice, and WWW extensions for errors, status codes and JSON. The cached result and the
 * last-check frame are static and shared by every caller, so calls within one 10-frame window
 * return the same value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public static class NetworkHelper
    {
        /// <summary>
        /// At frame 0 the difference is 0 - (-10) = 10, which meets the threshold.
        /// </summary>
        static int _lastReachableCheckFrame = -_reachableCheckPeriod; // setup the value so it always call the check the first frame
        const int _reachableCheckPeriod = 10; // check every 10 frames
        static bool _wasReachable;

        public static string GetIPAddress()
        {
            return Network.player.ipAddress; // using ip address trigger warning of blocking operation
        }

        public static bool CheckReachable()
        {
            // A check at frame 5 caches the result until frame 15, even if connectivity changes in
            // between.
            if (Time.frameCount - _lastReachableCheckFrame >= _reachableCheckPeriod)
            {
                _lastReachableCheckFrame = Time.frameCount;
                _wasReachable = Application.internetReachability.IsNetworkReachable();
            }

            return _wasReachable;
        }

        public static bool CheckReachableAndOpenNoInternet()
        {
            var canReach = CheckReachable();
            if (!canReach)
                Noti.NoInternet();
            return canReach;
        }

        static bool IsNetworkReachable(this NetworkReachability thiz)
        {
            return thiz != NetworkReachability.NotReachable;
        }

        public static bool HasError(this WWW thiz)
        {
            return !string.IsNullOrEmpty(thiz.error);
        }

        public static bool IsNotDone(this WWW thiz)
        {
            return !thiz.isDone;
        }

        /// <summary>
        /// Splits a STATUS value such as "HTTP/1.1 404 Not Found" on spaces and parses the second
        /// part, requiring at least three parts. Missing headers, a missing key, too few parts or a
        /// non-numeric code each log and return Invalid. Any parsed integer is cast to the enum as
        /// it is.
        /// </summary>
        public static Net.ResponseCode ParseResponseCode(this WWW thiz)
        {
            Dictionary<string, string> headers = null;
            // An exception from reading the headers is logged and then handled the same as missing
            // headers.
            try
            {
                headers = thiz.responseHeaders;
            }
            catch (Exception x)
            {
                Debug.LogException(x);
            }

            if (headers == null)
            {
                Debug.LogError("no response headers");
                return Net.ResponseCode.Invalid;
            }

            if (!headers.ContainsKey("STATUS"))
            {
                Debug.LogError("response headers has no STATUS");
                return Net.ResponseCode.Invalid;
            }

            var status = headers["STATUS"];
            var splitted = status.Split(' ');
            if (splitted.Length < 3)
            {
                Debug.LogError("invalid response status: " + status);
                return Net.ResponseCode.Invalid;
            }

            var codeStr = splitted[1];

            int code;
            if (!int.TryParse(codeStr, out code))
            {
                Debug.LogError("invalid response code: " + codeStr);
                return Net.ResponseCode.Invalid;
            }

            return (Net.ResponseCode)code;
        }

        /// <summary>
        /// Any exception during parsing is logged, and defaultValue is returned.
        /// </summary>
        public static T FromJsonOrDefault<T>(this WWW thiz, T defaultValue = default(T))
        {
            try
            {
                return JsonUtility.FromJson<T>(thiz.text);
            }
            catch (Exception x)
            {
                Debug.LogException(x);
                return defaultValue;
            }
        }
    }
}
