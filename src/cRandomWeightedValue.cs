using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks a random index, each index weighted by the value added for it. Reset, then one
/// AddWeighting per item in order, then GetRandomItem.
/// </summary>
public static class cRandomWeightedValue
{
	private static List<int> m_Weights = new List<int>(8);
	private static int m_nTotal;

	public static void Reset()
	{
		m_Weights.Clear();
		m_nTotal = 0;
	}

	public static void AddWeighting(int weight)
	{
		m_Weights.Add(weight);
		m_nTotal += weight;
	}

	/// <summary>
	/// Returns the 0-based index in the order the weights were added. An index with weight 0 is
	/// never picked; with no weight at all the result is -1.
	/// </summary>
	public static int GetRandomItem()
	{
		int roll = Random.Range(0, m_nTotal);
		for (int i = 0; i < m_Weights.Count; i++)
		{
			if (roll < m_Weights[i])
			{
				return i;
			}
			roll -= m_Weights[i];
		}
		return -1;
	}
}
