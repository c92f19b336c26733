// Stand-in for UnityEngine.UI.MaskableGraphic (Unity UI): a graphic a Mask can clip.
namespace UnityEngine.UI
{
	public class MaskableGraphic : Graphic
	{
	}
}
