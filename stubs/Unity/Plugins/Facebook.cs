// Stand-in for the Facebook SDK's Facebook.Unity (FB initialises and does nothing else; a share reports "cancelled").
using System;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		bool Cancelled { get; }
		string Error { get; }
	}

	public interface IShareResult : IResult
	{
	}

	public static class FB
	{
		sealed class ShareResult : IShareResult
		{
			public bool Cancelled => true;
			public string Error => null;
		}

		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp()
		{
		}

		/// <summary>
		/// Unlike the SDK, no share dialog opens: the callback runs at once with a result marked
		/// cancelled and no error.
		/// </summary>
		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			callback?.Invoke(new ShareResult());
		}
	}
}
