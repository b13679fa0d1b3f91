using System;
using System.Collections.Generic;
using ElneRex;
using ElneRex.ZendeNor;

namespace ElneRex
{
	public class cUserNotificationManager : UnityEngine.MonoBehaviour
	{
		public enum eNotificationRule
		{
			REQUIRE_NO_FACEBOOK_LOGIN,
			REQUIRE_FACEBOOK_LOGIN,
			REQUIRE_ANY_SOCIAL_LOGIN,
			REQUIRE_NO_SOCIAL_LOGIN,
			
			REQUIRE_WEEKLY_TOURNAMENT,
			
			REQUIRE_NO_FRIENDS_ON_FACEBOOK,
			REQUIRE_AT_LEAST_1_FACEBOOK_FRIEND,
			REQUIRE_NO_FRIENDS_AT_ALL_IN_ANY_SERVICE,
			REQUIRE_AT_LEAST_1_FRIEND_ON_ANY_SERVICE,
			REQUIRE_TOP_OF_FACEBOOK_LEADERBOARD,
			REQUIRE_NOT_TOP_OF_FACEBOOK_LEADERBOARD,
			REQUIRE_TOP_OF_LEADEROARD,
			REQUIRE_NOT_TOP_OF_LEADERBOARD
		}

		// Status returned when setting and current permission value for notification
		public enum ePermissionStatus
		{
			NOT_REQUESTED = -1,
			DENIED = 0,
			GRANTED = 1
		}
		
		public enum eScheduleRule
		{
			DONT_SHOW_BEFORE,
			DONT_SHOW_AFTER,
			DONT_SHOW_WITHIN
		}
		
		[Serializable]
		public class cScheduleRules
		{
			public eScheduleRule m_Rule = eScheduleRule.DONT_SHOW_BEFORE;
			public eScheduleTimes m_Time = eScheduleTimes._0000;
		}
		
		// Notification will show between the earliest and the latest time specified. The system will only show one per timeframe and have the others as backups
		// HOUR 	MINUTES			SECONDS			TOTAL			STRING		ENUM
		// 0		0				0				0				0000		_0000
		// 0		30				0				1800			0030		_0030
		// 1		0				0				3600			0100		_0100
		// 1		30				0				5400			0130		_0130
		// 2		0				0				7200			0200		_0200
		// 2		30				0				9000			0230		_0230
		// 3		0				0				10800			0300		_0300
		// 3		30				0				12600			0330		_0330
		// 4		0				0				14400			0400		_0400
		// 4		30				0				16200			0430		_0430
		// 5		0				0				18000			0500		_0500
		// 5		30				0				19800			0530		_0530
		// 6		0				0				21600			0600		_0600
		// 6		30				0				23400			0630		_0630
		// 7		0				0				25200			0700		_0700
		// 7		30				0				27000			0730		_0730
		// 8		0				0				28800			0800		_0800
		// 8		30				0				30600			0830		_0830
		// 9		0				0				32400			0900		_0900
		// 9		30				0				34200			0930		_0930
		// 10		0				0				36000			1000		_1000
		// 10		30				0				37800			1030		_1030
		// 11		0				0				39600			1100		_1100
		// 11		30				0				41400			1130		_1130
		// 12		0				0				43200			1200		_1200
		// 12		30				0				45000			1230		_1230
		// 13		0				0				46800			1300		_1300
		// 13		30				0				48600			1330		_1330
		// 14		0				0				50400			1400		_1400
		// 14		30				0				52200			1430		_1430
		// 15		0				0				54000			1500		_1500
		// 15		30				0				55800			1530		_1530
		// 16		0				0				57600			1600		_1600
		// 16		30				0				59400			1630		_1630
		// 17		0				0				61200			1700		_1700
		// 17		30				0				63000			1730		_1730
		// 18		0				0				64800			1800		_1800
		// 18		30				0				66600			1830		_1830
		// 19		0				0				68400			1900		_1900
		// 19		30				0				70200			1930		_1930
		// 20		0				0				72000			2000		_2000
		// 20		30				0				73800			2030		_2030
		// 21		0				0				75600			2100		_2100
		// 21		30				0				77400			2130		_2130
		// 22		0				0				79200			2200		_2200
		// 22		30				0				81000			2230		_2230
		// 23		0				0				82800			2300		_2300
		// 23		30				0				84600			2330		_2330
		public enum eScheduleTimes
		{
			_0000 	= ((0 * 60*60) + (00 * 60) + (0)), 	
			_0030 	= ((0 * 60*60) + (30 * 60) + (0)), 	
			_0100	= ((1 * 60*60) + (00 * 60) + (0)), 	
			_0130	= ((1 * 60*60) + (30 * 60) + (0)), 	
			_0200	= ((2 * 60*60) + (00 * 60) + (0)), 	
			_0230	= ((2 * 60*60) + (30 * 60) + (0)), 	
			_0300	= ((3 * 60*60) + (00 * 60) + (0)), 	
			_0330	= ((3 * 60*60) + (30 * 60) + (0)), 	
			_0400	= ((4 * 60*60) + (00 * 60) + (0)), 	
			_0430	= ((4 * 60*60) + (30 * 60) + (0)), 	
			_0500	= ((5 * 60*60) + (00 * 60) + (0)), 	
			_0530	= ((5 * 60*60) + (30 * 60) + (0)), 	
			_0600	= ((6 * 60*60) + (00 * 60) + (0)), 	
			_0630	= ((6 * 60*60) + (30 * 60) + (0)), 	
			_0700	= ((7 * 60*60) + (00 * 60) + (0)), 	
			_0730	= ((7 * 60*60) + (30 * 60) + (0)), 	
			_0800	= ((8 * 60*60) + (00 * 60) + (0)), 	
			_0830	= ((8 * 60*60) + (30 * 60) + (0)), 	
			_0900	= ((9 * 60*60) + (00 * 60) + (0)), 	
			_0930	= ((9 * 60*60) + (30 * 60) + (0)), 	
			_1000	= ((10* 60*60) + (00 * 60) + (0)), 	
			_1030	= ((10* 60*60) + (30 * 60) + (0)), 	
			_1100	= ((11* 60*60) + (00 * 60) + (0)), 	
			_1130	= ((11* 60*60) + (30 * 60) + (0)), 	
			_1200	= ((12* 60*60) + (00 * 60) + (0)), 	
			_1230	= ((12* 60*60) + (30 * 60) + (0)), 	
			_1300	= ((13* 60*60) + (00 * 60) + (0)), 	
			_1330	= ((13* 60*60) + (30 * 60) + (0)), 	
			_1400	= ((14* 60*60) + (00 * 60) + (0)), 	
			_1430	= ((14* 60*60) + (30 * 60) + (0)), 	
			_1500	= ((15* 60*60) + (00 * 60) + (0)), 	
			_1530	= ((15* 60*60) + (30 * 60) + (0)), 	
			_1600	= ((16* 60*60) + (00 * 60) + (0)), 	
			_1630	= ((16* 60*60) + (30 * 60) + (0)), 	
			_1700	= ((17* 60*60) + (00 * 60) + (0)), 	
			_1730	= ((17* 60*60) + (30 * 60) + (0)), 	
			_1800	= ((18* 60*60) + (00 * 60) + (0)), 	
			_1830	= ((18* 60*60) + (30 * 60) + (0)), 	
			_1900	= ((19* 60*60) + (00 * 60) + (0)), 	
			_1930	= ((19* 60*60) + (30 * 60) + (0)), 	
			_2000	= ((20* 60*60) + (00 * 60) + (0)), 	
			_2030	= ((20* 60*60) + (30 * 60) + (0)), 	
			_2100	= ((21* 60*60) + (00 * 60) + (0)), 	
			_2130	= ((21* 60*60) + (30 * 60) + (0)), 	
			_2200	= ((22* 60*60) + (00 * 60) + (0)), 	
			_2230	= ((22* 60*60) + (30 * 60) + (0)), 	
			_2300	= ((23* 60*60) + (00 * 60) + (0)), 	
			_2330	= ((23* 60*60) + (30 * 60) + (0)), 	
		}

		[Serializable]
		public class cLocalNotificationSchedule
		{
			[UnityEngine.Tooltip("Only used to make editing easier")]
			public string 	m_ScheduleName;
			
			public bool		m_SetBadgeNumber;
			
			[UnityEngine.Tooltip("Weeks till this notification is shown")]
			public int 	m_Weeks	= 0;
			[UnityEngine.Tooltip("Days till this notification is shown")]
			public int 	m_Days	= 0;
			[UnityEngine.Tooltip("Hours till this notification is shown")]
			public int 	m_Hours	= 0;
			[UnityEngine.Tooltip("Minutes till this notification is shown")]
			public int 	m_Minutes	= 0;
			[UnityEngine.Tooltip("Second till this notification is shown")]
			public int 	m_Seconds	= 0;
			
			[UnityEngine.Tooltip("A list of the Groups you can choose from, these need to be entered exactly as given in the Local Notification section")]
			public List<string>	m_ChooseFromGroups 	= new List<string>();
			
			[UnityEngine.Tooltip("If no rules are set, the notification will be shown exactly after the number of days / weeks / months etc specified")]
			public List<cScheduleRules>	m_Rules 	= new List<cScheduleRules>();
			
			int TimeToSeconds()
			{
				int nDisplayFrequency = (m_Weeks 	* ( 60 * 60 * 24 * 7 ));
				nDisplayFrequency += (m_Days 		* ( 60 * 60 * 24   ));
				nDisplayFrequency += (m_Hours 		* ( 60 * 60 ));
				nDisplayFrequency += (m_Minutes 	* ( 60 ));
				nDisplayFrequency += m_Seconds;
				return nDisplayFrequency;// in seconds
			}
			
			public bool GetTimeTillDisplayed(out int scheduleTime)
			{
				int nRuleCount = m_Rules.Count;
				int nDisplayFrequency = TimeToSeconds();
				if(nRuleCount==0) // No rules, just display after the given time has elapsed
				{
					scheduleTime = nDisplayFrequency;
					return true;
				}
				
				System.DateTime current 	= System.DateTime.Now;
				System.DateTime desired 	= current.AddSeconds(nDisplayFrequency);
				
				
				System.DateTime earliest 	= new System.DateTime(desired.Year,desired.Month,desired.Day);;
				System.DateTime latest 		= new System.DateTime(desired.Year,desired.Month,desired.Day); latest = latest.AddSeconds(60*60*24);;
				int nCheckFor3HourWindow = 0;
				
				for(int i=0;i<nRuleCount;i++)
				{
					switch(m_Rules[i].m_Rule)
					{
						case eScheduleRule.DONT_SHOW_BEFORE:
						{
							earliest = new System.DateTime(desired.Year,desired.Month,desired.Day);
							int nTime = (int)m_Rules[i].m_Time;
							earliest = earliest.AddSeconds(nTime);
						}
						break;
						
						case eScheduleRule.DONT_SHOW_AFTER:
						{
							latest = new System.DateTime(desired.Year,desired.Month,desired.Day);
							int nTime = (int)m_Rules[i].m_Time;
							latest = latest.AddSeconds(nTime);
						}
						break;
						
						case eScheduleRule.DONT_SHOW_WITHIN:
						{
							nCheckFor3HourWindow = (int)m_Rules[i].m_Time;
						}
						break;
					}
				}
					
				
				
				
				bool bMoreThan1Day = false;
				if((desired - current).Days >= 1)
				{
					bMoreThan1Day = true;
				}
				if((earliest.Hour == 0) && (earliest.Minute == 0))
				{
					earliest = earliest.AddSeconds(1);
				}
				if((latest.Hour == 0) && (latest.Minute == 0))
				{
					latest = latest.AddSeconds(-1);
				}
				
				if(bMoreThan1Day && (desired.Hour > earliest.Hour))
				{
					desired = earliest;
				}
				
				// Change time if we're outside the timeframe
				if(desired.TimeOfDay <= earliest.TimeOfDay)
				{
					// Before the earliest time
					System.DateTime endTime = current.AddSeconds(nCheckFor3HourWindow); 
					if(latest < endTime)
					{
						scheduleTime = 0;
						return false;
					}
					if(earliest <= endTime) //<=
					{
						earliest = endTime;
					}
					TimeSpan timeSpan = latest - earliest;
					int      nTotalSeconds = (int)timeSpan.TotalSeconds;
					int      number;                        
					number = UnityEngine.Random.Range(0, nTotalSeconds);
					desired = earliest.AddSeconds(number);
				}else if(desired.TimeOfDay <= latest.TimeOfDay)
				{
					// Currently after the earliest time
					
					// Check there's not an event in the next few hours
					System.DateTime endTime = current.AddSeconds(nCheckFor3HourWindow); 
					if(latest < endTime)
					{
						scheduleTime = 0;
						return false;
					}
					
					TimeSpan timeSpan = latest - desired;
					int      nTotalSeconds = (int)timeSpan.TotalSeconds;
					int      number;                        
					number = UnityEngine.Random.Range(0, nTotalSeconds);
					desired = desired.AddSeconds(number);
				}else{
					scheduleTime = 0;
					return false;
				}
				
				System.TimeSpan result = desired-current;
				scheduleTime = (int)result.TotalSeconds;
				return true;
			}

			public bool IsValid(out int scheduleTime)
			{
				scheduleTime = 0;
				if(GetTimeTillDisplayed(out scheduleTime))
				{
					return true;
				}
				return false;
			}
		}
		
		[Serializable]
		public class cNotificationRule
		{
			public eNotificationRule m_Rules = eNotificationRule.REQUIRE_NO_FACEBOOK_LOGIN;
			public bool PassRule(string leaderboardName, ref string playerName, ref string friendName)
			{
				switch(m_Rules)
				{
					default:
					{
						return true;
					}
					
					case eNotificationRule.REQUIRE_NO_SOCIAL_LOGIN:
					{
						int nConnectedServices = GetNumberOfConnectedServices();
						if(nConnectedServices>1)// Connected to one or more social service, don't show
						{
							return false;
						}
						return true;
					}
					
					case eNotificationRule.REQUIRE_ANY_SOCIAL_LOGIN:
					{
						int nConnectedServices = GetNumberOfConnectedServices();
						if(nConnectedServices>1)// Connected to one or more social service, show
						{
							if(Main.SocialPlayerManager.IsConnetedToFacebook())
							{
								playerName = Main.SocialPlayerManager.GetMe().GetFirstName(eSocialType.SOCIAL_FACEBOOK);
								return true;
							}else if(Main.SocialPlayerManager.IsConnectedToSocialService(eSocialType.SOCIAL_NATIVE))
							{
								playerName = Main.SocialPlayerManager.GetMe().GetFirstName(eSocialType.SOCIAL_NATIVE);
								return true;
							}else{
								return true;
							}
							
						}
						return false;
					}
					
					case eNotificationRule.REQUIRE_NO_FACEBOOK_LOGIN:
					{
						if(Main.SocialPlayerManager!=null && Main.SocialPlayerManager.IsConnetedToFacebook())// Connected to Facebook, don't show
						{
							return false;
						}
						return true;
					}
					
					case eNotificationRule.REQUIRE_FACEBOOK_LOGIN:
					{
						if(Main.SocialPlayerManager!=null && Main.SocialPlayerManager.IsConnetedToFacebook() ) // Connected to Facebook, show
						{
							playerName = Main.SocialPlayerManager.GetMe().GetFirstName(eSocialType.SOCIAL_FACEBOOK);
							return true;
						}
						return false;
					}
					
					case eNotificationRule.REQUIRE_WEEKLY_TOURNAMENT:
					{
						if(Main.SocialPlayerManager!=null && Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName)!=null && Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName).IsWeeklyTournament)
						{
							return true;
						}
						return false;
					}
					
					case eNotificationRule.REQUIRE_TOP_OF_FACEBOOK_LEADERBOARD:
					{
						if(Main.SocialPlayerManager!=null && Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName)!=null)
						{
							Main.SocialPlayerManager.SortListByScore(leaderboardName,0,cSocialPlayerManager.eEqualResult.ME_FIRST);
							if(Main.SocialPlayerManager.GetNumberOfSocialPlayersForSocialService(eSocialType.SOCIAL_FACEBOOK)>1 && (Main.SocialPlayerManager.GetPlayerAtIndexForSocialService(0,eSocialType.SOCIAL_FACEBOOK)==Main.SocialPlayerManager.GetMe()))
							{
								friendName = Main.SocialPlayerManager.GetPlayerAtIndexForSocialService(1,eSocialType.SOCIAL_FACEBOOK).GetFirstName(eSocialType.SOCIAL_FACEBOOK);
								return true;
							}
						}
						return false;
					}
					
					case eNotificationRule.REQUIRE_NOT_TOP_OF_FACEBOOK_LEADERBOARD:
					{
						if(Main.SocialPlayerManager!=null && Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName)!=null)
						{
							Main.SocialPlayerManager.SortListByScore(leaderboardName,0,cSocialPlayerManager.eEqualResult.ME_FIRST);
							if(Main.SocialPlayerManager.GetPlayerAtIndexForSocialService(0,eSocialType.SOCIAL_FACEBOOK)!=Main.SocialPlayerManager.GetMe())
							{
								friendName = Main.SocialPlayerManager.GetPlayerAtIndexForSocialService(0,eSocialType.SOCIAL_FACEBOOK).GetFirstName(eSocialType.SOCIAL_FACEBOOK);
								return true;
							}
						}
						return false;
					}
					
					case eNotificationRule.REQUIRE_TOP_OF_LEADEROARD:
					{
						if(Main.SocialPlayerManager!=null && Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName)!=null)
						{
							Main.SocialPlayerManager.SortListByScore(leaderboardName,0,cSocialPlayerManager.eEqualResult.ME_FIRST);
							if(Main.SocialPlayerManager.GetNumberOfSocialPlayers()>1 && (Main.SocialPlayerManager.GetPlayerAtIndex(0)==Main.SocialPlayerManager.GetMe()))
							{
								if(Main.SocialPlayerManager.GetPlayerAtIndex(1).IsConnectedToSocialService(eSocialType.SOCIAL_FACEBOOK))
								{
									friendName = Main.SocialPlayerManager.GetPlayerAtIndex(1).GetFirstName(eSocialType.SOCIAL_FACEBOOK);
									return true;
								}else if(Main.SocialPlayerManager.GetPlayerAtIndex(1).IsConnectedToSocialService(eSocialType.SOCIAL_NATIVE))
								{
									friendName = Main.SocialPlayerManager.GetPlayerAtIndex(1).GetFirstName(eSocialType.SOCIAL_NATIVE);
									return true;
								}
							}
						}
						return false;
					}
					
					case eNotificationRule.REQUIRE_NOT_TOP_OF_LEADERBOARD:
					{
						if(Main.SocialPlayerManager!=null && Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName)!=null)
						{
							Main.SocialPlayerManager.SortListByScore(leaderboardName,0,cSocialPlayerManager.eEqualResult.ME_FIRST);
							if(Main.SocialPlayerManager.GetPlayerAtIndex(0)!=Main.SocialPlayerManager.GetMe())
							{
								if(Main.SocialPlayerManager.GetPlayerAtIndex(0).IsConnectedToSocialService(eSocialType.SOCIAL_FACEBOOK))
								{
									friendName = Main.SocialPlayerManager.GetPlayerAtIndex(0).GetFirstName(eSocialType.SOCIAL_FACEBOOK);
									return true;
								}else if(Main.SocialPlayerManager.GetPlayerAtIndex(0).IsConnectedToSocialService(eSocialType.SOCIAL_NATIVE))
								{
									friendName = Main.SocialPlayerManager.GetPlayerAtIndex(0).GetFirstName(eSocialType.SOCIAL_NATIVE);
									return true;
								}
							}
						}
						return false;
					}
					
					case eNotificationRule.REQUIRE_NO_FRIENDS_ON_FACEBOOK:
					{
						if(Main.SocialPlayerManager!=null && Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName)!=null && Main.SocialPlayerManager.GetNumberOfSocialPlayersForSocialService(eSocialType.SOCIAL_FACEBOOK)==1)
						{
							return true;
						}
						return false;
					}
					
					case eNotificationRule.REQUIRE_AT_LEAST_1_FACEBOOK_FRIEND:
					{
						if(Main.SocialPlayerManager!=null && Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName)!=null && Main.SocialPlayerManager.GetNumberOfSocialPlayersForSocialService(eSocialType.SOCIAL_FACEBOOK)>1)
						{
							return true;
						}
						return false;
					}
					
					case eNotificationRule.REQUIRE_NO_FRIENDS_AT_ALL_IN_ANY_SERVICE:
					{
						if(Main.SocialPlayerManager!=null && Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName)!=null && Main.SocialPlayerManager.GetNumberOfSocialPlayers()>1)
						{
							return false;
						}
						return true;
					}
					
					case eNotificationRule.REQUIRE_AT_LEAST_1_FRIEND_ON_ANY_SERVICE:
					{
						if(Main.SocialPlayerManager!=null && Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName)!=null && Main.SocialPlayerManager.GetNumberOfSocialPlayers()>1)
						{
							return true;
						}
						return false;
					}
					
				}
			}
			int GetNumberOfConnectedServices()
			{
				if(Main.SocialPlayerManager != null)
				{
					return Main.SocialPlayerManager.GetMe().GetNumberOfSocialServices();
				}
				return 0;
			}
		}
		
		[Serializable]
		public class cLocalNotification
		{
			[UnityEngine.Tooltip("Name of the group. This needs to be unique")]
			public string m_NotificationGroupName = "";
			
			[Serializable]
			public class cLocalNotificationContents
			{
				public string m_NotificationTitle = "";
				[UnityEngine.Multiline]
				public string m_NotificationBody = "";
			}
			[UnityEngine.Tooltip("Enter the name of the sound file or leave blank for the default")]
			public List<cLocalNotificationContents> m_TextOptions = new List<cLocalNotificationContents>();
			
			[UnityEngine.Tooltip("Enter the name of the sound file or leave blank for the default")]
			public string m_SoundName = "";
			
			[UnityEngine.Tooltip("Enter the name of the image file or leave blank for the default")]
			public string m_LaunchImage = "";
			
			
			
			[UnityEngine.Tooltip("Any specific rules")]
			public List<cNotificationRule>	m_Rules 	= new List<cNotificationRule>();
			
			[UnityEngine.Tooltip("If there are any rules which rely on a leaderboard name, add them in here")]
			public string m_RulesLeaderboardName = "Main";
			
			public bool IsMemberOfAGroup()
			{
				if(m_TextOptions.Count>1)
				{
					return true;
				}
				return false;
			}
			
			public bool IsValid(ref string playerName, ref string friendName)
			{
				if(m_TextOptions.Count > 0)
				{
					// * Check rules *
					
					int nRuleCount = m_Rules.Count;
					bool bResult = true;
					for(int i=0;i<nRuleCount;i++)
					{
						if(!m_Rules[i].PassRule(m_RulesLeaderboardName, ref playerName, ref friendName))
						{
							bResult = false;
							break;
						}
					}

					return bResult;// Show this notification
				}
                return false;
			}
			public void GetNotificationText(out string title, out string body, string playerName, string friendName, int scheduledTimeInSeconds)
			{			
				if(IsMemberOfAGroup())
				{
					int rnd = UnityEngine.Random.Range(0, m_TextOptions.Count);
                    title = m_TextOptions[rnd].m_NotificationTitle;
                    body = m_TextOptions[rnd].m_NotificationBody;
				}else{
					title = m_TextOptions[0].m_NotificationTitle;
					body = m_TextOptions[0].m_NotificationBody;
				}
				
				
				
				if(!string.IsNullOrEmpty(playerName))
				{
                    title = title.Replace("[Player]", playerName);
                    body = body.Replace("[Player]", playerName);
				}
				
				if(!string.IsNullOrEmpty(friendName))
				{
                    title = title.Replace("[Friend]", friendName);
                    body = body.Replace("[Friend]", friendName);
				}
				
				// Replace date / time
                title = FormatTimeLeftTillEndOfTournament(title, scheduledTimeInSeconds);
				body = FormatTimeLeftTillEndOfTournament(body, scheduledTimeInSeconds);
				
				// Scheduled Time is given in seconds
			}
							
			// If this notification uses the [TimeLeft] tag, change it to the amount of time left on a weekly tournament or day time if not a weekly tournament
			string FormatTimeLeftTillEndOfTournament(string text, int scheduledTimeInSeconds)
			{
				string sTime = "";
				System.DateTime dtN = System.DateTime.Now;				
				System.DateTime dtM = System.DateTime.Now;
				int nNoOdSecondsTillDeath = scheduledTimeInSeconds;
				dtM = dtM.AddSeconds(nNoOdSecondsTillDeath);				
				TimeSpan difference = dtM - dtN;
				int days 	= difference.Days;
				int hours 	= difference.Hours;
				int minutes = difference.Minutes;
				
				
				if(days > 1)
				{
					sTime = text.Replace("[TimeLeft]", days.ToString() + " days");
				}else if(days == 1)
				{
					sTime = text.Replace("[TimeLeft]", days.ToString() + " day");
				}else if(hours > 1)
				{
					sTime = text.Replace("[TimeLeft]", hours.ToString() + " hours");
				}else if(hours == 1)
				{
					sTime = text.Replace("[TimeLeft]", hours.ToString() + " hour");
				}else if(minutes > 1)
				{
					sTime = text.Replace("[TimeLeft]", minutes.ToString() + " minutes");
				}else if(minutes <= 1)
				{
					sTime = text.Replace("[TimeLeft]", minutes.ToString() + " minutes");
				}
				return sTime;
			}

		}
		
		
		private cLocalNotificationManagerRules m_Rules;
		
		[UnityEngine.Tooltip("If you want to use I2 translation, tick this. It'll be automatically turned off if I2 isn't defined in the player Scripting Define Symbols")]
		public bool		m_UseI2Transalation = true;
		
		[UnityEngine.Tooltip("If you want to display a log in the Xcode console, enable this (Development Build only")]
		public bool		m_CreateLog	= false;
		
		[UnityEngine.Tooltip("If you want to test the notifications, you can enter a factor to speed up time here (i.e. 60 will make 1 minute, 1 second). Note that iOS may not show notifications that occur within the first few seconds. This is only available in Development Builds")]
		public int m_TestSpeedUpDisplayFactor	= 0;
		
		[UnityEngine.Tooltip("If you want everything to just spit out 10 seconds apart from the time you close, tick this box")]
		public bool m_DebugScheduleAll	= false;
		
		[UnityEngine.Tooltip("It is strongly recommended that you do cancel all the local notifications when starting the game. New notifications will be made when exiting the game.")]
		public bool	m_CancelAllScheduledNotificationsOnGameStart	= true;
		
		
		[UnityEngine.Tooltip("If this is ticked, no notifications will be shown until the player has confirmed they want to receive notifications. Note that this is only if we want custom permission requests. If this this false then the iOS request will show on startup.")]
		public bool 	m_RequestPermissionsBeforeShowing	= true;
		public int 	m_EarliestHourToShow	= -1;
		public int 	m_LatestHourToShow	= -1;
		public List<cLocalNotificationSchedule>		m_LocalNotificationSchedule 	= new List<cLocalNotificationSchedule>();
		public List<cLocalNotification> 			m_LocalNotifications 			= new List<cLocalNotification>();
		
		
		
		
		const string 	m_TimeLastAskedKey 	= "LocalNotificationLastAsked";
		int 			m_TimeLastAsked 	= 0;
		
		public UnityEngine.Events.UnityEvent m_RequestPermissionAction;
		
		//This looks a little odd because it was implemented after the local notification system, so the plugins arent placed in good locations
		void Awake()
		{
			Main.UserNotificationManager = this;
			Main.ClassInitialised(this);
			
			m_Rules = GetComponent<cLocalNotificationManagerRules>();
			
			
			CancelAllNotifications();
		}
		
		void Start()
		{
			if(UnityEngine.PlayerPrefs.HasKey(m_TimeLastAskedKey))
				m_TimeLastAsked = UnityEngine.PlayerPrefs.GetInt(m_TimeLastAskedKey);
			else
			{
				m_TimeLastAsked = 0;
				UnityEngine.PlayerPrefs.SetInt(m_TimeLastAskedKey, m_TimeLastAsked);
			}
			
			ClearNotifications();
		}
		
		void ClearNotifications ()
		{
			CancelAllNotifications();
			LocalNotificationAgent.ClearAllNotifications();
		}
		
		void OnApplicationPause(bool paused)
		{
			// Clear notifications whenever the game is unpaused or brought out of exit.
			if(!paused)
			{
				ClearNotifications();
			}
			else // This code is executed when the app is being closed, or minimised not paused, so unless you allow auto scheduling, it wont be allowed.
			{
				// If the Rules set aside a minimum window within which the notification shouldnt display (i.e. within an hour, for 3am - 5am, don't show notifications) then we need to
				// change the scheduled time
				
				// If the category has more than one notification added, we need to select one from the group at random and only add that one
				
				// Notifications will only trigger every 000, 030, 100, 130 mins etc. If you need them much more accurate then you shouldnt be using local notifications and instead should be
				// using remote notifications.
				
				if(!CanScheduleNotifications())
				{
					return;// don't show any notifications
				}
				
            
				string log = "" ;
				// Loops through every schedule we have (i.e. 1 hour, 1 day, 1 week, 1 month etc).
				// This will create notifications says ahead, so the day after
				int scheduleCountInGame = m_LocalNotificationSchedule.Count;
				for(int i=0;i<scheduleCountInGame;i++)
				{
					// Debug Log each schedule 
					if(m_CreateLog)
					{
						log += "\n\n\nPOSSIBLE NOTIFICATIONS";
						if(m_TestSpeedUpDisplayFactor > 0)
						{
							log += "\n(warning, if you have artificially sped up time then this may not show accurate results)";
						}
					}

					int scheduleTime = 0;
					if(m_LocalNotificationSchedule[i].IsValid(out scheduleTime))// If the notification isn't valid, either due to it being too close to the an event which is already scheduled, or due to it being too close to the start of the day.
					{
						// For each NOTIFICATION_SCHEDULE we have, we need to get an appropriate notification and schedule it
						int countNotifications = m_LocalNotifications.Count;
                        List<LocalNotification> localNotifications = new List<LocalNotification>();
						for(int x=0;x<countNotifications;x++)
						{
							// Check we've specified a notification group, find one that matches from the Local Notifications array, we can have as many notifications in one group as we like, our random number selector picks which to select to the player
							if(m_LocalNotificationSchedule[i].m_ChooseFromGroups.Contains( m_LocalNotifications[x].m_NotificationGroupName))
							{
								LocalNotification notification = new LocalNotification();
								
								string textTitle 	= "";
								string textContents = "";
								string playerName 	= "";
								string friendName	= ""; // i.e. "[Friend] has beaten your score!"
								
								bool bSetBadgeNumber = m_LocalNotificationSchedule[i].m_SetBadgeNumber;
								
								
								
								
								if(m_LocalNotifications[x].IsValid(ref playerName,ref friendName)) // must be valid and must pass all rules to be valid
								{
									if(m_UseI2Transalation)
									{
										string localisationKey = "";
										m_LocalNotifications[x].GetNotificationText(out textTitle, out localisationKey, playerName,friendName, scheduleTime);
										// Don't translate the title, its been removed from the xml anyway
										UnityEngine.Debug.Log("OnApplicationPause - localisation key: " + localisationKey);
										string sContents = "";
										if(!I2.Loc.LocalizationManager.TryGetTranslation(localisationKey,out sContents))
										{
											sContents = I2.Loc.ScriptLocalization.Get(localisationKey);
											if(sContents==null || sContents == string.Empty)
											{
												UnityEngine.Debug.LogError("OnApplicationPause - Could not find localisation key: " + localisationKey + ", title = " + textTitle + "m_LocalNotifications[" + x + "] = " + m_LocalNotifications[x].m_NotificationGroupName);
												continue;// Don't create a notification with no contents
											}
											textContents = sContents;
										}else{
											textContents = sContents;
										}
										if(!string.IsNullOrEmpty(playerName))
										{
											textContents = textContents.Replace("[Player]", playerName);
										}
										if(!string.IsNullOrEmpty(friendName))
										{
											textContents = textContents.Replace("[Friend]", friendName);
										}
									}else{
										m_LocalNotifications[x].GetNotificationText(out textTitle, out textContents, playerName,friendName, scheduleTime);
									}
									
									notification.alertAction 	= textTitle;
									notification.alertBody 		= textContents;
									if(bSetBadgeNumber)
									{
										notification.applicationIconBadgeNumber = 1;
									}
									
									System.DateTime dt = System.DateTime.Now;
									notification.fireDate = dt.AddSeconds(scheduleTime);
									
									
									if(CanScheduleNotificationAtTime(notification.fireDate))
									{
										
										if(m_LocalNotifications[x].m_LaunchImage.Length > 0)
										{
											notification.alertLaunchImage 	= m_LocalNotifications[x].m_LaunchImage;
										}
										
										if(m_LocalNotifications[x].m_SoundName.Length > 0)
										{
											notification.soundName 			= m_LocalNotifications[x].m_SoundName;
										}
										
										if(m_CreateLog)
										{
											log += "\n\n\n";
											log += "Title: " 		+ textTitle 									+"\n";
											log += "Body: " 		+ textContents 									+"\n";
											log += "Time: " 		+ notification.fireDate.ToString() 	+"\n";
											log += "Image: " 		+ notification.alertLaunchImage 				+"\n";
											log += "Sound: " 		+ notification.soundName 						+"\n";
										}
										
										localNotifications.Add(notification);
									}										
								}
							}
						}// end for(int x=0;x<countNotifications;x++)
						if(m_LocalNotificationSchedule[i].m_ChooseFromGroups.Contains( "[Nothing]"))
						{
							LocalNotification notification = new LocalNotification();
							notification.alertAction 	= "[Nothing]";
							notification.alertBody 		= "[Nothing]";
							localNotifications.Add(notification);
						}

						if(m_CreateLog)
						{
							log += "\n\n\n CHOSEN NOTIFICATIONS";
						}
						int localNotificationCount = localNotifications.Count;
						if(localNotificationCount > 0)
						{
							LocalNotification chosenNotification = localNotifications[0];
							if(localNotificationCount>1)
							{
								int rnd = UnityEngine.Random.Range(0, localNotificationCount);
								chosenNotification = localNotifications[rnd];
							}
							// Don't schedule the placeholder that stands for no notification
							if(string.Compare(chosenNotification.alertAction, "[Nothing]")!=0)
							{
								LocalNotificationAgent.Schedule(chosenNotification);
							}
							
							// Print the contents of the chosen notification to the debug console
							if(m_CreateLog)
							{
								log += "\n\n\n";
								log += "Title: " 		+ chosenNotification.alertAction 				+"\n";
								log += "Body: " 		+ chosenNotification.alertBody 					+"\n";
								log += "Time: " 		+ chosenNotification.fireDate.ToString() 		+"\n";
								log += "Image: " 		+ chosenNotification.alertLaunchImage 			+"\n";
								log += "Sound: " 		+ chosenNotification.soundName 					+"\n";
							}
						}
						
					}// end if ScheduleTime is valid
				}// end for(int i=0;i<scheduleCountInGame;i++)
				
				if(m_CreateLog)
				{
					UnityEngine.Debug.Log(log);
				}
			}
		}

        /// <summary>
        /// SCHEDULE A NOTIFICATION MANUALLY
        /// </summary>
        public void ScheduleNotification(string title, string message, int timeTillShown, bool bAddBadge = true)
        {
			if(!CanScheduleNotifications())
			{
				return;
			}
			
            LocalNotification localNotification = new LocalNotification();
            localNotification.alertAction = title;
            localNotification.alertBody = message;
            if (bAddBadge)
            {
                m_nBadgeCounter++;
                localNotification.applicationIconBadgeNumber = m_nBadgeCounter;
            }

            System.DateTime dt = System.DateTime.Now;
            dt = dt.AddSeconds(timeTillShown);
            localNotification.fireDate = dt;
            if (CanScheduleNotificationAtTime(dt))
            {
                LocalNotificationAgent.Schedule(localNotification);
                if (m_CreateLog)
                {
                    UnityEngine.Debug.Log("MANUAL NOTIFICATION" +
                                "\nTitle: " + title +
                                "\nBody: " + message +
                                "\nTime: " + dt.ToString() + "\n");
                }
            }
        }

        private int m_nBadgeCounter = 0;



        /// <summary>
        /// GET TRANSLATED MESSAGE
        /// </summary>
        public string GetTranslatedMessage(string localisationKey)
        {
            string translatedMessage = localisationKey;

            if (Main.UserNotificationManager.m_UseI2Transalation)
            {
                UnityEngine.Debug.Log("ScheduleNotification - localisation key: " + localisationKey);

                if(!I2.Loc.LocalizationManager.TryGetTranslation(localisationKey,out translatedMessage))
                {
                    translatedMessage = I2.Loc.ScriptLocalization.Get(localisationKey);
                    if (translatedMessage == null || translatedMessage == string.Empty)
                    {
                        UnityEngine.Debug.LogError("ScheduleNotification - Could not find localisation key: " + localisationKey);
                    }
                }
            }

            return translatedMessage;
        }
		
		// Does the player have notifications from us turned on?
		public bool 	CanScheduleNotifications()
		{
			if(!m_RequestPermissionsBeforeShowing)
			{
				return true;// If we haven't asked the player yet, we can send the notifications
			}
			
			if(m_RequestPermissionsBeforeShowing && VALVATOR.isRegisteredForPush())
			{
				return true;
			}
			
			return false;
		}





		public bool CanScheduleNotificationAtTime(System.DateTime time)
		{
			if(m_EarliestHourToShow >=0 && m_LatestHourToShow>=0)
			{
				// If the time is outside the first and last hours to show, then don't show it
				if(time.Hour < m_EarliestHourToShow || time.Hour >= m_LatestHourToShow)
				{
					return false;
				}
			}
			
			
			return true;
		}
		
		
		public cLocalNotificationManagerRules GetLocalNotificationRules()
		{
			if(Main.UserNotificationManager!=null && m_Rules != null)
			{
				return m_Rules;
			}
			return null;
		}
		
		
		public int GetTimeLastAsked()
		{
			return m_TimeLastAsked;
		}
		
		public int GetTimeSinceLastAsked()
		{
			System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
    		int nTimestamp = (int) (System.DateTime.UtcNow - epochStart).TotalSeconds;
			
			return nTimestamp - m_TimeLastAsked;
		}
		
		void UpdateTimeAsked()
		{
			System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
    		int nTimestamp = (int) (System.DateTime.UtcNow - epochStart).TotalSeconds;
			
			m_TimeLastAsked = nTimestamp;
			
			UnityEngine.PlayerPrefs.SetInt(m_TimeLastAskedKey, m_TimeLastAsked);
		}
		void CancelAllNotifications()
		{
			if(m_CancelAllScheduledNotificationsOnGameStart)
			{
				LocalNotificationAgent.CancelAll();
			}
		}
		
		
		public void AddNewLocalNotification (cLocalNotification notification)
		{
			
		}

        public void AddNewLocalNotification(string title, string body, int timeFromNow, string imageName = "", string soundName = "")
        {

        }
		
		bool CheckRules ()
		{
			if(VALVATOR.isRegisteredForPush())
			{
				// already subbed
				return false;
			}
			
			if(m_TimeLastAsked == 0)
			{
				// passed max time limit
				
				return m_Rules.PassRulesForFirstRequest();
			}
			
			return m_Rules.PassRulesForReRequest();
		}
		
		
		
		
		
		// This code is used to show our asking for player request popup. 
		public bool ShowLocalNotificationRequestPopup()
		{
			if(Main.UserNotificationManager!=null && m_Rules != null)
			{
				if(m_RequestPermissionsBeforeShowing)
				{
				    if (!VALVATOR.isRegisteredForPush())
				    {
				        if (CheckRules())
				        {
				            m_RequestPermissionAction.Invoke();
				            UpdateTimeAsked();
				            return true;
				        }
				    }
				}
			}
			return false;
		}
		
		public void PlayerResponse_AllowNotifications()
		{
			if(!VALVATOR.isRegisteredForPush())
			{
				VALVATOR.subscribeToPushNotifications();
			}
		}
		
		public void PlayerResponse_DenyNotifications()
		{
		}
		
	}
}
