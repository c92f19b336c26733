// Stand-in for UnityEngine.AsyncOperation (Unity engine): a load that finishes at the start of the next EngineLoop frame.
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		bool done;
		readonly Action onComplete;

		// Queued: done next frame, running onComplete (e.g. a scene builder) then.
		internal AsyncOperation(Action onComplete)
		{
			this.onComplete = onComplete;
			EngineLoop.Queue(this);
		}

		// Already done.
		internal AsyncOperation()
		{
			done = true;
		}

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get { return done ? 1f : 0f; }
		}

		internal void Complete()
		{
			if (onComplete != null)
			{
				try
				{
					onComplete();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			done = true;
		}
	}
}
