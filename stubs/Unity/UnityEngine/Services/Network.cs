// Stand-in for Unity's legacy UnityEngine.Network (this machine's loopback address) and NetworkReachability.
namespace UnityEngine
{
	public static class Network
	{
		public static NetworkPlayer player => new NetworkPlayer("127.0.0.1");
	}

	public struct NetworkPlayer
	{
		public NetworkPlayer(string ipAddress) => this.ipAddress = ipAddress;

		public string ipAddress { get; }
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork,
	}
}
