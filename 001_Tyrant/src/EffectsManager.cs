using UnityEngine;

/// <summary>
/// Instantiates effect prefabs from Resources "Effects/&lt;type&gt;/&lt;name&gt;" and keeps the
/// graphics quality flags, which persist in PlayerPrefs.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Effects Manager")]
public class EffectsManager : GameManager
{
	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// n picks a numbered variant "&lt;name&gt;_&lt;n&gt;" when one exists; otherwise the plain
	/// asset is used. Null when neither exists.
	/// </summary>
	public Transform GetInstance(TEffect type, string name, int n)
	{
		if (string.IsNullOrEmpty(name)) return null;

		string path = "Effects/" + type + "/" + name;
		Object res = n > 1 ? Resources.Load(path + "_" + n, typeof(Transform)) : null;
		if (res == null) res = Resources.Load(path, typeof(Transform));
		if (res == null)
		{
			Debug.Log("Missing effect: " + path);
			return null;
		}
		return (Transform)Object.Instantiate(res);
	}

	public void setQualityFlag(string flag, int level)
	{
		PlayerPrefs.SetInt("quality." + flag, level);
	}
}
