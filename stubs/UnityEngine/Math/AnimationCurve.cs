// Stand-in for the Unity engine: AnimationCurve (keys joined by cubic Hermite segments) and Keyframe.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>One key of a curve: its time and value, and the slopes on either side of it.</summary>
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	/// <summary>
	/// A curve through its keys (held in time order in the serialized field m_Curve). Between two keys it is the
	/// cubic Hermite spline set by their values and by the first key's outTangent and the second key's inTangent
	/// (an infinite tangent makes the segment a step). Before the first key and after the last it holds their values.
	/// </summary>
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] private Keyframe[] m_Curve;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		/// <summary>A copy of the keys; setting it sorts them by time.</summary>
		public Keyframe[] keys
		{
			get => m_Curve == null ? new Keyframe[0] : (Keyframe[])m_Curve.Clone();
			set
			{
				m_Curve = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length => m_Curve == null ? 0 : m_Curve.Length;

		/// <summary>Adds the key in time order and returns its index, or -1 if a key already has that time.</summary>
		public int AddKey(Keyframe key)
		{
			List<Keyframe> list = new List<Keyframe>(keys);
			int index = 0;
			while (index < list.Count && list[index].time < key.time)
				index++;
			if (index < list.Count && list[index].time == key.time)
				return -1;
			list.Insert(index, key);
			m_Curve = list.ToArray();
			return index;
		}

		public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

		public float Evaluate(float time)
		{
			int count = length;
			if (count == 0)
				return 0f;
			if (time <= m_Curve[0].time)
				return m_Curve[0].value;
			if (time >= m_Curve[count - 1].time)
				return m_Curve[count - 1].value;

			int i = 1;
			while (m_Curve[i].time < time)
				i++;
			Keyframe k0 = m_Curve[i - 1];
			Keyframe k1 = m_Curve[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
				return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;

			float t = (time - k0.time) / dt;
			float t2 = t * t;
			float t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
	}
}
