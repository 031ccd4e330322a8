/*
 * Sends API calls through Net.Request and adapts callbacks for them. Request prefixes the
 * configured server URL and tags each call with a fresh numeric key. When JSON is given, it is
 * sent as a UTF-8 body with a JSON content type. Set builds JObjects fluently, and the Stub
 * extensions turn simpler or typed callbacks into the (result, WWW) shape that Request expects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Solitaire.ServerApi
{
    public static class Helper
    {
        private static int _nextRequestKey;

        private static readonly Dictionary<string, string> _headersContentTypeJson = new Dictionary<string, string>()
        {
            { "Content-Type", "application/json" }
        };

        public static Net.RequestResult Request(
            string api,
            JObject postData = null,
            Action<Net.ResponseResult, WWW> doneCallback = null)
        {
            byte[] rawPostData = null;
            Dictionary<string, string> headers = null;

            // No postData means no body and no headers. The shared header dictionary is reused for
            // every JSON call.
            if (postData != null)
            {
                rawPostData = Encoding.UTF8.GetBytes(JsonHelper.Serialize(postData));
                headers = _headersContentTypeJson;
            }

            // Keys count up per process, so the first call gets "0" and the next gets "1".
            var key = (_nextRequestKey++).ToString();

            return Net.Request(key, Config.Server.ApiUrl + api, headers, rawPostData, null, doneCallback);
        }

        public static JObject Set(this JObject thiz, string key, JToken value)
        {
            // JObject.Add throws when the key already exists, so each key can be set only once per
            // object.
            thiz.Add(key, value);
            return thiz;
        }

        public static Action<Net.ResponseResult, WWW> Stub(this Action<Net.ResponseResult> thiz)
        {
            return (result, www) => thiz((result));
        }

        public static Action<Net.ResponseResult, WWW> Stub<T>(this Action<Net.ResponseResult, T> thiz)
        {
            if (thiz == null)
            {
                Debug.LogError("callback is null");
                return null;
            }

            return (result, www) =>
            {
                if (Net.IsSuccess(result) == false)
                {
                    // Failures skip parsing and pass default(T). A deserialization exception
                    // becomes ParseFailed, and the raw text is logged.
                    thiz(result, default(T));
                    return;
                }

                T data;

                try
                {
                    data = JsonHelper.Deserialize<T>(www.text);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Debug.LogError(www.text);
                    thiz(Net.ResponseResult.ParseFailed, default(T));
                    return;
                }

                thiz(result, data);
            };
        }
    }
}
