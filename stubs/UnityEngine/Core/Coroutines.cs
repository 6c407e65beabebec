// Stand-in for Unity's coroutines and yield instructions (UnityEngine): Coroutine, YieldInstruction,
// WaitForSeconds, WaitForEndOfFrame, AsyncOperation; nested IEnumerators run inside their parent.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// Anything a coroutine may yield and wait on until keepWaiting turns false (WWW, AsyncOperation).
	internal interface IYieldWait
	{
		bool keepWaiting { get; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction, IYieldWait
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;

		bool IYieldWait.keepWaiting => !isDone;
	}

	public sealed class Coroutine : YieldInstruction
	{
		enum Wait { NextFrame, Seconds, EndOfFrame, Until }

		internal readonly MonoBehaviour m_Owner;
		internal bool m_Done;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		Wait m_Wait;
		int m_Frame;          // frame in which it last yielded
		float m_ResumeTime;
		object m_Until;       // Coroutine or IYieldWait

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Stack.Push(routine);
		}

		internal void Stop()
		{
			m_Done = true;
			m_Stack.Clear();
		}

		// A coroutine waiting on this one (yield return StartCoroutine(...)) goes on in the same frame.
		void Finish()
		{
			m_Done = true;
			foreach (Coroutine co in EngineHost.s_Coroutines.ToArray())
				if (!co.m_Done && co.m_Wait == Wait.Until && ReferenceEquals(co.m_Until, this)) co.Advance();
		}

		// Whether the coroutine is to resume now; endOfFrame: the end-of-frame pass, else the pass after Update.
		internal bool Ready(bool endOfFrame)
		{
			if (m_Done) return false;
			if (endOfFrame) return m_Wait == Wait.EndOfFrame;
			switch (m_Wait)
			{
				case Wait.NextFrame: return Time.frameCount > m_Frame;
				case Wait.Seconds: return Time.frameCount > m_Frame && Time.time >= m_ResumeTime;
				case Wait.Until:
					if (m_Until is Coroutine co) return co.m_Done;
					return !((IYieldWait)m_Until).keepWaiting;
				default: return false;
			}
		}

		// Runs until the next yield; a yielded IEnumerator runs nested, its parent going on when it ends.
		internal void Advance()
		{
			while (!m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (System.Exception e)
				{
					EngineHost.LogException(e);
					Stop();
					return;
				}
				if (m_Done) return;   // stopped from inside
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0) Finish();
					continue;
				}
				object y = top.Current;
				m_Frame = Time.frameCount;
				if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
				if (y is WaitForSeconds ws) { m_Wait = Wait.Seconds; m_ResumeTime = Time.time + ws.m_Seconds; }
				else if (y is WaitForEndOfFrame) m_Wait = Wait.EndOfFrame;
				else if (y is Coroutine || y is IYieldWait) { m_Wait = Wait.Until; m_Until = y; }
				else m_Wait = Wait.NextFrame;   // null, numbers, anything else
				return;
			}
		}
	}
}
