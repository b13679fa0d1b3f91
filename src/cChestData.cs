/*
 * Holds one chest type's reward ranges, opening time and skip cost. UpdateData can overwrite these
 * from the CDN loot table. The reward getters draw random amounts within the ranges. The Set and
 * Add methods and the jetski-card list let callers build up a specific reward, and Reset empties
 * it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class cChestData : ScriptableObject
{	
	public Enums.eChestType m_Type;
	public int m_CoinsMinAmount;
	public int m_CoinsMaxAmount;
	public int m_GemsMinAmount;
	public int m_GemsMaxAmount;
	public int m_CardsAmount;
	public Sprite m_ChestSprite;
	public GameObject m_ChestObject;

	/// <summary>
	/// Defaults to 60 seconds. UpdateData can replace this with the CDN timeToOpen value.
	/// </summary>
	public float m_TimeToOpenInSeconds = 1 * 60.0f; // 1 min
	public int m_GemsToSkip = 100;

	/// <summary>
	/// Filled only by AddJetskiCards and emptied only by Reset. The list persists on this object
	/// between those calls.
	/// </summary>
	private List<Enums.eJetski> m_JetskiCards = new List<Enums.eJetski>(8);
	
	
	
	public void UpdateData()
	{
		// The CDN entry is looked up by the enum's name. When no entry exists, every field keeps
		// its current value.
		cCDNChestsLoot.cData chestData = Main.CDNManager.ChestsLoot.GetData(m_Type.ToString());
		if(chestData != null)
		{
			// Each field is passed by ref, so the CDN value can write straight into it.
			chestData.timeToOpen.GetValue(ref m_TimeToOpenInSeconds);
			chestData.minCoins.GetValue(ref m_CoinsMinAmount);
			chestData.maxCoins.GetValue(ref m_CoinsMaxAmount);
			chestData.minGems.GetValue(ref m_GemsMinAmount);
			chestData.maxGems.GetValue(ref m_GemsMaxAmount);
			chestData.amountOfCards.GetValue(ref m_CardsAmount);
			chestData.skipCost.GetValue(ref m_GemsToSkip);
		}
	}

	public bool ContainsGems()
	{
		// Returns false only when both gem bounds are zero. A range such as 0 to 5 counts as
		// containing gems even though a draw can give 0.
		if(m_GemsMinAmount == 0 && m_GemsMaxAmount == 0)
		{
			return false;
		}
		return true;
	}
	public int GetRandomCoinsReward()
	{
		// The integer overload of Random.Range excludes its maximum, so the +1 makes the maximum
		// reachable. With bounds 10 and 20 the result is any value from 10 to 20.
		return Random.Range(m_CoinsMinAmount, m_CoinsMaxAmount + 1);
	}
	 
	public int GetRandomGemsReward()
	{
		return Random.Range(m_GemsMinAmount, m_GemsMaxAmount + 1);
	}
	 
	public int GetNumberOfCards()
	{
		return m_CardsAmount;
	}
	 
	public Sprite GetIconSprite()
	{
		return m_ChestSprite;
	}
	 
	public GameObject GetChestObject()
	{
		return m_ChestObject;
	}

	/// <summary>
	/// Setting both bounds to the same amount makes GetRandomGemsReward always return exactly that
	/// amount.
	/// </summary>
	public void SetGemsAmount(int amount)
	{
		m_GemsMinAmount = amount;
		m_GemsMaxAmount = amount;
	}
	
	public void SetCoinsAmount(int amount)
	{
		m_CoinsMinAmount = amount;
		m_CoinsMaxAmount = amount;
	}
	
	/// <summary>
	/// Shifts both bounds by the amount, so the width of the range stays the same. Bounds 5 to 10
	/// plus 3 become 8 to 13.
	/// </summary>
	public void AddGemsAmount(int amount)
	{
		m_GemsMinAmount += amount;
		m_GemsMaxAmount += amount;
	}
	
	public void AddCoinsAmount(int amount)
	{
		m_CoinsMinAmount += amount;
		m_CoinsMaxAmount += amount;
	}
	
	public void AddJetskiCards(Enums.eJetski type, int amount)
	{
		for(int i = 0; i < amount; i++)
		{
			m_JetskiCards.Add(type);
		}
	}
	
	public List<Enums.eJetski> GetJetskiCards()
	{
		// Returns the internal list itself, so any change the caller makes also changes this
		// chest's cards.
		return m_JetskiCards;
	}
	
	public void Reset()
	{
		// Zeroes the coin and gem bounds and clears the cards. The opening time, skip cost and
		// card count are left unchanged.
		m_JetskiCards.Clear();
		
		SetGemsAmount(0);
		
		SetCoinsAmount(0);
	}
}
