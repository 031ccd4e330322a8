/*
 * Tracks in-flight WWW requests by a caller-chosen key, polls them from Update, and reports
 * progress and completion through callbacks. Request starts a connection, or for a key already in
 * flight adds the new callbacks to the existing one. Update must be called each frame: it fires
 * progress callbacks, then removes finished entries, invokes their done callbacks and disposes the
 * connections. Download layers file saving, optional SHA-1 checking and If-Modified-Since caching
 * on top of Request through a wrapping done callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

namespace Solitaire
{
    public static class Net
    {
        public enum RequestResult
        {
            Ok = 0,
            Unknown,
            NoNetwork,
            NoArgument,
            NoMetadata,
            NotReady,
            AlreadyRequesting,
        }

        public enum ResponseResult
        {
            Success = 0,
            RequestFailed,
            ValidationFailed,
            ParseFailed,
        }

        /// <summary>
        /// Values other than Invalid match HTTP status codes.
        /// </summary>
        public enum ResponseCode
        {
            Invalid = -1,
            NotModified = 304,
            NotFound = 404,
            Conflict = 409,
        }

        /// <summary>
        /// Per-key record holding the connection, its multicast callbacks and the last progress
        /// percentage reported.
        /// </summary>
        class RequestConn
        {
            public WWW Conn;
            public Action<int, WWW> ProgressCallback;
            public Action<ResponseResult, WWW> DoneCallback;

            public bool RenewProgressPercentage(float newValue0To1)
            {
                // Truncates to a whole percent, so 0.456 becomes 45; the callback fires only when
                // that integer changes, and because the starting value is 0, progress under 1% is
                // never reported.
                int newProgress = (int)(newValue0To1 * 100);
                if (LastProgressPercentage == newProgress)
                {
                    return false;
                }

                LastProgressPercentage = newProgress;
                return true;
            }
            public int LastProgressPercentage { get; private set; }
        }

        /// <summary>
        /// An entry exists from Request until Update sees its connection finish.
        /// </summary>
        static readonly Dictionary<string, RequestConn> _requests = new Dictionary<string, RequestConn>();

        public static bool IsRequesting(string key)
        {
            return _requests.ContainsKey(key);
        }

        public static WWW FindConn(string key)
        {
            RequestConn conn = _requests.GetOrDefault(key);
            if (conn == null)
            {
                return null;
            }
            return conn.Conn;
        }

        public static IEnumerable<KeyValuePair<string, WWW>> EachConn()
        {
            foreach (var kv in _requests)
            {
                yield return new KeyValuePair<string, WWW>(kv.Key, kv.Value.Conn);
            }
        }

        public static void Update()
        {
            if (_requests.Empty())
            {
                return;
            }

            // Finished keys are collected first because removing from _requests while enumerating
            // it would throw.
            Dictionary<string, ResponseResult> doneKeys = new Dictionary<string, ResponseResult>();

            foreach (var kv in _requests)
            {
                string key = kv.Key;
                RequestConn reconn = kv.Value;
                WWW conn = reconn.Conn;
                if (reconn.ProgressCallback != null)
                {
                    // Progress is checked before the done test, so a finishing request can still
                    // report its final percentage in the same pass.
                    bool progressChanged = reconn.RenewProgressPercentage(conn.progress);
                    if (progressChanged)
                    {
                        reconn.ProgressCallback(reconn.LastProgressPercentage, conn);
                    }
                }

                if (conn.IsNotDone())
                {
                    continue;
                }

                if (!conn.HasError())
                {
                    doneKeys[key] = ResponseResult.Success;
                }
                else
                {
                    doneKeys[key] = ResponseResult.RequestFailed;
                }
            }

            foreach (var kv in doneKeys)
            {
                string key = kv.Key;
                ResponseResult result = kv.Value;

                RequestConn reconn = _requests[key];
                // The entry is removed before the callback so the callback can start a new request
                // under the same key, and disposed after so the callback can still read the
                // response.
                _requests.Remove(key);

                reconn.DoneCallback.CheckAndCall(result, reconn.Conn);
                reconn.Conn.Dispose();
            }
        }

        public static RequestResult Request(string key, string url, Dictionary<string, string> headers = null, byte[] postData = null, Action<int, WWW> progressCallback = null, Action<ResponseResult, WWW> doneCallback = null)
        {
            if (!NetworkHelper.CheckReachable())
            {
                return RequestResult.NoNetwork;
            }

            RequestConn reconn;

            // A second request for the same key ignores its url, headers and post data and only
            // adds its callbacks to the running request.
            if (_requests.TryGetValue(key, out reconn))
            {
                //already requesting - append callback
                Debug.LogError(string.Format("already requesting, append callback: {0}", key));
                reconn.ProgressCallback += progressCallback;
                reconn.DoneCallback += doneCallback;
                return RequestResult.AlreadyRequesting;
            }
            else
            {
                // Post data is sent only when headers are supplied; without headers the plain URL
                // constructor is used.
                WWW conn = headers != null ? new WWW(url, postData, headers) : new WWW(url);

                reconn = new RequestConn()
                {
                    Conn = conn,
                    ProgressCallback = progressCallback,
                    DoneCallback = doneCallback,
                };

                _requests[key] = reconn;

                return RequestResult.Ok;
            }
        }

        public static RequestResult Download(string key, string url, string savePath, string hash = null, bool cacheAndCheckModifiedSince = false, Action<int, WWW> progressCallback = null, Action<ResponseResult, WWW> doneCallback = null)
        {
            //we only want to ask for IfModifiedSince when it's safe - the file must exist and the caching is cool.
            Dictionary<string, string> headers = null;
            // The PlayerPrefs key is derived from a hash of the URL, so each URL keeps its own
            // stored timestamp.
            string modifiedSinceKey = null;
            if (cacheAndCheckModifiedSince)
            {
                modifiedSinceKey = "Net_" + HashHelper.Hash("IfModifiedSince" + url);

                bool hasFile = File.Exists(savePath);
                string cachedModifiedSince = PlayerPrefs.GetString(modifiedSinceKey, null);
                // The conditional header is sent only when both the file and a stored timestamp
                // exist, otherwise a full download is forced.
                if (hasFile && cachedModifiedSince != null)
                {
                    headers = new Dictionary<string, string>();
                    headers["If-Modified-Since"] = cachedModifiedSince;
                }
            }

            Action<ResponseResult, WWW> callback = (result, conn) =>
            {
                //continue on success, otherwise then check result
                if (result != ResponseResult.Success)
                {
                    doneCallback.CheckAndCall(result, conn);
                    return;
                }

                // A 304 response leaves the saved file untouched and passes the request's result
                // on unchanged.
                ResponseCode code = conn.ParseResponseCode();
                if (code == ResponseCode.NotModified)
                {
                    doneCallback.CheckAndCall(result, conn);
                    return;
                }

                // Creates the target folder if needed before saving the response bytes.
                Directory.CreateDirectory(Path.GetDirectoryName(savePath));
                FileHelper.SafeSave(savePath, conn.bytes);

                // On a hash mismatch the saved file is deleted and the result passed on becomes
                // ValidationFailed.
                if (hash != null && !ValidateHash(savePath, hash))
                {
                    Debug.LogError(string.Format("validation failed - path: {0}, hash: {1}", savePath, hash));

                    result = ResponseResult.ValidationFailed;
                    File.Delete(savePath);
                }

                if (cacheAndCheckModifiedSince)
                {
                    //SetDateTimeToHeader
                    DateTime dt = DateTime.UtcNow;
                    System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
                    // The invariant culture keeps day and month names in English whatever the
                    // device locale, and the string is sent as the next If-Modified-Since header.
                    string lastModifiedString = dt.ToString("ddd, dd MMM yyyy HH:mm:ss", ci) + " UTC";

                    PlayerPrefs.SetString(modifiedSinceKey, lastModifiedString);
                }

                doneCallback.CheckAndCall(result, conn);
            };

            // Only the wrapped callback reaches Request, so saving and validation happen before
            // the caller's doneCallback runs.
            return Request(key, url, headers, null, progressCallback, callback);
        }

        /// <summary>
        /// Returns false when the file is missing or reading fails; otherwise it compares the
        /// file's SHA-1 as lowercase hex, so compareHash must be 40 lowercase characters to match.
        /// </summary>
        public static bool ValidateHash(string path, string compareHash)
        {
            if (!File.Exists(path))
            {
                Debug.LogWarning("file not found: " + path);
                return false;
            }

            try
            {
                using (FileStream read = File.OpenRead(path))
                using (var sha1 = new SHA1Managed())
                {
                    string hash = HexStringFromBytes(sha1.ComputeHash(read));

                    return hash == compareHash;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// Each byte becomes two lowercase hex digits, so 0x0A gives "0a" and a 20-byte digest
        /// gives 40 characters.
        /// </summary>
        public static string HexStringFromBytes(byte[] bytes)
        {
            var sb = new System.Text.StringBuilder();
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        public static bool IsOk(this RequestResult thiz)
        {
            return thiz == RequestResult.Ok;
        }

        public static bool IsOkOrAlreadyRequesting(this RequestResult thiz)
        {
            return thiz.IsOk() || thiz == Net.RequestResult.AlreadyRequesting;
        }

        public static bool IsSuccess(this ResponseResult thiz)
        {
            return thiz == Net.ResponseResult.Success;
        }
    }
}
