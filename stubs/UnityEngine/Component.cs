// Stand-in for UnityEngine's Component (the engine is not here): a part attached to a GameObject.
namespace UnityEngine
{
	public class Component : Object
	{
		// Set by GameObject.Attach so that gameObject is known from the constructor on.
		[System.ThreadStatic] internal static GameObject pendingOwner;
		internal GameObject go;
		internal bool awoken, started;

		public Component()
		{
			go = pendingOwner;
			pendingOwner = null;
		}

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go != null ? go.transform : null; }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return go.GetComponentsInChildren<T>(false);
		}

		// Used by the game's LocalTimer: the named method without an argument, on every component of the object.
		public void SendMessage(string methodName)
		{
			go.SendMessage(methodName, null, false);
		}
	}
}
