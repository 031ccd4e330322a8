/*
 * Builds the account requests for logging in, uploading and downloading save data, and finding
 * accounts linked to a device or store id. It also defines the shapes their responses are read
 * into. Login and Update post JSON bodies, while Sync and LinkedAccounts put their arguments in
 * the query string. Save data travels as a JSON string holding Meta and Data, and the member types
 * parse it on first access to Save and cache the result. The response types mark private
 * snake_case fields with SerializeField, so Unity's JsonUtility can fill them by name.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Solitaire.ServerApi
{
    public static class Member
    {
        private const string _apiLogin       = "member/login";
        private const string _apiUpdate      = "member/update";
        private const string _apiSync        = "member/sync";
        private const string _apiLinkedAccounts = "member/linked_accounts";

        public static Net.RequestResult Login(
            string deviceId,
            string storeId,
            bool isDirty,
            Action<Net.ResponseResult, WWW> callback)
        {
            if (!NetworkHelper.CheckReachable())
            {
                return Net.RequestResult.NoNetwork;
            }

            var json = new JObject()
                .Set("device_id", deviceId);

            // store_id is sent only when present, so a device-only login omits the key entirely.
            if (!string.IsNullOrEmpty(storeId))
            {
                json.Set("store_id", storeId);
            }

            // The flag is sent as 1 or 0.
            json.Set("dirty_flag", isDirty ? 1 : 0);

            return Helper.Request(_apiLogin, json, callback);
        }

        public static Net.RequestResult Update(
            string accessKey,
            string syncKey,
            SaveData data,
            Action<Net.ResponseResult, WWW> callback)
        {
            // A null save is rejected before the reachability check, so NoArgument is returned
            // even when offline.
            if (data == null)
            {
                return Net.RequestResult.NoArgument;
            }

            if (!NetworkHelper.CheckReachable())
            {
                return Net.RequestResult.NoNetwork;
            }

            // The save is serialized to a string first, so the server receives it as a JSON string
            // nested inside the body rather than as an object.
            var json = new JObject()
                .Set("access_key", accessKey)
                .Set("sync_key", syncKey)
                .Set("data", data.Serialize());

            return Helper.Request(_apiUpdate, json, callback);
        }

        public static Net.RequestResult Sync(
            string accessKey,
            string syncKey,
            Action<Net.ResponseResult, WWW> callback)
        {
            if (!NetworkHelper.CheckReachable())
            {
                return Net.RequestResult.NoNetwork;
            }

            // Both keys go in the query string, so Sync sends no body.
            var api = _apiSync + "?access_key=" + accessKey + "&sync_key=" + syncKey;

            return Helper.Request(api, null, callback);
        }

        public static Net.RequestResult LinkedAccounts(
            string deviceId,
            string storeId,
            Action<Net.ResponseResult, LinkedAccountsResponse> callback)
        {
            // A missing store id returns NoArgument before any request is made.
            if (string.IsNullOrEmpty(storeId))
            {
                return Net.RequestResult.NoArgument;
            }

            var api = _apiLinkedAccounts + "?device_id=" + deviceId + "&store_id=" + storeId;

            return Helper.Request(api, null, (response, www) =>
            {
                if (Net.IsSuccess(response))
                {
                    // Parsed with Unity's JsonUtility, which fills the SerializeField private
                    // fields by name. On failure the callback gets the default struct, whose
                    // Device and Store are both null.
                    var data = JsonUtility.FromJson<LinkedAccountsResponse>(www.text);
                    callback.CheckAndCall(response, data);
                }
                else
                {
                    callback.CheckAndCall(response, default(LinkedAccountsResponse));
                }
            });
        }

        public class MetaInfo
        {
            public string ClientVersion;
            public string DeviceName;
            public string LastSyncTime;
            public string StoreUserName;
        }

        public class SaveData
        {
            public MetaInfo Meta;
            public JObject Data;

            public SaveData()
            {
            }

            public SaveData(MetaInfo meta, JObject data)
            {
                Meta = meta;
                Data = data;
            }

            public string Serialize()
            {
                // Produces an object with Meta and Data properties, which is the same shape the
                // Save getters parse back.
                return JsonHelper.Serialize(JObject.FromObject(this));
            }
        }

        [Serializable]
        public class LoginMember
        {
            [SerializeField]
            private string access_key;
            public string AccessKey { get { return access_key; } set { this.access_key = value; } }

            [SerializeField]
            private string sync_key;
            public string SyncKey { get { return sync_key; } set { this.sync_key = value; } }

            [SerializeField]
            private string data;           // 무조건 json 으로 변환해서 받도록 설정됨.

            /// <summary>
            /// Caches the parsed save. It is filled by the first Save read or replaced by
            /// ForceSetData.
            /// </summary>
            private SaveData _saveCache;
            public SaveData Save
            {
                get
                {
                    if (_saveCache != null)
                    {
                        return _saveCache;
                    }

                    // An empty payload logs an error and caches an empty SaveData. Its null Meta
                    // makes HasSaveData false.
                    if (string.IsNullOrEmpty(data))
                    {
                        Debug.LogError("null or empty save data");
                        _saveCache = new SaveData();
                        return _saveCache;
                    }

                    // The payload is parsed only once, and later reads return the cache.
                    _saveCache = JObject.Parse(data).ToObject<SaveData>();
                    return _saveCache;
                }
            }

            public bool HasSaveData()
            {
                // Presence is decided by Meta alone, so a save with Data but no Meta still counts
                // as absent.
                return Save.Meta != null;
            }

            public void ForceSetData(SaveData save)
            {
                // Only the cache changes, and the raw data string is left as received.
                _saveCache = save;
            }
        }

        [Serializable]
        public struct LoginResponse
        {
            [Serializable]
            public class AllMember
            {
                [SerializeField]
                private LoginMember device;
                public LoginMember Device { get { return device; } set { device = value; } }

                [SerializeField]
                private LoginMember[] store;
                /// <summary>
                /// Store members arrive as an array and only the first is used. Setting a value
                /// wraps it back into a one-element array, and setting null clears it.
                /// </summary>
                public LoginMember Store { get { return store == null || store.Length == 0 ? null : store[0]; } set { store = value == null ? null : new[] { value}; } }
            }

            [SerializeField]
            private string status;
            public string Status { get { return status; } }

            [SerializeField]
            private LoginMember member;
            public LoginMember Member { get { return member; } }

            [SerializeField]
            private AllMember member_list;
            public AllMember MemberList { get { return member_list; } }
        }

        [Serializable]
        public struct MemberData
        {
            [SerializeField]
            public string sync_key;
            public string SyncKey { get { return sync_key; } }

            [SerializeField]
            private string data;

            private SaveData _saveCache;
            public SaveData Save
            {
                get
                {
                    if (_saveCache != null)
                    {
                        return _saveCache;
                    }

                    // Uses the same lazy parse and empty-payload fallback as LoginMember.Save.
                    if (string.IsNullOrEmpty(data))
                    {
                        Debug.LogError("null or empty save data");
                        _saveCache = new SaveData();
                        return _saveCache;
                    }

                    _saveCache = JObject.Parse(data).ToObject<SaveData>();
                    return _saveCache;
                }
            }

            public bool HasSaveData()
            {
                return Save.Meta != null;
            }
        }

        [Serializable]
        public struct UpdateResponse
        {
            [SerializeField]
            private MemberData member;
            public MemberData Member { get { return member; } }
        }

        [Serializable]
        public struct LinkedAccountsResponse
        {
            [SerializeField]
            private LoginMember device;
            public LoginMember Device { get { return device; } }

            [SerializeField]
            private LoginMember[] store;
            /// <summary>
            /// Reads the first store entry, or null when the array is missing or empty.
            /// </summary>
            public LoginMember Store { get { return store == null || store.Length == 0 ? null : store[0]; } }

            /// <summary>
            /// Looks for a linked account that holds save data and is not the current session's,
            /// checking the device entry before the store entry. For example, when the device key
            /// matches the session, the store entry is returned if it has save data under another
            /// key.
            /// </summary>
            public LoginMember GetOtherData()
            {
                if (Device != null
                    && Device.HasSaveData()
                    && SyncInfo.IsSameAccessKey(Device.AccessKey) == false)
                {
                    return Device;
                }

                if (Store != null
                    && Store.HasSaveData()
                    && SyncInfo.IsSameAccessKey(Store.AccessKey) == false)
                {
                    return Store;
                }

                return null;
            }
        }
    }
}
