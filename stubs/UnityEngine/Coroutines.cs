// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame and
// CustomYieldInstruction. Runtime steps coroutines once a frame after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Base of the things a coroutine may yield.
	/// </summary>
	public class YieldInstruction
	{
	}

	/// <summary>
	/// Waits the given seconds of scaled game time.
	/// </summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// Waits until the end of the current frame.
	/// </summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// A yield that keeps the coroutine waiting while keepWaiting is true.
	/// </summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	/// <summary>
	/// A running coroutine: a stack of nested iterators and what the top one waits for.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float until;
		internal int frame;
		internal bool done;

		/// Runs until the next yield that waits (a nested iterator runs at once).
		internal void Step()
		{
			frame = Time.frameCount;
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
					Debug.LogException(e);
					done = true;
					return;
				}
				if (done)
					return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count > 0)
						continue;
					done = true;
					foreach (Coroutine waiting in Runtime.coroutines.ToArray())
					{
						if (waiting.waitFor == this && !waiting.done)
							waiting.Step();
					}
					return;
				}
				waitFor = top.Current;
				if (waitFor is IEnumerator)
				{
					stack.Push((IEnumerator)waitFor);
					continue;
				}
				if (waitFor is WaitForSeconds)
					until = Time.time + ((WaitForSeconds)waitFor).seconds;
				return;
			}
		}

		internal bool Ready(bool endOfFrame)
		{
			if (endOfFrame || waitFor is WaitForEndOfFrame)
				return endOfFrame && waitFor is WaitForEndOfFrame;
			if (frame == Time.frameCount)
				return false;
			if (waitFor is WaitForSeconds)
				return Time.time >= until;
			if (waitFor is Coroutine)
				return ((Coroutine)waitFor).done;
			return true;
		}
	}
}
