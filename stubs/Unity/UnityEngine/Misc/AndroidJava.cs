// Stand-in for Unity's UnityEngine.AndroidJavaObject and AndroidJavaClass (no Java here: inert, never null).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public string className { get; }

		public AndroidJavaObject(string className, params object[] args) => this.className = className;

		public void Call(string methodName, params object[] args) { }

		public ReturnType Call<ReturnType>(string methodName, params object[] args) => Inert<ReturnType>(methodName);

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Inert<ReturnType>(methodName);

		public FieldType GetStatic<FieldType>(string fieldName) => Inert<FieldType>(fieldName);

		// An AndroidJavaObject result is a new inert object; a string result is the member's name; anything else its default.
		static T Inert<T>(string member)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(member);
			if (typeof(T) == typeof(string))
				return (T)(object)(member ?? "");
			return default;
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
