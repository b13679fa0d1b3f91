// Stand-in for the Unity engine: Animator, RuntimeAnimatorController (plain state data), StateMachineBehaviour, AnimatorStateInfo, AnimatorUpdateMode.
//
// A RuntimeAnimatorController is plain data, e.g. as a Resources .asset:
//   {"$type": "RuntimeAnimatorController",
//    "states": [{"name": "Hidden"},
//               {"name": "TransitionIn", "length": 0.25, "next": "On"},
//               {"name": "On", "behaviours": [{"$type": "cPageStaticOn"}]},
//               {"name": "TransitionOut", "length": 0.25, "next": "Off"},
//               {"name": "Off", "behaviours": [{"$type": "cPageStaticOff"}]}],
//    "transitions": [{"trigger": "TransitionIn", "to": "TransitionIn"}, {"trigger": "TransitionOut", "to": "TransitionOut"}],
//    "parameters": [{"name": "Fidget_Count", "value": 3}]}
// The first state is the default one. A pending trigger takes a transition whose "from" is empty or the
// current state; with no such transition, a trigger named like a state enters that state. A state with a
// "next" goes on to it once its normalizedTime has reached 1. A state's length is its clip's length when
// it has a clip (whose events then fire on the Animator's GameObject), else "length" seconds (default 1).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorUpdateMode
	{
		Normal = 0,
		AnimatePhysics = 1,
		UnscaledTime = 2,
	}

	public class RuntimeAnimatorController : Object
	{
		[Serializable]
		public class State
		{
			public string name;
			public float length = 1f;
			public AnimationClip clip;
			public string next;
			public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

			public float Length
			{
				get { return clip != null ? clip.length : length; }
			}
		}

		[Serializable]
		public class Transition
		{
			public string trigger;
			public string from;
			public string to;
		}

		[Serializable]
		public class Parameter
		{
			public string name;
			public float value;
		}

		public List<State> states = new List<State>();
		public List<Transition> transitions = new List<Transition>();
		public List<Parameter> parameters = new List<Parameter>();

		// The clips of the states, each once.
		public AnimationClip[] animationClips
		{
			get
			{
				List<AnimationClip> clips = new List<AnimationClip>();

				foreach (State state in states)
				{
					if (state.clip != null && !clips.Contains(state.clip))
					{
						clips.Add(state.clip);
					}
				}

				return clips.ToArray();
			}
		}

		internal State FindState(int hash)
		{
			foreach (State state in states)
			{
				if (Animator.StringToHash(state.name) == hash || Animator.StringToHash("Base Layer." + state.name) == hash)
				{
					return state;
				}
			}

			return null;
		}

		internal State FindTriggerTarget(int triggerHash, State current)
		{
			foreach (Transition transition in transitions)
			{
				if (Animator.StringToHash(transition.trigger) == triggerHash &&
					(string.IsNullOrEmpty(transition.from) || (current != null && transition.from == current.name)))
				{
					return FindState(Animator.StringToHash(transition.to));
				}
			}

			return FindState(triggerHash);
		}

		internal bool TryGetDefault(int hash, out float value)
		{
			foreach (Parameter parameter in parameters)
			{
				if (Animator.StringToHash(parameter.name) == hash)
				{
					value = parameter.value;
					return true;
				}
			}

			value = 0f;
			return false;
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public struct AnimatorStateInfo
	{
		private readonly int m_ShortNameHash;
		private readonly int m_FullPathHash;
		private readonly float m_NormalizedTime;
		private readonly float m_Length;

		internal AnimatorStateInfo(string name, float normalizedTime, float length)
		{
			m_ShortNameHash = Animator.StringToHash(name);
			m_FullPathHash = Animator.StringToHash("Base Layer." + name);
			m_NormalizedTime = normalizedTime;
			m_Length = length;
		}

		public int shortNameHash { get { return m_ShortNameHash; } }
		public int fullPathHash { get { return m_FullPathHash; } }
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return m_Length; } }

		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return hash == m_ShortNameHash || hash == m_FullPathHash;
		}
	}

	public class Animator : Behaviour
	{
		[SerializeField] private RuntimeAnimatorController m_Controller;
		[SerializeField] private AnimatorUpdateMode m_UpdateMode = AnimatorUpdateMode.Normal;
		[SerializeField] private float m_Speed = 1f;

		// Runtime state: not serialized, so a copy made by Instantiate starts afresh.
		[NonSerialized] private Dictionary<int, float> m_Parameters;
		[NonSerialized] private List<int> m_Triggers;
		[NonSerialized] private Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]> m_Behaviours;
		[NonSerialized] private RuntimeAnimatorController.State m_Current;
		[NonSerialized] private float m_Time;
		[NonSerialized] private bool m_PlayPending;
		[NonSerialized] private int m_PlayHash;
		[NonSerialized] private float m_PlayNormalizedTime;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				if (m_Controller == value)
				{
					return;
				}

				m_Controller = value;
				m_Behaviours = null;
				m_Current = null;
			}
		}

		public AnimatorUpdateMode updateMode
		{
			get { return m_UpdateMode; }
			set { m_UpdateMode = value; }
		}

		public float speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		// A stable 32-bit hash of the name (FNV-1a over its characters).
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;

			foreach (char c in name)
			{
				hash = (hash ^ c) * 16777619;
			}

			return (int)hash;
		}

		private Dictionary<int, float> Parameters
		{
			get { return m_Parameters ?? (m_Parameters = new Dictionary<int, float>()); }
		}

		private List<int> Triggers
		{
			get { return m_Triggers ?? (m_Triggers = new List<int>()); }
		}

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

		public void SetTrigger(int id)
		{
			if (!Triggers.Contains(id))
			{
				Triggers.Add(id);
			}
		}

		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { Triggers.Remove(id); }

		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { Parameters[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { return GetParameter(id); }

		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { Parameters[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { return (int)GetParameter(id); }

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { Parameters[id] = value ? 1f : 0f; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return GetParameter(id) != 0f; }

		// A value set on this Animator, else the controller's default, else 0.
		private float GetParameter(int id)
		{
			float value;

			if (Parameters.TryGetValue(id, out value))
			{
				return value;
			}

			if (m_Controller != null && m_Controller.TryGetDefault(id, out value))
			{
				return value;
			}

			return 0f;
		}

		// The state is entered on the next step.
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(StringToHash(stateName), layer, normalizedTime);
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			m_PlayPending = true;
			m_PlayHash = stateNameHash;
			m_PlayNormalizedTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return m_Current == null ? new AnimatorStateInfo() : Info(m_Current);
		}

		internal override void StandInEnabled(bool on)
		{
			// Enabling starts again from the default state on the next step.
			if (on)
			{
				m_Current = null;
			}
		}

		internal override void StandInUpdate()
		{
			if (m_Controller == null || m_Controller.states.Count == 0)
			{
				return;
			}

			RuntimeAnimatorController.State played = m_PlayPending ? m_Controller.FindState(m_PlayHash) : null;
			m_PlayPending = false;

			if (played != null)
			{
				Enter(played, m_PlayNormalizedTime * played.Length);
			}
			else if (m_Current == null)
			{
				Enter(m_Controller.states[0], 0f);
			}

			if (m_Current != null && !TakeTriggerTransition() && m_Current.next != null && NormalizedTime(m_Current) >= 1f)
			{
				RuntimeAnimatorController.State next = m_Controller.FindState(StringToHash(m_Current.next));

				if (next != null)
				{
					Enter(next, 0f);
				}
			}

			// A behaviour's callback may have changed the controller meanwhile.
			RuntimeAnimatorController.State state = m_Current;

			if (state == null)
			{
				return;
			}

			float from = m_Time;
			m_Time += (m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * m_Speed;

			if (state.clip != null)
			{
				state.clip.FireEvents(gameObject, from, m_Time);
			}

			if (m_Current != state)
			{
				return;
			}

			AnimatorStateInfo info = Info(state);

			foreach (StateMachineBehaviour behaviour in BehavioursOf(state))
			{
				behaviour.OnStateUpdate(this, info, 0);
			}
		}

		// Takes the first pending trigger that leads somewhere from the current state, and consumes it.
		private bool TakeTriggerTransition()
		{
			if (m_Triggers == null)
			{
				return false;
			}

			foreach (int trigger in m_Triggers.ToArray())
			{
				RuntimeAnimatorController.State target = m_Controller.FindTriggerTarget(trigger, m_Current);

				if (target != null)
				{
					m_Triggers.Remove(trigger);
					Enter(target, 0f);
					return true;
				}
			}

			return false;
		}

		private void Enter(RuntimeAnimatorController.State state, float time)
		{
			if (m_Current != null)
			{
				AnimatorStateInfo old = Info(m_Current);

				foreach (StateMachineBehaviour behaviour in BehavioursOf(m_Current))
				{
					behaviour.OnStateExit(this, old, 0);
				}
			}

			m_Current = state;
			m_Time = time;
			AnimatorStateInfo info = Info(state);

			foreach (StateMachineBehaviour behaviour in BehavioursOf(state))
			{
				behaviour.OnStateEnter(this, info, 0);
			}
		}

		private float NormalizedTime(RuntimeAnimatorController.State state)
		{
			float length = state.Length;
			return length > 0f ? m_Time / length : 1f;
		}

		private AnimatorStateInfo Info(RuntimeAnimatorController.State state)
		{
			return new AnimatorStateInfo(state.name, NormalizedTime(state), state.Length);
		}

		// Each Animator works on its own copies of the controller's behaviours, as in the engine.
		private StateMachineBehaviour[] BehavioursOf(RuntimeAnimatorController.State state)
		{
			if (m_Behaviours == null)
			{
				m_Behaviours = new Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]>();
			}

			StateMachineBehaviour[] copies;

			if (!m_Behaviours.TryGetValue(state, out copies))
			{
				copies = new StateMachineBehaviour[state.behaviours == null ? 0 : state.behaviours.Count];

				for (int i = 0; i < copies.Length; i++)
				{
					copies[i] = Instantiate(state.behaviours[i]);
				}

				m_Behaviours.Add(state, copies);
			}

			return copies;
		}
	}
}
