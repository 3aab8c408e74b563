using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads mesh prefabs from Resources once and pools their instances. A missing path falls back
/// to the second path.
/// </summary>
public class MeshPool
{
	protected Dictionary<string, Object> _resources = new Dictionary<string, Object>();
	protected Dictionary<string, Stack<GameObject>> _free = new Dictionary<string, Stack<GameObject>>();
	protected Dictionary<GameObject, string> _keys = new Dictionary<GameObject, string>();

	public Object getMeshResource(string path, string fallbackPath)
	{
		Object res = load(path);
		if (res == null)
		{
			Debug.Log("Mesh not found: " + path + ", using " + fallbackPath);
			res = load(fallbackPath);
		}
		return res;
	}

	protected Object load(string path)
	{
		Object res;
		if (!_resources.TryGetValue(path, out res) || res == null)
		{
			res = Resources.Load(path);
			if (res != null) _resources[path] = res;
		}
		return res;
	}

	/// <summary>
	/// Returns an active instance, reusing a released one of the same path when there is one.
	/// </summary>
	public GameObject getMesh(string path, string fallbackPath)
	{
		Stack<GameObject> free;
		if (_free.TryGetValue(path, out free))
		{
			while (free.Count > 0)
			{
				GameObject pooled = free.Pop();
				// Pooled objects die with the scene they were left in.
				if (pooled == null) continue;
				pooled.SetActive(true);
				return pooled;
			}
		}

		Object res = getMeshResource(path, fallbackPath);
		if (res == null) return null;

		GameObject mesh = (GameObject)Object.Instantiate(res);
		_keys[mesh] = path;
		return mesh;
	}

	public void releaseMesh(GameObject mesh)
	{
		string path;
		if (!_keys.TryGetValue(mesh, out path))
		{
			Object.Destroy(mesh);
			return;
		}

		mesh.SetActive(false);
		mesh.transform.parent = null;
		if (!_free.ContainsKey(path)) _free[path] = new Stack<GameObject>();
		_free[path].Push(mesh);
	}
}
