// Stand-in for UnityEngine.Input (Unity engine): axes, buttons, mouse and touches the host sets; Down/Up hold for the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> buttonsHeld = new HashSet<string>();
		static readonly HashSet<string> buttonsPressed = new HashSet<string>();
		static readonly HashSet<string> buttonsReleased = new HashSet<string>();
		static readonly HashSet<string> buttonsDown = new HashSet<string>();
		static readonly HashSet<string> buttonsUp = new HashSet<string>();
		static readonly bool[] mouseHeld = new bool[3];
		static readonly bool[] mousePressed = new bool[3];
		static readonly bool[] mouseReleased = new bool[3];
		static readonly bool[] mouseDown = new bool[3];
		static readonly bool[] mouseUp = new bool[3];
		static readonly List<Touch> touchList = new List<Touch>();
		static int resetFrame = -1;

		public static Vector3 mousePosition { get; set; }
		// Typed text of the frame; the host sets it, it is cleared after the next frame.
		public static string inputString { get; set; } = "";
		public static bool touchSupported { get; set; }

		// ---- Host side ----

		public static void SetAxis(string name, float value)
		{
			axes[name] = value;
		}

		public static void SetButton(string name, bool down)
		{
			if (down && buttonsHeld.Add(name))
				buttonsPressed.Add(name);
			else if (!down && buttonsHeld.Remove(name))
				buttonsReleased.Add(name);
		}

		public static void SetMouseButton(int button, bool down)
		{
			if (down && !mouseHeld[button])
				mousePressed[button] = true;
			else if (!down && mouseHeld[button])
				mouseReleased[button] = true;
			mouseHeld[button] = down;
		}

		// Sets (or adds) the touch of that finger; Began becomes Stationary and Ended/Canceled goes away after a frame.
		public static void SetTouch(Vector2 position, TouchPhase phase, int fingerId = 0)
		{
			Touch t = new Touch();
			t.fingerId = fingerId;
			t.position = position;
			t.rawPosition = position;
			t.phase = phase;
			// Always 1 in this stub, unlike Unity, which counts quick repeated taps.
			t.tapCount = 1;
			int i = touchList.FindIndex(x => x.fingerId == fingerId);
			if (i >= 0)
			{
				t.deltaPosition = position - touchList[i].position;
				touchList[i] = t;
			}
			else
			{
				touchList.Add(t);
			}
		}

		public static void ClearTouches()
		{
			touchList.Clear();
		}

		internal static void BeginFrame()
		{
			Swap(buttonsPressed, buttonsDown);
			Swap(buttonsReleased, buttonsUp);
			for (int i = 0; i < mouseHeld.Length; i++)
			{
				mouseDown[i] = mousePressed[i];
				mouseUp[i] = mouseReleased[i];
				mousePressed[i] = false;
				mouseReleased[i] = false;
			}
		}

		static void Swap(HashSet<string> pending, HashSet<string> frame)
		{
			frame.Clear();
			frame.UnionWith(pending);
			pending.Clear();
		}

		internal static void EndFrame()
		{
			inputString = "";
			touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touchList.Count; i++)
			{
				Touch t = touchList[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				touchList[i] = t;
			}
		}

		internal static void Reset()
		{
			axes.Clear();
			buttonsHeld.Clear();
			buttonsPressed.Clear();
			buttonsReleased.Clear();
			buttonsDown.Clear();
			buttonsUp.Clear();
			for (int i = 0; i < mouseHeld.Length; i++)
				mouseHeld[i] = mousePressed[i] = mouseReleased[i] = mouseDown[i] = mouseUp[i] = false;
			resetFrame = -1;
			mousePosition = Vector3.zero;
			inputString = "";
			touchList.Clear();
		}

		// ---- Game side ----

		public static float GetAxis(string axisName)
		{
			// Returns the raw value the host set, with no smoothing, unlike Unity, which eases
			// keyboard axes towards their value using the axis sensitivity and gravity.
			return GetAxisRaw(axisName);
		}

		public static float GetAxisRaw(string axisName)
		{
			float v;
			// An axis the host never set reads as 0 in this stub, unlike Unity, which throws an
			// ArgumentException for an axis that is not set up.
			return !suppressed && axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static bool GetButton(string buttonName)
		{
			// A button the host never set reads as not held in this stub, unlike Unity, which
			// throws an ArgumentException for a button that is not set up.
			return !suppressed && buttonsHeld.Contains(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return !suppressed && buttonsDown.Contains(buttonName);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return !suppressed && buttonsUp.Contains(buttonName);
		}

		public static bool GetMouseButton(int button)
		{
			return !suppressed && mouseHeld[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return !suppressed && mouseDown[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return !suppressed && mouseUp[button];
		}

		public static int touchCount
		{
			get { return touchList.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return touchList[index];
		}

		public static Touch[] touches
		{
			get { return touchList.ToArray(); }
		}

		public static string[] GetJoystickNames()
		{
			// Always empty in this stub, unlike Unity, which lists the connected joysticks.
			return new string[0];
		}

		// Axes and buttons read as at rest for the rest of this frame, as in Unity; what the host holds comes back next frame.
		public static void ResetInputAxes()
		{
			resetFrame = EngineLoop.frameCount;
		}

		static bool suppressed
		{
			get { return resetFrame == EngineLoop.frameCount; }
		}
	}
}
