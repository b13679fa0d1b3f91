using UnityEngine;
using ElneRex.ZendeNor;
using System.Collections.Generic;
using System;

namespace ElneRex.SaveData
{
	/// <summary>
	/// This class acts as the save data object for the achievements.
	/// It allows the player to make progress towards achievements to then check with actual achievements
	/// when the progress of the player has met the progress required for the achievement.
	/// </summary>
	[RequireComponent(typeof(cSaveDataManager))]
	public class cSaveDataComponent_Achievements : cSaveDataComponent {

		/// <summary>
		/// This class contains all possible achievements and their string IDs
		/// As this class needs input from the Apple Store and the Google Play store
		/// each achievement one by one must be added.
		/// Really clunky, but secure and functional!
		/// Do change the names of the achievements though.
		/// </summary>
		public class cAchievements
		{
			// The index in this must match the eAchivement enum
			// as example.
			// The "invalid" must be the last achievement
			// as it is used to count how many achievements there are.
			// The invalid is a dummy achievement and never gets submitted
			// to Google Play or iOS.
			private static string[] achievementIDs_iOS =
			{
				"achievement_1_ID",
				"achievement_2_ID",
				"achievement_3_ID",

				// THIS MUST ALWAYS BE THE LAST ACHIEVEMENT
				// BUT BEFORE THE INVALID ACHIEVEMENT
				"invalid"

			};
			/// <summary>
			/// MAKE THIS ENUM MATCH THE INDICIES IN THE LISTS OF ACHIEVEMENTS!
			/// </summary>
			public enum eAchievements
			{
	
				ACHIEVEMENT_1 = 0,
				ACHIEVEMENT_2 = 1,
				ACHIEVEMENT_3 = 2,
	
				/// <summary>
				/// The count sizes the pending flags and the dictionary. Each enum value indexes
				/// both achievementIDs and the progress array, so values must stay below 128.
				/// </summary>
				ACHIEVEMENT_COUNT,
			}

			public static string[] achievementIDs
			{
				get
				{
					return achievementIDs_iOS;
				}
			}
		}

		[System.Serializable]
		public class  cSaveDataAchievements : cSaveData
		{
			/// <summary>
			/// Holds all the progress made towards getting this achievements in the range of [0, 1]
			/// </summary>
			[SerializeField]
			public float[] m_AchievementProgressData = new float[128];
	

			public cSaveDataAchievements(): base()
			{
				for(int i = 0, iLen = m_AchievementProgressData.Length; i < iLen; i++)
				{
					m_AchievementProgressData[i] = 0.0f;
				}
			}
	
		}
	
		public cSaveDataAchievements GetSaveData()
		{
			// The cast throws if m_SaveData holds another cSaveData subtype. A null value passes
			// through as null.
			return ((cSaveDataAchievements)m_SaveData);
		}
		public override void ObjectToSaveData(object obj)
		{
			// A wrong object type throws InvalidCastException. LoadFile swallows it and keeps the
			// old data.
			m_SaveData =  ((cSaveDataAchievements)obj);
		}


		/// <summary>
		/// Holds if an achievement has changed so only achievements that need to be submitted to the
		/// Google Play or iOS are submitted.
		/// </summary>
		private bool[] m_bAchievementChanged = new bool[(int)cAchievements.eAchievements.ACHIEVEMENT_COUNT];

		/// <summary>
		/// The dictionary is reused for every submission and cleared at the start of each one.
		/// </summary>
		private Dictionary<string,double> m_AchievementsDictionary = new Dictionary<string, double>((int)cAchievements.eAchievements.ACHIEVEMENT_COUNT);

		private void Load()
		{
			// Existing data is kept, so a save loaded before Awake is not overwritten.
			if(GetSaveData() == null)
			{
				m_SaveData = new cSaveDataAchievements();
			}	
		}
	
		private void Awake()
		{
			Main.SaveDataComponentAchievements = this;
			Main.ClassInitialised(this);
		
			// This clears all pending flags at start-up, so nothing is submitted until progress
			// changes.
			for(int i = 0, iLen = m_bAchievementChanged.Length; i < iLen; i++)
			{
				m_bAchievementChanged[i] = false;
			}
		
			Load();
		}
	
		/// <summary>
		/// Sets the achievement progress of the given achievement.
		/// The progress parameter must be 0.0f -> 1.0f
		/// import note: when an achievement has been completed, call this function with the progress of 0.0f (0).
		/// Otherwise the achievement share popup will be called 
		/// </summary>
		/// <returns>True if the achievement progress changed, otherwise false</returns>
		/// <param name="achievement">The achievement to change</param>
		/// <param name="progress">The progress to change to (0.0f, 1.0f)</param>
		/// <param name="forceSubmit">If parameter is true will submit all the achievements (changed force and forced) to GooglePlay or iOS</param>
		public bool SetAchievementProgress(cAchievements.eAchievements achievement, float progress = 1.0f, bool forceSubmit = false)
		{
			// Progress is stored as a percentage, not as a fraction: 0.35 becomes 35, 1.5 clamps
			// to 100, and -0.2 clamps to 0.
			progress *= 100.0f;
			if(progress > 100.0f)
			{
				progress = 100.0f;
			}
			if(progress < 0.0f)
			{
				progress = 0.0f;
			}

			bool achievementChanged = false;
		
			cSaveDataAchievements saveData = GetSaveData();
		
			// Only a different value marks the achievement as pending. Repeating a call with the
			// same progress returns false and queues nothing.
			if(saveData.m_AchievementProgressData[(int)achievement] != (float)progress)
			{
				saveData.m_AchievementProgressData[(int)achievement] = (float)progress;
				m_bAchievementChanged[(int)achievement] = true;
				achievementChanged = true;
			}
		
		
			if(forceSubmit)
			{
				// This submits every pending achievement, not only the one just set.
				SubmitAchievements();
			}
		
			return achievementChanged;
		}
	
		/// <summary>
		/// Submits the completed achievements online to Google Play or iOS
		/// </summary>
		public void SubmitAchievements()
		{		
		
			m_AchievementsDictionary.Clear();
			cSaveDataAchievements _saveData = GetSaveData();

			// Only submit achievements that have progressed.
			for(int i = 0, iLen = m_bAchievementChanged.Length; i < iLen; i++)
			{
				if(m_bAchievementChanged[i])
				{
					m_AchievementsDictionary.Add(cAchievements.achievementIDs[i], (double)_saveData.m_AchievementProgressData[i]);
					// The flag is cleared before the native call, so a failed submission is not
					// retried by a later SubmitAchievements. Two equal IDs would make Add throw.
					m_bAchievementChanged[i] = false;
				}
			}
		
			if(m_AchievementsDictionary.Count > 0)
			{
				
				cNativeSocial.Agent.SubmitAchievements(m_AchievementsDictionary,true);
	
			}
		}
	
		/// <summary>
		/// DEBUGGING USE ONLY: DO NOT USE IN WORKING RELEASED GAME
		/// Resubmits the completed achievements online to Google Play or iOS.
		/// Only works on Android/iOS because iOS doesn't save achievements for multiple accounts.
		/// Use to restore achievements for other accounts.
		/// </summary>
		public void ResubmitCompletedAchievements()
		{
			m_AchievementsDictionary.Clear();
			cSaveDataAchievements _saveData = GetSaveData();

			for(int i = 0, iLen = cAchievements.achievementIDs.Length; i < iLen; i++)
			{
				float achievementValue = _saveData.m_AchievementProgressData[i];

				if(achievementValue >= 1.0f)
				{
					m_AchievementsDictionary.Add(cAchievements.achievementIDs[i], (double)achievementValue);
				}
			}
		
			if(m_AchievementsDictionary.Count > 0)
			{
				
				cNativeSocial.Agent.SubmitAchievements(m_AchievementsDictionary,true);
		
			}
		}

	
	}
}
