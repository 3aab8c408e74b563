// Stand-in for Unity's Input, Touch and TouchScreenKeyboard (the engine is not here): there is no
// mouse and no touch screen; touch input reaches the game through the FingerGestures stand-in.
namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	// No touch screen produces one; the tk2d stand-in reads these members.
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
