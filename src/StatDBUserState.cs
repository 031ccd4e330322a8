/*
 * Connects the StatDB statics to the user-state interface under the key "Stat", passing on save,
 * load and default reset.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Solitaire {
	public class StatDBUserState : IUserState {
		public StatDBUserState() {
		}

		//--------------------------------------------------
		// IUserState
		//--------------------------------------------------
		public string SerialKey { get { return "Stat"; } }

		public JObject Serialize() {
			return StatDB.Save();
		}

		public void Load(JObject data) {
			StatDB.Load(data);
		}

		public void LoadDefault() {
			StatDB.Reset();
		}
	}
}
