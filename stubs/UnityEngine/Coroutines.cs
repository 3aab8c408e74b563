// Stand-in for UnityEngine's coroutines (the engine is not here): YieldInstruction, Coroutine,
// WaitForSeconds, WaitForEndOfFrame and AsyncOperation. A routine may yield 0 or null (next
// frame), a WaitForSeconds (scaled time), a WaitForEndOfFrame, a WWW (until done), a Coroutine
// (until it ends) or another IEnumerator (run nested).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
		public WaitForEndOfFrame()
		{
		}
	}

	// Returned by Resources.UnloadUnusedAssets, which has nothing to wait for.
	public class AsyncOperation : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal bool done;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private object wait;
		private int waitFrame;
		private bool waitInEnd;
		private float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		// Resumes the routine when what it waits for is over; endPhase is the end-of-frame pass.
		internal void Step(bool endPhase)
		{
			if (done) return;
			if (Object.IsNull(owner) || !owner.go.activeInHierarchy)
			{
				done = true;
				return;
			}
			if (wait is WaitForEndOfFrame)
			{
				if (!endPhase || (waitFrame == EngineHost.frameCount && waitInEnd)) return;
			}
			else
			{
				if (endPhase || waitFrame >= EngineHost.frameCount) return;
				if (wait is WaitForSeconds && Time.time < resumeAt) return;
				if (wait is WWW && !((WWW)wait).isDone) return;
				if (wait is Coroutine && !((Coroutine)wait).done) return;
			}
			Run();
		}

		internal void Run()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					done = true;
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				wait = y;
				waitFrame = EngineHost.frameCount;
				waitInEnd = EngineHost.inEndPhase;
				if (y is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}
	}
}
