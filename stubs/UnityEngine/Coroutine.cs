// Stand-in for UnityEngine.Coroutine (Unity engine): a running coroutine; EngineLoop advances it, another may wait on it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		// The routine and the nested routines it is waiting on, innermost last.
		internal readonly List<IEnumerator> stack = new List<IEnumerator>();
		internal object waitFor;
		internal float resumeTime;
		internal int yieldFrame;
		internal bool yieldedAtEnd;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Add(routine);
		}
	}
}
