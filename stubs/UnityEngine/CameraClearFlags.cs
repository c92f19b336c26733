// Stand-in for UnityEngine.CameraClearFlags (Unity engine): what a camera clears before drawing.
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		Nothing = 4,
	}
}
