// Stand-in for UnityEngine.TouchScreenKeyboard (Unity engine): an on-screen keyboard the host can type into and close.
namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		public string text;
		public bool active = true;

		// Not Unity's: the last keyboard opened, for the host to type into and close.
		public static TouchScreenKeyboard lastOpened { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default)
		{
			lastOpened = new TouchScreenKeyboard();
			lastOpened.text = text;
			return lastOpened;
		}
	}
}
