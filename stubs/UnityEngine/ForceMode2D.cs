// Stand-in for UnityEngine.ForceMode2D (Unity engine): how a 2D force is applied (continuous or instant).
namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force = 0,
		Impulse = 1,
	}
}
