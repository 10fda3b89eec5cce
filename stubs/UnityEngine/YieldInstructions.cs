// Stand-in for Unity's yield instructions and Coroutine: what a coroutine waits on, stepped by Host
// after Update (WaitForEndOfFrame at the end of the frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class YieldInstruction { }

	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed partial class WaitForEndOfFrame : YieldInstruction { }

	public partial class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed partial class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, atEndOfFrame;
		object waitOn;            // Coroutine, or an object with a bool isDone property
		PropertyInfo isDoneProp;
		float resumeAt;
		int lastFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Stop() { done = true; owner.coroutines.Remove(this); Host.coroutines.Remove(this); }

		/// <summary>True when the coroutine may run its next step now (endOfFrame: the end-of-frame pass).</summary>
		internal bool Ready(bool endOfFrame)
		{
			if (done || lastFrame == Host.Frame && !endOfFrame) return false;
			if (atEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (waitOn is Coroutine c) return c.done;
			if (waitOn != null) return (bool)isDoneProp.GetValue(waitOn);
			return Time.time >= resumeAt - 1e-4f;
		}

		internal void Step()
		{
			lastFrame = Host.Frame;
			atEndOfFrame = false;
			waitOn = null;
			resumeAt = 0;
			while (!done)
			{
				if (!Object.Alive(owner)) { Stop(); return; }
				IEnumerator top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Host.LogException(e); Stop(); return; }
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				// Here any yielded object with a public bool isDone is waited on, whereas Unity
				// waits only on its own yield types and resumes the next frame for any other
				// object.
				if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				else if (y is WaitForEndOfFrame) atEndOfFrame = true;
				else if (y is Coroutine c) { if (!c.done) waitOn = c; }
				else if (y != null && (isDoneProp = y.GetType().GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance)) != null
					&& isDoneProp.PropertyType == typeof(bool))
					waitOn = y;
				return;
			}
		}
	}
}
