// Stand-in for UnityEngine's Resources (the engine is not here). There is no art, so:
// - an object registered under the path (EngineHost.RegisterResource) is returned when it fits
//   the asked type (a registered GameObject gives its component of the asked component type);
// - otherwise Load(path, type) returns a blank placeholder of that type: a GameObject (for a
//   component type, a GameObject holding one), or a blank Material, AudioClip ...;
// - otherwise Load(path) returns a blank GameObject (a prefab: terrain, UI pieces, effects),
//   except under "Audio/": there is no sound card and no clip, so a sound is missing and the
//   callers' null checks (AudioManager) treat it so.
// Placeholders are made once per path and type. Registered and placeholder GameObjects are assets:
// they are outside the scene (no messages, not found, not destroyed by LoadLevel); Instantiate
// puts copies in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		internal static void Register(string path, Object asset)
		{
			registered[path] = asset;
			GameObject g = asset as GameObject;
			if (g == null && asset is Component) g = ((Component)asset).go;
			if (Object.IsNull(g)) return;
			Transform root = g.transform;
			while (root.p != null) root = root.p;
			foreach (GameObject x in root.go.Subtree())
			{
				x.inScene = false;
				EngineHost.scene.Remove(x);
			}
		}

		public static Object Load(string path)
		{
			Object r;
			if (registered.TryGetValue(path, out r) && !Object.IsNull(r)) return r;
			if (path.StartsWith("Audio/", StringComparison.Ordinal)) return null;
			return Load(path, typeof(GameObject));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			Object r;
			if (registered.TryGetValue(path, out r) && !Object.IsNull(r))
			{
				if (type.IsInstanceOfType(r)) return r;
				GameObject g = r as GameObject;
				if (g == null && r is Component) g = ((Component)r).go;
				if (g == null) return null;
				if (type == typeof(GameObject)) return g;
				return g.FindComponent(type);
			}
			if (type == typeof(Object)) type = typeof(GameObject);
			string key = path + "|" + type.FullName;
			if (placeholders.TryGetValue(key, out r) && !Object.IsNull(r)) return r;
			string leaf = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject g = new GameObject(false);
				g.objectName = leaf;
				r = type == typeof(GameObject) ? g : g.FindComponent(type) ?? (type.IsAbstract ? null : g.AddComponent(type));
				if (r == null) return null;
			}
			else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
			{
				r = (Object)Activator.CreateInstance(type, true);
				r.objectName = leaf;
			}
			else
			{
				return null;
			}
			placeholders[key] = r;
			return r;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}
}
