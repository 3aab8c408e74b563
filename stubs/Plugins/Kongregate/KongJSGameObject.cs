// Stand-in for the Kongregate SDK's web (JavaScript bridge) object: there is no browser page
// here, so Kongregate's web API is never available.
using UnityEngine;

public class KongJSGameObject : MonoBehaviour
{
	public static bool IsKongAvailable
	{
		get { return false; }
	}
}
