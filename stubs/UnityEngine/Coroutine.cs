// Stand-in for Unity's coroutine types: Coroutine and the yield instructions the frame loop (StandIn) understands.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal string methodName;
		internal object waitingOn;
		internal float resumeAt;
		internal int steppedFrame = -1;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Stop() { done = true; stack.Clear(); }

		// Runs the routine until it yields something to wait for, or ends.
		internal void Step()
		{
			steppedFrame = Time.frameCount;
			waitingOn = null;
			while (!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more = false;
				bool ok = StandIn.Guard(() => { more = top.MoveNext(); return null; }) != StandIn.Failed;
				if (!ok || done) { Stop(); return; }
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				if (y is Coroutine other && (other.done || other == this)) continue;
				waitingOn = y;
				if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
			done = true;
		}

		// Whether what the routine waits for is over at this point of the frame.
		internal bool Ready(StandIn.Phase phase)
		{
			object y = waitingOn;
			if (y is WaitForFixedUpdate) return phase == StandIn.Phase.Fixed;
			if (phase == StandIn.Phase.Fixed) return false;
			if (y is WaitForEndOfFrame) return phase == StandIn.Phase.EndOfFrame;
			if (phase == StandIn.Phase.EndOfFrame) return false;
			if (steppedFrame == Time.frameCount) return false;
			if (y is WaitForSeconds) return Time.time >= resumeAt;
			if (y is Coroutine c) return c.done;
			if (y is AsyncOperation op) return op.isDone;
			return true;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate { }
	public sealed class WaitForEndOfFrame { }

	// Run as a nested routine: it waits, in unscaled time, from its first step.
	public class WaitForSecondsRealtime : IEnumerator
	{
		readonly float waitTime;
		float until = -1f;
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public object Current { get { return null; } }
		public bool MoveNext()
		{
			if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
			return Time.realtimeSinceStartup < until;
		}
		public void Reset() { }
	}

	public class AsyncOperation
	{
		internal bool finished;
		public bool isDone { get { return finished; } }
	}
}
