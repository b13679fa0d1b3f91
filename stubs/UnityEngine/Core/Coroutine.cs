// Stand-in for the Unity engine: coroutines and what they wait on (YieldInstruction, AsyncOperation and the waits)
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A coroutine waits while keepWaiting is true (checked once a frame, after Update).</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	/// <summary>Waits this many seconds of unscaled time (Time.realtimeSinceStartup, which the frame loop advances).</summary>
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float m_Time;
		float m_Until;

		public WaitForSecondsRealtime(float time) { m_Time = time; m_Until = Time.realtimeSinceStartup + time; }

		// Once over, the wait starts again when next checked, so one instance can be yielded again.
		public override bool keepWaiting
		{
			get
			{
				if (m_Until < 0f)
					m_Until = Time.realtimeSinceStartup + m_Time;
				bool wait = Time.realtimeSinceStartup < m_Until;
				if (!wait)
					m_Until = -1f;
				return wait;
			}
		}
	}

	/// <summary>Something that finishes later; a coroutine that yields it waits until isDone.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		public virtual bool isDone { get { return m_IsDone; } }
		public virtual float progress { get { return isDone ? 1f : 0f; } }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal bool m_Done;
		object m_Wait;
		int m_WaitFrame;   // frame from which a null / WaitForEndOfFrame wait is over

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
		}

		/// <summary>Whether the coroutine can go on now, in the main coroutine pass or the end-of-frame pass.</summary>
		internal bool Ready(bool endOfFrame)
		{
			if (m_Done || !m_Owner)
				return false;
			if (m_Wait is WaitForEndOfFrame)
				return endOfFrame && Time.frameCount >= m_WaitFrame;
			if (endOfFrame)
				return false;
			Coroutine nested = m_Wait as Coroutine;
			if (nested != null)
				return nested.m_Done;
			AsyncOperation op = m_Wait as AsyncOperation;
			if (op != null)
				return op.isDone;
			CustomYieldInstruction custom = m_Wait as CustomYieldInstruction;
			if (custom != null)
				return !custom.keepWaiting;
			return Time.frameCount >= m_WaitFrame;
		}

		internal void Resume()
		{
			bool more;
			try
			{
				more = m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				Finish(true);
				return;
			}
			m_Wait = m_Routine.Current;
			m_WaitFrame = Time.frameCount + (m_Wait is WaitForEndOfFrame && !EngineStandIn.s_InEndOfFrame ? 0 : 1);
			IEnumerator nested = m_Wait as IEnumerator;
			if (nested != null && !(m_Wait is CustomYieldInstruction))
				m_Wait = m_Owner.StartCoroutine(nested);
		}

		/// <summary>Ends the coroutine; when it ran to its end, whoever waited on it goes on at once, as in the engine.</summary>
		internal void Finish(bool ranToEnd)
		{
			if (m_Done)
				return;
			m_Done = true;
			EngineStandIn.s_Coroutines.Remove(this);
			if (ranToEnd)
				foreach (Coroutine c in EngineStandIn.s_Coroutines.ToArray())
					if (c.m_Wait == this && !c.m_Done && c.m_Owner)
						c.Resume();
		}
	}
}
