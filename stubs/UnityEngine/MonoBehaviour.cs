// Stand-in for UnityEngine's MonoBehaviour (the engine is not here): the base of script components,
// which receive Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy by name.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Runs the routine at once up to its first yield; the frame loop resumes it.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			EngineHost.routines.Add(c);
			c.Run();
			return c;
		}

		public void StopAllCoroutines()
		{
			EngineHost.StopCoroutines(this);
		}
	}
}
