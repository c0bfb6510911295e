// Stand-in for Unity's Input: the mouse button 0 as Runtime.MouseDown/MouseUp set it. A press is "down" for the
// next frame only, "held" until released, and "up" for the frame after the release.
namespace UnityEngine
{
	/// <summary>
	/// Mouse button 0 and its position (the middle of the screen).
	/// </summary>
	public static class Input
	{
		static bool down;
		static bool up;
		static bool held;
		static bool nextDown;
		static bool nextUp;

		public static Vector3 mousePosition { get; } = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && up;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && held;
		}

		internal static void Press(bool pressed)
		{
			held = pressed;
			if (pressed)
				nextDown = true;
			else
				nextUp = true;
		}

		internal static void BeginFrame()
		{
			down = nextDown;
			up = nextUp;
			nextDown = nextUp = false;
		}

		internal static void Reset()
		{
			down = up = held = nextDown = nextUp = false;
		}
	}
}
