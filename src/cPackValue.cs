/*
 * Parses IAPu pack definitions into an sContent of gems, coins, jetski levels and characters, and
 * grants that content to the save data. TryGetContent reads the definition's items and, when an
 * unlock item is present, a Base64 JSON payload of unlock entries. GiveContentDueToIAP then logs
 * telemetry, applies the content, runs a caller action, saves and refreshes the currency labels,
 * in that order. ContentToString renders the content as text.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;

public static class cPackValue
{
	/// <summary>
	/// Each jetski entry is a pair of enum value and 1-based level.
	/// </summary>
	public struct sContent
	{
		public int                      gems;
		public int                      coins;
		public List<int[]>              jetskiLevels;
		public List<int>                characters;
	}


    /// <summary>
    /// Accepts names, or numeric strings which Enum.Parse also takes, only when the parsed value
    /// lies from 0 to 26; anything else yields NOT_SET and false.
    /// </summary>
    static bool TryIdentifyJetski(string name, out Enums.eJetski jetski)
    {
        try
        {
            jetski = (Enums.eJetski)System.Enum.Parse(typeof(Enums.eJetski), name);
            if (
            // in old os versions trying to do "Enum.IsDefined(typeof(Enums.eJetski), jetski)" throws circularly-defined enumeration exception
                            (int)jetski > -1 && (int)jetski < 27
               )
            {
                return true;
            }
        }
        catch (System.ArgumentException)
        {}

        jetski = Enums.eJetski.NOT_SET;
        return false;
    }

    /// <summary>
    /// Same scheme with a range of 0 to 7, falling back to NONE.
    /// </summary>
    private static bool TryIdentifyCharacter(string name, out Enums.eCharacter character)
    {
        try
        {
            character = (Enums.eCharacter)System.Enum.Parse(typeof(Enums.eCharacter), name);
            if (
                   // in old os versions trying to do "Enum.IsDefined(typeof(Enums.eCharacter), character)" throws circularly-defined enumeration exception
                           (int)character > -1 && (int)character < 8
               )
            {
                return true;
            }
        }
        catch (System.ArgumentException)
        { }

        character = Enums.eCharacter.NONE;
        return false;
    }

    /// <summary>
    /// Defaults are set before the try so the out value is assigned on every path; a failure can
    /// leave gems or coins partly summed, so callers must check the return value. Unknown item
    /// names or unlock types, missing keys and bad casts inside the try are logged and return
    /// false.
    /// </summary>
    public static bool TryGetContent(Dictionary<string, object> definition, out sContent content)
	{
		var items = definition ["items"] as List<object>;

		// default to empty
		content.gems = 0;
		content.coins = 0;
		content.jetskiLevels = new List<int[]>();
		content.characters = new List<int>();

		// must collect the ids of all jetskis unlocked
		bool hasUnlockItem = false;


		try
		{
			for (int i = 0; i < items.Count; ++i) 
			{
				var item = items [i] as Dictionary<string, object>;
				var name = item ["name"] as string;
				switch (name) 
				{
				case "gems":
					var gems = (long)item ["amount"];
					// Several gems items add up; amounts 50 and 25 give 75.
					content.gems += (int)gems;
					break;
				case "coins":
					var coins = (long)item ["amount"];
					content.coins += (int)coins;
					break;
				case "unlock":
					hasUnlockItem = true;
					break;
				default:
					throw new Exception ("Pack item not recognised: " + name);
				}
			}

			// The payload is only read when an unlock item exists, so packs without one need no
			// "payload" key.
			if (hasUnlockItem) 
			{
                var decodedString = DecodePayload (definition ["payload"] as string);

				var unlockItems = Json.Deserialize (decodedString) as List<object>;
				foreach (Dictionary<string, object> unlockItem in unlockItems) 
				{
					var unlockType = unlockItem ["unlockType"] as string;

					//whith this it also can be a desired jetski type
					Enums.eJetski jetskiType ;
					//whith this it also can be a desired character type
					Enums.eCharacter characterType;
								
					// Jetski is tried before character, so a name valid in both enums counts as a
					// jetski; jetski entries also require a "level" field.
					if (TryIdentifyJetski (unlockType, out jetskiType))
					{
						var level = (long)unlockItem ["level"];
						content.jetskiLevels.Add(new int[]{ (int)jetskiType, (int)level});
					}
					else 
					if(TryIdentifyCharacter (unlockType, out characterType))
					{
						content.characters.Add ((int)characterType);
					}
					else
					{
						throw new Exception ("Pack unlockType not recognised: " + unlockType);
					}
				}


			}

		} 
		catch (Exception e) 
		{
			Debug.LogException (e);
			return false;
		}

		return true;
	}

    /// <summary>
    /// Inverse of EncodePayload; invalid Base64 throws FormatException, which TryGetContent
    /// catches.
    /// </summary>
    public static string DecodePayload(string payload)
    {
        byte[] decoded = System.Convert.FromBase64String(payload);
        return System.Text.Encoding.UTF8.GetString(decoded);
    }

	public static string EncodePayload(string payload)
	{
		byte[] decoded = System.Text.Encoding.UTF8.GetBytes (payload);
		return System.Convert.ToBase64String (decoded);
	}

	/// <summary>
	/// Telemetry runs before ApplyContent so its resulting totals add the grant to the pre-purchase
	/// balance once; the caller's action runs after the grant but before the save so its changes
	/// are saved too.
	/// </summary>
	public static void GiveContentDueToIAP(ref sContent content, string productId, Action preSaveAction)
	{
		GenerateTelemetryEventsForIAP (ref content, productId);
		ApplyContent (ref content);

		// Do the pre-save action now
		preSaveAction.Invoke();

		// save data now
		Main.SaveDataPlayer.LocalAndCloudSave();

		UpdateUI (ref content);
	}

	/// <summary>
	/// Example: 50 gems, no coins and a jetski at level 3 give "50 gems lvl 3 " followed by the
	/// type, with the jetski part in parentheses when the saved level is not below 3; empty content
	/// gives "nothing".
	/// </summary>
	public static string ContentToString(sContent content)
	{
		var strBuilder = new System.Text.StringBuilder ();
		if (content.gems > 0) 
		{
			if (strBuilder.Length != 0) {
				strBuilder.Append (" ");
			}
			strBuilder.AppendFormat ("{0} gems", content.gems);
		}

		if (content.coins > 0) 
		{
			if (strBuilder.Length != 0) {
				strBuilder.Append (" ");
			}
			strBuilder.AppendFormat ("{0} coins", content.coins);
		}

		foreach (var jetskiLevel in content.jetskiLevels) {
			var jetskiType = (int)jetskiLevel [0];
			var level = (int)jetskiLevel [1];

			var applied = Main.SaveDataPlayer.GetJetskiLevel ((Enums.eJetski)jetskiType) < level;

			if (strBuilder.Length != 0) {
				strBuilder.Append (" ");
			}
			strBuilder.AppendFormat ("{2}lvl {0} {1}{3}", jetskiLevel[1], (Enums.eJetski)jetskiLevel[0], applied ? string.Empty : "(", applied ? string.Empty : ")" );
		}

		if (strBuilder.Length == 0) {
			return "nothing";
		}
		return strBuilder.ToString ();
	}

	private static void GenerateTelemetryEventsForIAP(ref sContent content, string productId)
	{
		if (content.gems > 0)
		{
			// Example: a balance of 100 plus 50 bought gems reports 150.
			var resulting = Main.SaveDataPlayer.Gems + content.gems;	
			VALVATOR.addEvent ("iap", "gc", "gems", productId, content.gems, resulting, null, null, null, false);
		}

		if (content.coins > 0)
		{
			var resulting = Main.SaveDataPlayer.Coins + content.coins;	
			VALVATOR.addEvent ("iap", "gc", "coins", productId, content.coins, resulting, null, null, null, false);
		}
	}


	private static void ApplyContent(ref sContent content)
	{
		if (content.gems > 0)
		{
			Main.SaveDataPlayer.Gems = Main.SaveDataPlayer.Gems + content.gems;	
		}

		if (content.coins > 0)
		{
			Main.SaveDataPlayer.Coins = Main.SaveDataPlayer.Coins + content.coins;		
		}

		foreach (var jetskiLevel in content.jetskiLevels) {
			var jetskiType = (int)jetskiLevel [0];
            // level is 1-based but SetJetskiLevel expects it 0-based
			var level = (int)jetskiLevel [1] - 1; 

			// Levels only rise: pack level 3 becomes 2, so a saved level of 1 is raised to 2 while
			// 2 or higher is left alone.
			if (Main.SaveDataPlayer.GetJetskiLevel ((Enums.eJetski)jetskiType) < level) {
				Main.SaveDataPlayer.SetJetskiLevel ((Enums.eJetski)jetskiType, level);
			}
		}
	}

	private static void UpdateUI(ref sContent content)
	{
		if (content.gems > 0)
		{
			// Shows gems minus UnconfirmedGems, so gems awaiting confirmation stay out of the
			// label.
			Main.UIManager.UpdateText (cTextUpdater.eText.OVERALL_GEMS, Main.SaveDataPlayer.Gems - Main.SaveDataPlayer.UnconfirmedGems, false);
		}

		if (content.coins > 0)
		{
			Main.UIManager.UpdateText (cTextUpdater.eText.OVERALL_COINS, Main.SaveDataPlayer.Coins, false);
		}
	}
}
