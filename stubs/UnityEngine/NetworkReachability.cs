// Stand-in for UnityEngine.NetworkReachability (Unity engine): how the device can reach the internet.
namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2,
	}
}
