// Stand-in for the Unity engine: Time (advanced by the frame loop, EngineStandIn.Step) and LayerMask (a fixed table of layers)
using System;

namespace UnityEngine
{
	public static class Time
	{
		static float s_TimeScale = 1f;

		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		/// <summary>Unscaled time since start, as the frame loop counts it (EngineStandIn.FrameDeltaTime a frame).</summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			s_TimeScale = 1f;
		}

		internal static void Advance(float frame)
		{
			unscaledDeltaTime = frame;
			deltaTime = frame * s_TimeScale;
			time += deltaTime;
			unscaledTime += frame;
			realtimeSinceStartup += frame;
			frameCount++;
		}
	}

	public struct LayerMask
	{
		// The engine's built-in layers, then the game's own (from 8).
		static readonly string[] s_Layers =
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			"Player", "AI_Player", "Coins", "Coins_Magnet_Player", "Coins_Magnet_AI_1", "Coins_Magnet_AI_2",
			"MovingEnvironment", "Rewards", "Environment", "PlayerFloor", "AI_1_Floor", "AI_2_Floor",
		};

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

		public static int NameToLayer(string layerName) { return Array.IndexOf(s_Layers, layerName); }

		public static string LayerToName(int layer) { return layer >= 0 && layer < s_Layers.Length ? s_Layers[layer] ?? "" : ""; }

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0)
					mask |= 1 << layer;
			}
			return mask;
		}
	}
}
