// Stand-in for the Unity engine: ParticleSystem, which keeps its play state, settings and the particles it is given; nothing is simulated
using System;

namespace UnityEngine
{
	public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1 }

	public class ParticleSystem : Component
	{
		private bool m_EmissionEnabled = true;
		private float m_Duration = 5f;
		private bool m_Loop = true;
		private Color m_StartColor = Color.white;
		private ParticleSystemScalingMode m_ScalingMode = ParticleSystemScalingMode.Local;

		[NonSerialized] private bool m_Playing;
		[NonSerialized] private float m_PlayStart;
		[NonSerialized] private Particle[] m_Particles;

		public struct Particle
		{
			public Color32 startColor;
		}

		public struct MinMaxGradient
		{
			public Color color;

			public MinMaxGradient(Color color) { this.color = color; }

			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		/// <summary>Like the engine's modules, a view onto its system: setting a member changes the system.</summary>
		public struct EmissionModule
		{
			private readonly ParticleSystem m_System;
			internal EmissionModule(ParticleSystem system) { m_System = system; }

			public bool enabled
			{
				get { return m_System.m_EmissionEnabled; }
				set { m_System.m_EmissionEnabled = value; }
			}
		}

		public struct MainModule
		{
			private readonly ParticleSystem m_System;
			internal MainModule(ParticleSystem system) { m_System = system; }

			public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
			public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
			public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value.color; } }
			public ParticleSystemScalingMode scalingMode { get { return m_System.m_ScalingMode; } set { m_System.m_ScalingMode = value; } }
		}

		public EmissionModule emission { get { return new EmissionModule(this); } }
		public MainModule main { get { return new MainModule(this); } }

		public int particleCount { get { return m_Particles == null ? 0 : m_Particles.Length; } }

		/// <summary>Plays this system and its children; one already playing carries on.</summary>
		public void Play()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
			{
				if (!ps.AliveSelf())
				{
					ps.m_Playing = true;
					ps.m_PlayStart = Time.time;
				}
			}
		}

		/// <summary>Stops this system and its children.</summary>
		public void Stop()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
				ps.m_Playing = false;
		}

		/// <summary>True while this system or a child plays: a looping one until stopped, another
		/// until its duration has passed.</summary>
		public bool IsAlive()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
				if (ps.AliveSelf())
					return true;
			return false;
		}

		private bool AliveSelf()
		{
			return m_Playing && (m_Loop || Time.time - m_PlayStart < m_Duration);
		}

		/// <summary>Copies as many of the current particles as fit; returns how many.</summary>
		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, particleCount);
			if (n > 0)
				Array.Copy(m_Particles, particles, n);
			return n;
		}

		/// <summary>The first size entries become the current particles.</summary>
		public void SetParticles(Particle[] particles, int size)
		{
			m_Particles = new Particle[size];
			Array.Copy(particles, m_Particles, size);
		}
	}
}
