using UnityEngine;
using System;
using System.Threading;

namespace SelmeVex
{
	/// <summary>
	/// Completion signal for work posted to the Android UI thread.
	/// </summary>
	internal class UiThreadMonitor
	{
		/// <summary>
		/// Written and read only under the lock on this instance.
		/// </summary>
		private bool m_IsDone;

		public void wait()
		{
			lock (this)
			{
				// The loop returns at once if the work already finished, and it waits again after
				// a wakeup that came before the flag was set.
				while (!m_IsDone)
				{
					// Wait releases the lock while blocked and takes it back before returning.
					Monitor.Wait(this);
				}
			}
		}

		public bool poll()
		{
			lock (this)
			{
				return m_IsDone;
			}
		}

		/// <summary>
		/// Marks the work as done. Must be called while holding the lock on this monitor.
		/// </summary>
		public void pulse()
		{
			// Monitor.PulseAll throws SynchronizationLockException unless the caller holds the lock,
			// hence the precondition.
			m_IsDone = true;
			// PulseAll wakes every waiter.
			Monitor.PulseAll(this);
		}

		public static void runOnUiThread(AndroidJavaRunnable runnable)
		{
			// The Activity is looked up on every call, so the current one is used even if it
			// changed.
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			activity.Call("runOnUiThread", runnable);
		}
	}

	/// <summary>
	/// Runs an action on the Android UI thread and signals when it has finished.
	/// </summary>
	public sealed class UiThreadFuture : Future
	{
		private readonly Action m_Action;
		private readonly UiThreadMonitor m_Monitor = new UiThreadMonitor();

		private UiThreadFuture(Action action)
		{
			m_Action = action;
		}

		public override bool IsDone
		{
			get { return m_Monitor.poll(); }
		}

		public override void Wait()
		{
			m_Monitor.wait();
		}

		public static UiThreadFuture Post(Action action)
		{
			UiThreadFuture future = new UiThreadFuture(action);
			// The future is created before posting, so the runnable can reach its monitor. The
			// caller gets the future back before the action has run.
			UiThreadMonitor.runOnUiThread(new AndroidJavaRunnable(future.run));
			return future;
		}

		private void run()
		{
			// The action runs outside the lock, so IsDone polls from other threads do not block
			// while it executes.
			try
			{
				m_Action();
			}
			finally
			{
				// The lock is required by pulse, which calls Monitor.PulseAll.
				lock (m_Monitor)
				{
					m_Monitor.pulse();
				}
			}
		}
	}

	/// <summary>
	/// Runs a function on the Android UI thread and provides its result when it has finished.
	/// </summary>
	public sealed class UiThreadFuture<T> : Future<T>
	{
		private readonly Func<T> m_Function;
		private readonly UiThreadMonitor m_Monitor = new UiThreadMonitor();

		private UiThreadFuture(Func<T> function)
		{
			m_Function = function;
		}

		public override bool IsDone
		{
			get { return m_Monitor.poll(); }
		}

		public override void Wait()
		{
			m_Monitor.wait();
		}

		public override T Result
		{
			get
			{
				// Blocks the calling thread until the UI thread has produced the value.
				m_Monitor.wait();
				return m_Result;
			}
		}

		public static UiThreadFuture<T> Post(Func<T> function)
		{
			UiThreadFuture<T> future = new UiThreadFuture<T>(function);
			UiThreadMonitor.runOnUiThread(new AndroidJavaRunnable(future.run));
			return future;
		}

		private void run()
		{
			// The function runs outside the lock. Only storing the result and signalling are done
			// under it.
			T result = default(T);
			try
			{
				result = m_Function();
			}
			finally
			{
				lock (m_Monitor)
				{
					// The result is stored before the done flag is set, so no waiter can see done with
					// the result unset.
					m_Result = result;
					m_Monitor.pulse();
				}
			}
		}
	}
}
