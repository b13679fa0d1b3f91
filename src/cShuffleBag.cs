using System.Collections.Generic;

/// <summary>
/// Hands out its items in random order. Every item is drawn once before any is drawn again; when a
/// pass is complete the next draw starts a new shuffled pass.
/// </summary>
public class cShuffleBag<T>
{
	// Items [0, m_nUndrawn) have not been drawn in this pass; the rest have.
	private List<T> m_Items;
	private int m_nUndrawn;

	// Null uses UnityEngine.Random; a seeded bag keeps its own sequence.
	private System.Random m_Random;

	public cShuffleBag()
	{
		m_Items = new List<T>();
	}

	public cShuffleBag(int capacity)
	{
		m_Items = new List<T>(capacity);
	}

	/// <summary>
	/// The seed string is turned into a number from its characters, so the same string gives the
	/// same sequence on every run (string.GetHashCode differs per process).
	/// </summary>
	public cShuffleBag(string seed) : this()
	{
		int hash = 17;
		for (int i = 0; i < seed.Length; i++)
		{
			hash = unchecked(hash * 31 + seed[i]);
		}
		m_Random = new System.Random(hash);
	}

	/// <summary>
	/// During a pass the new item joins it, so it can be drawn before the bag reshuffles. After a
	/// finished pass it waits for the next shuffle with the others.
	/// </summary>
	public void Add(T item)
	{
		m_Items.Add(item);
		if (m_nUndrawn == 0 && m_Items.Count > 1)
		{
			return;
		}

		int last = m_Items.Count - 1;
		m_Items[last] = m_Items[m_nUndrawn];
		m_Items[m_nUndrawn] = item;
		m_nUndrawn++;
	}

	/// <summary>
	/// Adds the item count times, so it is drawn that many times per pass.
	/// </summary>
	public void Add(T item, int count)
	{
		for (int i = 0; i < count; i++)
		{
			Add(item);
		}
	}

	public T GetNext()
	{
		if (m_nUndrawn == 0)
		{
			m_nUndrawn = m_Items.Count;
		}

		// Picks one undrawn item and swaps it to the end of the undrawn range.
		int pick = m_Random != null ? m_Random.Next(0, m_nUndrawn) : UnityEngine.Random.Range(0, m_nUndrawn);
		T item = m_Items[pick];
		m_nUndrawn--;
		m_Items[pick] = m_Items[m_nUndrawn];
		m_Items[m_nUndrawn] = item;
		return item;
	}

	public void Clear()
	{
		m_Items.Clear();
		m_nUndrawn = 0;
	}

	public int GetNumberOfElements()
	{
		return m_Items.Count;
	}

	/// <summary>
	/// True once every item of the current pass has been drawn; the next GetNext reshuffles.
	/// </summary>
	public bool HasFinished()
	{
		return m_nUndrawn == 0;
	}
}
