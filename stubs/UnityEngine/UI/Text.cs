// Stand-in for UnityEngine.UI.Text (Unity UI): a text label (holder only).
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
	}
}
