/*
 * Contract for one persistable state section: fixed key, JSON serialization, loading and defaults.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Solitaire
{
    public interface IUserState
    {
        string SerialKey { get; }
        JObject Serialize();
        void Load(JObject data);
        void LoadDefault();
    }
}
