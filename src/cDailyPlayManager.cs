/*
 * Holds the table of rewards for each daily-play day and hands out the reward for the day stored
 * in the player's save. The table comes from the inspector and is padded with seven built-in
 * defaults on Awake. UpdateRewards can replace it with data from the CDN. RewardConsumed acts on
 * the current day's reward and advances the saved day. Any day outside the table is written back
 * to the save as day 0, which restarts the cycle.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class cDailyPlayManager : MonoBehaviour
{
    //-----------------------------------------------
	[Serializable]
	public struct sReward
	{
		public eRewardType type;
		public int amount;

        //-----------------------------------------------
		public sReward( eRewardType _type, int _amount )
		{
			type = _type;
			amount = _amount;
		}
	}

	[HideInInspector] public cDailyPlayScreen m_DailyPlayScreen;

    /// <summary>
    /// Indexed by zero-based day, so entry 0 is the first day's reward.
    /// </summary>
    public List<sReward> m_DailyPlayRewards = new List<sReward>(8);

    /// <summary>
    /// Leading zeros are plain decimal in C#, so 0050 is 50. These seven entries fill whatever days
    /// the list lacks.
    /// </summary>
    private sReward[] m_DefaultRewards = new sReward[7]{ new sReward( eRewardType.COINS, 0050 ),
                                                         new sReward( eRewardType.GEMS,  0020 ),
                                                         new sReward( eRewardType.COINS, 0100 ),
                                                         new sReward( eRewardType.COINS, 0150 ),
                                                         new sReward( eRewardType.COINS, 0200 ),
                                                         new sReward( eRewardType.GEMS,  0050 ),
                                                         new sReward( eRewardType.CHEST, 0009 ) };

    //-----------------------------------------------
	public enum eRewardType
	{
		INVALID = -1,

		COINS = 0,
		GEMS  = 1,
		CHEST = 2	// 9 = Luggage chest.
	}

	//======================================================================================================================//
	//=================================================== MAIN FUNCTIONS ===================================================//
	//======================================================================================================================//
    //-----------------------------------------------
	void Awake()
	{
		Main.DailyPlayManager = this;
		Main.ClassInitialised( this );
		
		SetupDefaultRewards();
	}

    //-----------------------------------------------
	public sReward GetDailyPlayReward( int day )
	{
		// Covers an empty table, for example one cleared by UpdateRewards with no usable CDN data.
		if ( m_DailyPlayRewards.Count == 0 )
		{
			SetupDefaultRewards();
		}
		
		// Example: with seven entries, the last chest pushes the saved day from 6 to 7. The next
		// lookup finds 7 out of range, saves day 0 and returns day 0's reward.
		if ( day < 0 || day >= m_DailyPlayRewards.Count )
		{
			Debug.LogError( "Daily play day is out of bounds ->" + day, this );
			
			// Fall back to safety.
			day = 0;
			Main.SaveDataPlayer.SetDailyPlayDay( day );
		}
		
		return m_DailyPlayRewards[ day ];
	}
	
    //-----------------------------------------------
	private void SetupDefaultRewards()
	{
		// Only appends. A list of 5 gets defaults 5 and 6 added, while a list longer than 7 is
		// logged and left as it is.
		if ( m_DailyPlayRewards.Count != m_DefaultRewards.Length )
		{
			Debug.LogError( "Daily play rewards list contains too many/few days -> " + m_DailyPlayRewards.Count, this );
			
			// Fill in the gaps with defaults.
			for ( int i=m_DailyPlayRewards.Count; i<m_DefaultRewards.Length; ++i )
			{
				m_DailyPlayRewards.Add( m_DefaultRewards[ i ] );
			}
		}
	}

    //-----------------------------------------------
	public void RewardConsumed()
	{
		// If the screen has already collected the reward, this only returns to the title screen
		// and changes no save data.
		if( m_DailyPlayScreen.m_bRewardCollected )
		{
			Main.GameManager.StartState( cGameManager.eState.TITLE_SCREEN );
			return;
		}

		int nCurrentDay = Main.SaveDataPlayer.GetDailyPlayDay();
		sReward reward = GetDailyPlayReward( nCurrentDay );
		// Only the CHEST type has a case here, so for coins or gems this method changes nothing.
		switch ( reward.type )
		{
			case eRewardType.CHEST:
			{
				// Set next daily reward time before anything else.
                Main.SaveDataPlayer.SetNextDailyPlayDate();
				// Push day forward.
                Main.SaveDataPlayer.SetDailyPlayDay( Main.SaveDataPlayer.GetDailyPlayDay() + 1 );
				
				Main.SaveDataPlayer.PutChestInSlot( Enums.eChestSlot.SLOT_DAILY_PLAY, Enums.eChestType.DAILY_PLAY, Main.SaveDataPlayer.IslandSelected );
				Main.MetagameManager.SetSlotToOpen( Enums.eChestSlot.SLOT_DAILY_PLAY, Enums.eChestSource.FREE );
				
				Main.UIManager.ShowPage( cPage.ePage.CELEBRATION_SCREEN );
				break;
			}
		}
	}

    //-----------------------------------------------
	public void UpdateRewards()
	{
		// CDN days are numbered from 1 and only each day's first reward is read. Days with an
		// invalid type or an amount of zero or less are skipped, so the list can end up shorter.
		// It is not padded, and days past its end fall back to day 0.
		m_DailyPlayRewards.Clear();

		for ( int i=1; i<=Main.CDNManager.DailyPlayRewards.GetDays(); ++i )
		{
			cCDNDailyPlayRewards.cData day = Main.CDNManager.DailyPlayRewards.GetData( i );
			if ( day != null )
			{
				cCDNDailyPlayRewards.cData.cReward data = day.GetReward( 0 );
				if ( data != null )
				{
					eRewardType type = eRewardType.INVALID;
					Int32 amount = 0;
					data.currency.GetValue< eRewardType >( ref type );
					data.amount.GetValue( ref amount );
					if ( type != eRewardType.INVALID && amount > 0 )
					{
						m_DailyPlayRewards.Add( new sReward( type, amount ) );
					}
				}
			}
		}
	}
}
