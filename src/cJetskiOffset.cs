/*
 * Stores per-jetski-type position, rotation and scale offsets as an asset and looks them up by
 * type.
 */
using System;
using UnityEngine;

public class cJetskiOffset : ScriptableObject
{
	[Serializable]
	public struct sOffset
	{
		public Enums.eJetski type;

		public Vector3 position;

		public Vector3 rotation;

		public float scale;
	}

	public cJetskiOffset.sOffset[] m_Offsets;

	public cJetskiOffset.sOffset GetOffset(Enums.eJetski type)
	{
		for (int i = 0; i < this.m_Offsets.Length; i++)
		{
			if (this.m_Offsets[i].type == type)
			{
				return this.m_Offsets[i];
			}
		}
		// The first entry of a type wins; an unlisted type gets zero vectors and a scale of 0.
		return default(cJetskiOffset.sOffset);
	}
}
