/*
 * Wraps three invite-code endpoints: reading the invite count, generating the player's code, and
 * accepting another player's code. Each request first checks reachability and login, then goes
 * through Helper.Request. Info and generate put the access key in the query string and send no
 * body. Accept posts the key in a JSON body together with the code. Responses are parsed into
 * small structs whose status strings map to enum codes before reaching the caller's callback.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Solitaire.ServerApi
{
    public static class FriendsCode
    {
        private const string _apiInfo = "invite/info";
        private const string _apiGenerate = "invite/generate";
        private const string _apiAccept = "invite/accept";

        private static string PrepareUrl(string api)
        {
            return SB.Inst.Append(api).Append("?access_key=").Append(SyncInfo.AccessKey).ToString();
        }

        /// <summary>
        /// An unreachable network and a missing login both make the callers return NoNetwork, so
        /// the result does not tell the two apart.
        /// </summary>
        private static bool CheckBeforeRequest()
        {
            if (NetworkHelper.CheckReachable() == false)
            {
                return false;
            }

            if (SyncInfo.IsLogined == false)
            {
                Debug.LogError("not yet logined.");
                return false;
            }

            return true;
        }

        public static Net.RequestResult RequestInfo(Action<int?> callback)
        {
            if (CheckBeforeRequest() == false)
            {
                return Net.RequestResult.NoNetwork;
            }

            var api = PrepareUrl(_apiInfo);

            return Helper.Request(api, null, (responseCode, www) =>
            {
                // The count is delivered only on a success code. Any failure reports null rather
                // than zero.
                if (Net.IsSuccess(responseCode))
                {
                    var response = NetworkHelper.FromJsonOrDefault<InfoResponse>(www);
                    callback.CheckAndCall((int?)response.count);
                }
                else
                {
                    callback.CheckAndCall((int?)null);
                }
            });
        }

        public struct GenerateResponse
        {
            public string status;
            public int code;
            public string valid_until;

            /// <summary>
            /// Treats an existing valid code the same as a newly generated one, so Unknown is the
            /// only failing case.
            /// </summary>
            public bool CanConsiderAsSuccess()
            {
                var code = ParseResponseCode();
                return code == GenerateResponseCode.Success
                    || code == GenerateResponseCode.AlreadyValid;
            }

            public GenerateResponseCode ParseResponseCode()
            {
                // An empty status, as in the default struct produced from an empty response body,
                // maps to Unknown.
                if (string.IsNullOrEmpty(status))
                {
                    return GenerateResponseCode.Unknown;
                }

                switch (status)
                {
                    case "new":     return GenerateResponseCode.Success;
                    case "valid":   return GenerateResponseCode.AlreadyValid;
                }

                Debug.LogError("unknown status: " + status);
                return GenerateResponseCode.Unknown;
            }

            /// <summary>
            /// Returns 0 when valid_until is null or cannot be parsed. Otherwise the parsed time
            /// goes through TimeHelper.UtcEpoch.
            /// </summary>
            public int ParseValidUntilUtc()
            {
                DateTime dt;
                var success = DateTime.TryParse(valid_until, out dt);
                return success ? TimeHelper.UtcEpoch(dt) : 0;
            }

            public override string ToString()
            {
                // Joins the three fields with colons. For example, status new, code 1 and an empty
                // date give "new:1:".
                return SB.Inst.Append(status)
                    .Append(':')
                    .Append(code)
                    .Append(':')
                    .Append(valid_until)
                    .ToString();
            }
        }

        public static Net.RequestResult RequestGenerate(Action<GenerateResponse> callback)
        {
            if (CheckBeforeRequest() == false)
            {
                return Net.RequestResult.NoNetwork;
            }

            var api = PrepareUrl(_apiGenerate);

            return Helper.Request(api, null, (responseCode, www) =>
            {
                // The body is parsed whenever one exists, regardless of the response code, so an
                // error reply carrying a status still reaches the caller. An empty body yields a
                // default struct whose status maps to Unknown.
                if (!string.IsNullOrEmpty(www.text))
                {
                    var result = NetworkHelper.FromJsonOrDefault<GenerateResponse>(www);
                    callback.CheckAndCall(result);
                }
                else
                {
                    callback.CheckAndCall(default(GenerateResponse));
                }
            });
        }

        private struct AcceptResponse
        {
#pragma warning disable 0649
            public string status;
            public int count;
#pragma warning restore 0649

            public AcceptResponseCode ParseStatus()
            {
                if (string.IsNullOrEmpty(status))
                {
                    return AcceptResponseCode.Unknown;
                }

                switch (status)
                {
                    case "accepted":        return AcceptResponseCode.Success;
                    case "duplicate":       return AcceptResponseCode.AlreadyAccepted;
                    case "count_max":       return AcceptResponseCode.MaxReached;
                    case "invalid_code":    return AcceptResponseCode.InvalidCode;
                }

                Debug.LogError("unknown status: " + status);
                return AcceptResponseCode.Unknown;
            }
        }

        public enum AcceptResponseCode 
        {
            Success,
            Unknown,            // may validate response failed
            InvalidCode,
            AlreadyAccepted,
            MaxReached,
        }

        public enum GenerateResponseCode
        {
            Success,
            Unknown,            // may validate response failed
            AlreadyValid,
        }

        public static Net.RequestResult RequestAccept(int code, Action<AcceptResponseCode, int?> callback)
        {
            if (CheckBeforeRequest() == false)
            {
                return Net.RequestResult.NoNetwork;
            }

            // Accept sends the access key in the body instead of the query string, which is why
            // the bare endpoint path is used below.
            var json = new JObject()
                .Set("access_key", SyncInfo.AccessKey)
                .Set("code", code);

            return Helper.Request(_apiAccept, json, (responseCode, www) =>
            {
                // As with generate, the decision rests on a non-empty body, not on the response
                // code.
                if (!string.IsNullOrEmpty(www.text))
                {
                    var response = NetworkHelper.FromJsonOrDefault<AcceptResponse>(www);
                    // count is passed for every parsed status, not only on success. It is null
                    // only when the body was empty.
                    callback.CheckAndCall(response.ParseStatus(), (int?)response.count);
                }
                else
                {
                    callback.CheckAndCall(AcceptResponseCode.Unknown, (int?)null);
                }
            });
        }

        private struct InfoResponse
        {
#pragma warning disable 0649
            public int count;
#pragma warning restore 0649
        }
    }
}
