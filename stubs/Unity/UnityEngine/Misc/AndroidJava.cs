// Stand-in for Unity's UnityEngine.AndroidJavaObject and AndroidJavaClass (no Java here: inert, never null).
namespace UnityEngine
{
	/// <summary>
	/// No Java is ever reached. The constructor and Call do nothing, and Call, CallStatic and
	/// GetStatic return a new inert AndroidJavaObject, an empty string or the type's default value
	/// (0, false, null), whereas Unity returns what the Java side gives.
	/// </summary>
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }

		public ReturnType Call<ReturnType>(string methodName, params object[] args) => Inert<ReturnType>();

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Inert<ReturnType>();

		public FieldType GetStatic<FieldType>(string fieldName) => Inert<FieldType>();

		static T Inert<T>()
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(null);
			if (typeof(T) == typeof(string))
				return (T)(object)"";
			return default;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
