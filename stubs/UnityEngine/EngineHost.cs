// Stand-in for UnityEngine's player loop (the engine is not here). Two calls exist only in the stand-in:
// EngineHost.Frame(deltaTime) runs one frame and EngineHost.RegisterResource(path, asset) makes
// Resources.Load(path) return asset. Everything else here is the engine's own bookkeeping.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();
		internal static int frameCount;
		internal static bool inEndPhase;
		internal static string pendingLevel;

		// One frame: the clock moves on, Start runs for new behaviours, then Update, coroutines,
		// LateUpdate, end-of-frame coroutines, the destroys that are due and a requested level load.
		public static void Frame(float deltaTime)
		{
			frameCount++;
			Time.Advance(deltaTime);
			RunStarts();
			// No FixedUpdate is sent in this stub's frame, unlike Unity, which calls FixedUpdate
			// on its fixed time step ahead of Update.
			SendToStarted("Update");
			StepRoutines(false);
			SendToStarted("LateUpdate");
			inEndPhase = true;
			try
			{
				StepRoutines(true);
			}
			finally
			{
				inEndPhase = false;
			}
			RunDestroys();
			if (pendingLevel != null) LoadLevelNow();
		}

		public static void RegisterResource(string path, Object asset)
		{
			Resources.Register(path, asset);
		}

		private static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				bool any = false;
				foreach (GameObject g in scene.ToArray())
				{
					foreach (Component c in g.components.ToArray())
					{
						Behaviour b = c as Behaviour;
						if (b == null || b.started || !b.awoken || !b.isEnabled || b.destroyed || !g.activeInHierarchy) continue;
						b.started = true;
						any = true;
						Messages.Send(b, "Start");
					}
				}
				if (!any) return;
			}
		}

		private static void SendToStarted(string message)
		{
			foreach (GameObject g in scene.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.started && b.isEnabled && !b.destroyed && g.activeInHierarchy) Messages.Send(b, message);
				}
			}
		}

		internal static void SendToAll(string message)
		{
			foreach (GameObject g in scene.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
					if (c is Behaviour && !c.destroyed) Messages.Send(c, message);
			}
		}

		private static void StepRoutines(bool endPhase)
		{
			foreach (Coroutine c in routines.ToArray()) c.Step(endPhase);
			routines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in routines)
				if (c.owner == (object)owner) c.done = true;
		}

		// Awake (once) and OnEnable for a component whose object has become active.
		internal static void Wake(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken)
			{
				c.awoken = true;
				Messages.Send(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.isEnabled && !b.destroyed && b.go.activeInHierarchy) Messages.Send(b, "OnEnable");
		}

		internal static void Activated(GameObject g)
		{
			if (!g.inScene) return;
			foreach (Component c in g.components.ToArray()) Wake(c);
		}

		private static void Deactivated(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.awoken && b.isEnabled && !b.destroyed && g.inScene) Messages.Send(b, "OnDisable");
				if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
			}
		}

		// Applies change (an active flag or a parent) and sends the activation messages that follow from it.
		internal static void ChangeActive(GameObject root, Action change)
		{
			List<GameObject> sub = root.Subtree();
			bool[] before = new bool[sub.Count];
			for (int i = 0; i < sub.Count; i++) before[i] = sub[i].activeInHierarchy;
			change();
			for (int i = 0; i < sub.Count; i++)
			{
				GameObject g = sub[i];
				if (g.destroyed || g.activeInHierarchy == before[i]) continue;
				if (before[i]) Deactivated(g);
				else Activated(g);
			}
		}

		internal static Array FindAll(Type type)
		{
			List<object> found = new List<object>();
			foreach (GameObject g in scene)
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return result;
		}

		internal static Type FindComponentType(string name)
		{
			Type found;
			if (componentTypes.TryGetValue(name, out found)) return found;
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (System.Reflection.ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t))
					{
						componentTypes[name] = t;
						return t;
					}
				}
			}
			return null;
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (Object.IsNull(obj)) return;
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		private static void RunDestroys()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				float now = Time.time;
				List<Object> due = new List<Object>();
				destroys.RemoveAll(d =>
				{
					if (d.Value > now) return false;
					due.Add(d.Key);
					return true;
				});
				if (due.Count == 0) return;
				foreach (Object o in due) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			GameObject g = o as GameObject;
			if (g != null)
			{
				List<GameObject> sub = g.Subtree();
				foreach (GameObject x in sub)
					if (x.activeInHierarchy) Deactivated(x);
				foreach (GameObject x in sub)
					foreach (Component c in x.components.ToArray())
						if (c.awoken && x.inScene && c is Behaviour) Messages.Send(c, "OnDestroy");
				foreach (GameObject x in sub)
				{
					foreach (Component c in x.components) c.destroyed = true;
					x.destroyed = true;
					scene.Remove(x);
				}
				Transform t = g.transform;
				if (t.p != null) t.p.children.Remove(t);
				return;
			}
			Component comp = o as Component;
			if (comp is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			if (comp != null)
			{
				Behaviour b = comp as Behaviour;
				if (b != null && b.awoken && b.isEnabled && comp.go.inScene && comp.go.activeInHierarchy) Messages.Send(b, "OnDisable");
				if (b != null && b.awoken && comp.go.inScene) Messages.Send(b, "OnDestroy");
				if (comp is MonoBehaviour) StopCoroutines((MonoBehaviour)comp);
				comp.go.components.Remove(comp);
			}
			o.destroyed = true;
		}

		// Every root object not kept with DontDestroyOnLoad is destroyed; there is no scene to load.
		private static void LoadLevelNow()
		{
			Application.level = pendingLevel;
			pendingLevel = null;
			foreach (GameObject g in scene.ToArray())
				if (!g.destroyed && g.transform.p == null && !g.keep) DestroyNow(g);
		}
	}
}
