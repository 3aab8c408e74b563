// Stand-in for UnityEngine's GameObject (the engine is not here): an object in the scene holding a
// Transform and components, with its own active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep, inScene;
		private readonly Transform _transform;
		private int _layer;

		public GameObject() : this(true)
		{
		}

		// An object outside the scene is an asset (a Resources entry): it gets no messages and is never found.
		internal GameObject(bool scene)
		{
			objectName = "New Game Object";
			_transform = (Transform)Attach(typeof(Transform));
			_transform.awoken = true;
			inScene = scene;
			if (scene) EngineHost.scene.Add(this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t.p)
					if (!t.go.active) return false;
				return true;
			}
		}

		public int layer
		{
			get { return _layer; }
			// Any int is stored here, unlike Unity, which only accepts layers 0 to 31.
			set { _layer = value; }
		}

		internal Component Attach(Type type)
		{
			Component.pendingOwner = this;
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			finally
			{
				Component.pendingOwner = null;
			}
			c.go = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// className is a type's simple name, looked up in every loaded assembly.
		public Component AddComponent(string className)
		{
			Type type = EngineHost.FindComponentType(className);
			if (type == null)
			{
				Debug.LogError("AddComponent: no component type named '" + className + "'");
				return null;
			}
			return AddComponent(type);
		}

		internal Component AddComponent(Type type)
		{
			if (type.IsAbstract || type == typeof(Transform) || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: cannot add a " + type.Name + " to " + objectName);
				return null;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.type != null && FindComponent(req.type) == null) AddComponent(req.type);
			Component c = Attach(type);
			if (inScene && activeInHierarchy) EngineHost.Wake(c);
			return c;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (!c.destroyed && c is T) return (T)(object)c;
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			foreach (GameObject g in Subtree())
			{
				if (!includeInactive && !g.activeInHierarchy) continue;
				foreach (Component c in g.components)
					if (!c.destroyed && c is T) found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		// Calls the method of that name (any access, with value or without an argument) on every
		// component; inactive objects get no messages.
		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, true);
		}

		internal void SendMessage(string methodName, object value, bool hasValue)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (!c.destroyed && Messages.Send(c, methodName, value, hasValue)) received = true;
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			EngineHost.ChangeActive(this, () => active = value);
		}

		internal List<GameObject> Subtree()
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(_transform, list);
			return list;
		}

		private static void AddSubtree(Transform t, List<GameObject> list)
		{
			list.Add(t.go);
			foreach (Transform child in t.children) AddSubtree(child, list);
		}
	}
}
