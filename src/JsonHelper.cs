/*
 * Json.NET wrappers that serialize and deserialize with embedded type names and pair them with
 * FileHelper's safe save and load. Failures are logged and turned into null or default values
 * instead of exceptions.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Solitaire
{
    public static class JsonHelper
    {
        public static string Serialize(this JObject thiz)
        {
            return thiz.ToString(Formatting.None);
        }

        public static string Serialize<T>(T obj)
        {
            try
            {
                // TypeNameHandling.Auto writes a $type entry when an object's runtime type differs
                // from its declared type, so polymorphic fields round-trip. Deserialize uses the
                // same setting to read it back.
                var setting = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
                return JsonConvert.SerializeObject(obj,
                    Formatting.None, setting);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return null;
            }
        }

        public static T Deserialize<T>(string json)
        {
            try
            {
                var setting = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
                return JsonConvert.DeserializeObject<T>(json, setting);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                // The JSON that failed is logged next to the exception.
                Debug.LogError(json);
                return default(T);
            }
        }

        public static void Deserialize<T>(string json, out T output)
        {
            output = Deserialize<T>(json);
        }

        public static void SaveAsFile<T>(T obj, string path, bool compress)
        {
            string json = Serialize(obj);
            FileHelper.SafeSave(path, json, compress);
        }

        public static T LoadFromFile<T>(string path, bool compressed)
        {
            string jsonStr = FileHelper.SafeLoadText(path, compressed);
            // Null text means the file or its directory is missing, or the file could not be read.
            return jsonStr==null? default(T): Deserialize<T>(jsonStr);
        }

        public static bool LoadFromFile<T>(string path, out T output, bool compressed)
        {
            string jsonStr = FileHelper.SafeLoadText(path, compressed);
            if (jsonStr == null)
            {
                output = default(T);
                return false;
            }

            output = Deserialize<T>(jsonStr);
            // Returns false when the file is missing or when deserialization produced null.
            return output != null;
        }
    }
}
