// Stand-in for Unity's UnityEngine.Social and its local user (no platform: never signed in).
using System;

namespace UnityEngine
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public string userName => "";
			public string id => "";
			public bool authenticated => false;
			public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
		}

		public static ILocalUser localUser { get; } = new LocalUser();
	}
}
