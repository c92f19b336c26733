// Stand-in for UnityEngine.UI.Button (Unity UI): a pressable control; presses reach the game as messages from the start.
namespace UnityEngine.UI
{
	public class Button : Selectable
	{
	}
}
