// Stand-in for Unity's coroutine types: Coroutine and the yield instructions the frame loop (StandIn) understands.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal string methodName;
		internal object waitingOn;
		internal float resumeAt;
		internal int steppedFrame = -1;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			root = routine;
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

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		public float waitTime;
		float until = -1f;
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
				return Time.realtimeSinceStartup < until;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool finished;
		public bool isDone { get { return finished; } }
		public float progress { get { return finished ? 1f : 0f; } }
		public bool allowSceneActivation = true;
	}
}
