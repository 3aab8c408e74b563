// Stand-in for UnityEngine's Input, Touch and TouchScreenKeyboard (the engine is not here): there is no
// mouse and no touch screen; touch input reaches the game through the FingerGestures stand-in, and
// the primary pointer that Input reports is held and moved by one stand-in-only call.
namespace UnityEngine
{
	public static class Input
	{
		private static bool _held;
		private static int _downFrame = -1;
		private static Vector3 _position;

		// Stand-in only: holds (or releases) the primary pointer at a screen position, as a mouse
		// button or one finger would; the press counts as "down" in the next frame.
		public static void SetPointer(bool held, Vector3 position)
		{
			if (held && !_held) _downFrame = EngineHost.frameCount + 1;
			_held = held;
			_position = position;
		}

		public static Vector3 mousePosition
		{
			get { return _position; }
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && _held;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && _held && _downFrame == EngineHost.frameCount;
		}
	}

	// Only named: the game's tk2dUITouch keeps one.
	public enum TouchPhase
	{
	}

	// No touch screen produces one; the game's tk2dUITouch reads these members.
	public struct Touch
	{
		public TouchPhase phase { get; private set; }
		public int fingerId { get; private set; }
		public Vector2 position { get; private set; }
		public Vector2 deltaPosition { get; private set; }
		public float deltaTime { get; private set; }
	}

	// With no one to type, an opened keyboard closes at once as done, its text unchanged.
	public sealed class TouchScreenKeyboard
	{
		private readonly string _text;

		private TouchScreenKeyboard(string text)
		{
			_text = text ?? "";
		}

		public static TouchScreenKeyboard Open(string text)
		{
			return new TouchScreenKeyboard(text);
		}

		public bool active { get { return false; } }
		public bool done { get { return true; } }
		public bool wasCanceled { get { return false; } }
		public string text { get { return _text; } }
	}
}
