// Stand-in for UnityEngine's Object.Instantiate (the engine is not here). A GameObject is copied
// with its children and components; a component's copy is the matching component of the copied
// object. As in the engine, a script's fields are copied when they would be serialized (public or
// [SerializeField], not [NonSerialized]: numbers, strings, enums, engine structs, engine objects,
// arrays and List<T> of these, and [Serializable] classes of the game); other fields keep what the
// new instance's constructor gave them. References to objects inside the copied hierarchy point
// at their copies; others stay as they are. The copy then gets Awake and OnEnable when active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		private static readonly Assembly engine = typeof(Cloner).Assembly;

		internal static Object Instantiate(Object original)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject g = original as GameObject;
			Component comp = original as Component;
			if (g == null && comp == null)
			{
				Object copy = original.RawClone();
				copy.objectName = original.objectName + "(Clone)";
				return copy;
			}
			GameObject src = g ?? comp.go;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, null, map);
			root.objectName = src.objectName + "(Clone)";
			root.transform.lp = src.transform.position;
			root.transform.lr = src.transform.rotation;
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
			foreach (GameObject x in root.Subtree())
				if (!x.destroyed && x.activeInHierarchy) EngineHost.Activated(x);
			return g != null ? (Object)root : (Object)map[comp];
		}

		private static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map)
		{
			GameObject c = new GameObject();
			c.objectName = s.objectName;
			c.layer = s.layer;
			c.active = s.active;
			map[s] = c;
			Transform st = s.transform, ct = c.transform;
			map[st] = ct;
			ct.lp = st.lp;
			ct.lr = st.lr;
			ct.ls = st.ls;
			if (parent != null)
			{
				ct.p = parent;
				parent.children.Add(ct);
			}
			foreach (Component sc in s.components.ToArray())
				if (!(sc is Transform) && !sc.destroyed) map[sc] = c.Attach(sc.GetType());
			foreach (Transform child in st.children.ToArray())
				if (!child.go.destroyed) CopyTree(child.go, ct, map);
			return c;
		}

		// Engine components copy all their own state; scripts and plain classes the serialized fields.
		private static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (t == typeof(Behaviour) || t.Assembly == engine) list.Add(f);
					else if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType, 0)) list.Add(f);
				}
			}
			return fieldCache[type] = list.ToArray();
		}

		private static bool Serializable(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Assembly == engine) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType(), depth);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], depth);
			return depth < 7 && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType
				&& t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}

		private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in Fields(type)) f.SetValue(to, Copy(f.GetValue(from), map, depth));
		}

		private static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && t.Assembly == engine) return v;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(Copy(e, map, depth));
				return n;
			}
			if (depth >= 7) return null;
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, t, map, depth + 1);
			return copy;
		}
	}
}
