// Stand-in for the Unity engine: legacy Animation, AnimationState, AnimationClip, AnimationEvent and their enums; clips advance in time and fire their events.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Plays legacy animation clips by time alone. Animation makes an AnimationState for each clip
	/// on first use. Its per-frame update moves every enabled state on by deltaTime times speed and
	/// has the clip fire the events it passed. It then stops or clamps clips that ran past their
	/// length and starts the next queued clip. Nothing is posed, so weight changes nothing, unlike
	/// Unity, where it blends clips.
	/// </summary>
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4,
	}

	public enum AnimationCullingType
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1,
	}

	[Serializable]
	public class AnimationEvent
	{
		public string functionName;
		public float time;
		public int intParameter;
		public float floatParameter;
		public string stringParameter;
	}

	public class AnimationClip : Object
	{
		[SerializeField] private float m_Length;
		[SerializeField] private WrapMode m_WrapMode;
		[SerializeField] private List<AnimationEvent> m_Events = new List<AnimationEvent>();

		public float length
		{
			get { return m_Length; }
		}

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}

		// Keeps its own copy of the event, so the caller may reuse the object.
		public void AddEvent(AnimationEvent evt)
		{
			AnimationEvent copy = new AnimationEvent
			{
				functionName = evt.functionName,
				time = evt.time,
				intParameter = evt.intParameter,
				floatParameter = evt.floatParameter,
				stringParameter = evt.stringParameter,
			};

			(m_Events ?? (m_Events = new List<AnimationEvent>())).Add(copy);
		}

		// Fires the events met while the clip's time goes from 'from' to 'to' (seconds, not wrapped).
		// A looping clip meets its events again on each cycle; any other clip meets an event at or past
		// its end once, when the time reaches the end.
		internal void FireEvents(GameObject target, float from, float to)
		{
			if (m_Events == null || m_Events.Count == 0 || to <= from)
			{
				return;
			}

			AnimationEvent[] events = m_Events.ToArray();

			if (m_WrapMode == WrapMode.Loop && m_Length > 0f)
			{
				for (int cycle = (int)Math.Floor(from / m_Length); cycle * m_Length < to; cycle++)
				{
					float start = Math.Max(from - cycle * m_Length, 0f);
					float end = Math.Min(to - cycle * m_Length, m_Length);

					foreach (AnimationEvent evt in events)
					{
						if (evt.time >= start && evt.time < end)
						{
							Send(target, evt);
						}
					}
				}

				return;
			}

			foreach (AnimationEvent evt in events)
			{
				float t = Math.Min(evt.time, m_Length);

				if (t >= from && (t < to || (t == m_Length && to >= m_Length && from < m_Length)))
				{
					Send(target, evt);
				}
			}
		}

		// As the engine does: calls the method of that name, of any visibility, on every MonoBehaviour of
		// the GameObject, passing the parameter that its signature asks for.
		private static void Send(GameObject target, AnimationEvent evt)
		{
			bool received = false;

			foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
			{
				for (Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					MethodInfo method = FindReceiver(type, evt.functionName);

					if (method == null)
					{
						continue;
					}

					ParameterInfo[] parameters = method.GetParameters();
					object[] args = new object[parameters.Length];

					if (parameters.Length == 1)
					{
						Type p = parameters[0].ParameterType;
						args[0] = p == typeof(int) ? evt.intParameter
							: p == typeof(float) ? evt.floatParameter
							: p == typeof(string) ? evt.stringParameter
							: p.IsEnum ? Enum.ToObject(p, evt.intParameter)
							: (object)evt;
					}

					method.Invoke(behaviour, args);
					received = true;
					break;
				}
			}

			if (!received)
			{
				Debug.LogError("AnimationEvent '" + evt.functionName + "' has no receiver on " + target.name);
			}
		}

		private static MethodInfo FindReceiver(Type type, string name)
		{
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (method.Name != name)
				{
					continue;
				}

				ParameterInfo[] parameters = method.GetParameters();

				if (parameters.Length == 0 ||
					(parameters.Length == 1 && (parameters[0].ParameterType == typeof(int) || parameters[0].ParameterType == typeof(float) ||
						parameters[0].ParameterType == typeof(string) || parameters[0].ParameterType.IsEnum || parameters[0].ParameterType == typeof(AnimationEvent))))
				{
					return method;
				}
			}

			return null;
		}
	}

	public class AnimationState
	{
		private readonly AnimationClip m_Clip;

		internal AnimationState(AnimationClip clip)
		{
			m_Clip = clip;
			speed = 1f;
			weight = 1f;
		}

		public AnimationClip clip { get { return m_Clip; } }
		public string name { get { return m_Clip.name; } }
		public float length { get { return m_Clip.length; } }
		public float speed { get; set; }
		public float time { get; set; }
		public float weight { get; set; }
		public bool enabled { get; set; }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}

	public class Animation : Behaviour
	{
		[SerializeField] private AnimationClip m_Animation;
		[SerializeField] private AnimationClip[] m_Animations = new AnimationClip[0];
		[SerializeField] private bool m_PlayAutomatically = true;
		[SerializeField] private AnimationCullingType m_CullingType = AnimationCullingType.AlwaysAnimate;

		// Runtime state: not serialized, so a copy made by Instantiate starts afresh.
		[NonSerialized] private List<AnimationState> m_States;
		[NonSerialized] private List<string> m_Queue;

		// The default clip.
		public AnimationClip clip
		{
			get { return m_Animation; }
			set { m_Animation = value; }
		}

		public bool playAutomatically
		{
			get { return m_PlayAutomatically; }
			set { m_PlayAutomatically = value; }
		}

		/// <summary>
		/// This is only stored, and every enabled clip advances each frame; Unity with
		/// BasedOnRenderers stops animating while the object's renderers are not visible.
		/// </summary>
		public AnimationCullingType cullingType
		{
			get { return m_CullingType; }
			set { m_CullingType = value; }
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState state in States)
				{
					if (state.name == name)
					{
						return state;
					}
				}

				return null;
			}
		}

		private List<AnimationState> States
		{
			get
			{
				if (m_States == null)
				{
					m_States = new List<AnimationState>();

					if (m_Animations != null)
					{
						foreach (AnimationClip c in m_Animations)
						{
							if (c != null)
							{
								m_States.Add(new AnimationState(c));
							}
						}
					}
				}

				if (m_Animation != null && !m_States.Exists(s => s.clip == m_Animation))
				{
					m_States.Add(new AnimationState(m_Animation));
				}

				return m_States;
			}
		}

		public bool isPlaying
		{
			get { return States.Exists(s => s.enabled); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.enabled;
		}

		public int GetClipCount()
		{
			return States.Count;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state == null ? null : state.clip;
		}

		public bool Play()
		{
			return Play(PlayMode.StopSameLayer);
		}

		public bool Play(PlayMode mode)
		{
			return m_Animation != null && Play(m_Animation.name, mode);
		}

		// Starts the clip from where it stands (a stopped clip stands at its start), stopping the others.
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[animation];

			if (state == null)
			{
				return false;
			}

			// Every other clip is stopped whatever the mode: there are no layers here, so
			// StopSameLayer acts as StopAll, while Unity's StopSameLayer stops only the clips of
			// the same layer.
			foreach (AnimationState other in States)
			{
				if (other != state)
				{
					StopState(other);
				}
			}

			state.enabled = true;
			return true;
		}

		// Plays the clip once the clips now playing have finished.
		public void PlayQueued(string animation)
		{
			if (!isPlaying)
			{
				Play(animation);
				return;
			}

			(m_Queue ?? (m_Queue = new List<string>())).Add(animation);
		}

		public void Stop()
		{
			foreach (AnimationState state in States)
			{
				StopState(state);
			}

			m_Queue?.Clear();
		}

		public void Stop(string name)
		{
			AnimationState state = this[name];

			if (state != null)
			{
				StopState(state);
			}
		}

		// Nothing is posed, so sampling has no effect.
		public void Sample()
		{
		}

		private static void StopState(AnimationState state)
		{
			state.enabled = false;
			state.time = 0f;
		}

		internal override void StandInEnabled(bool on)
		{
			if (!on)
			{
				Stop();
			}
			else if (m_PlayAutomatically)
			{
				Play();
			}
		}

		internal override void StandInUpdate()
		{
			foreach (AnimationState state in States.ToArray())
			{
				if (!state.enabled)
				{
					continue;
				}

				WrapMode mode = state.clip.wrapMode;
				float from = state.time;
				state.time += Time.deltaTime * state.speed;
				state.clip.FireEvents(gameObject, from, state.time);

				// A PingPong clip never turns back here: its time keeps rising past its length.
				// Because the event pass treats it like a clip that does not loop, its events fire
				// only on the first run. Unity plays such a clip back and forth.
				if (mode != WrapMode.Loop && mode != WrapMode.PingPong && state.enabled && state.time >= state.length)
				{
					if (mode == WrapMode.ClampForever)
					{
						state.time = state.length;
					}
					else
					{
						StopState(state);
					}
				}
			}

			if (m_Queue != null && m_Queue.Count > 0 && !isPlaying)
			{
				string next = m_Queue[0];
				m_Queue.RemoveAt(0);
				Play(next);
			}
		}
	}
}
