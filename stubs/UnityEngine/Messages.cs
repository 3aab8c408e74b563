// Stand-in for UnityEngine's message calls (the engine is not here): a script's method is called by
// name (Awake, Update, SendMessage targets ...), of any access, declared on its class or a base class.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// The methods of that name with at most one parameter, from the most derived class that declares any.
		private static MethodInfo[] Find(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!cache.TryGetValue(type, out byName)) cache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t.Assembly != typeof(Messages).Assembly && list.Count == 0; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			}
			return byName[name] = list.ToArray();
		}

		internal static bool Send(Component c, string name)
		{
			return Send(c, name, null, false);
		}

		// A method taking one parameter gets value; one taking none is called without it.
		// An exception is logged and the caller goes on, as in the engine.
		internal static bool Send(Component c, string name, object value, bool hasValue)
		{
			MethodInfo[] methods = Find(c.GetType(), name);
			if (methods.Length == 0) return false;
			MethodInfo pick = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && hasValue && (value == null || ps[0].ParameterType.IsInstanceOfType(value)))
				{
					pick = m;
					break;
				}
				if (ps.Length == 0 && pick == null) pick = m;
			}
			if (pick == null) pick = methods[0];
			if (!hasValue && pick.GetParameters().Length > 0) return false;
			try
			{
				pick.Invoke(c, pick.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogError(name + ": " + e.Message);
			}
			return true;
		}
	}
}
