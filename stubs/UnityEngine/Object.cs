// Stand-in for UnityEngine.Object (the engine is not here): a named engine object that
// compares equal to null once destroyed, with Destroy, Instantiate, the Find calls and DontDestroyOnLoad.
using System;

namespace UnityEngine
{
	public class Object
	{
		internal string objectName = "";
		internal bool destroyed;

		public string name
		{
			get { Component c = this as Component; return c != null && c.go != null ? c.go.objectName : objectName; }
			set { Component c = this as Component; if (c != null && c.go != null) c.go.objectName = value; else objectName = value; }
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		internal Object RawClone()
		{
			return (Object)MemberwiseClone();
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static void Destroy(Object obj)
		{
			EngineHost.QueueDestroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			EngineHost.QueueDestroy(obj, t);
		}

		// Marks the root of the object's hierarchy as kept across Application.LoadLevel.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject;
			if (g == null && target is Component) g = ((Component)target).go;
			if (IsNull(g)) return;
			Transform t = g.transform;
			while (t.p != null) t = t.p;
			t.go.keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Array found = EngineHost.FindAll(type);
			return found.Length > 0 ? (Object)found.GetValue(0) : null;
		}

		// The array's runtime type is type[], so "as T[]" on the result works.
		public static Object[] FindObjectsOfType(Type type)
		{
			return (Object[])EngineHost.FindAll(type);
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original);
		}
	}
}
