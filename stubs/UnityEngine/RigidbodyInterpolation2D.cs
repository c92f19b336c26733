// Stand-in for UnityEngine.RigidbodyInterpolation2D (Unity engine): how a 2D body is smoothed between physics steps.
namespace UnityEngine
{
	public enum RigidbodyInterpolation2D
	{
		None = 0,
		Interpolate = 1,
	}
}
