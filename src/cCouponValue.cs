/*
 * Reads a coupon reward JSON object into gem and coin counts, and turns such counts into a short
 * English phrase.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class cCouponValue
{
    public struct sContent
    {
        public int gems;
        public int coins;
    }

    /// <summary>
    /// Zeroes content first so it is defined on every return path. Example: {"gems":5,"coins":100}
    /// gives 5 gems and 100 coins and returns true. A payload that is not a JSON object leaves the
    /// dictionary null, the loop throws, and the catch logs and returns false. An unknown key also
    /// throws, leaving the sums gathered so far in content.
    /// </summary>
    public static bool TryGetContent(string reward, out sContent content)
    {
        content.gems = 0;
        content.coins = 0;
        if (string.IsNullOrEmpty(reward)) return false;
        var rewardDictionary = MiniJSON.Json.Deserialize(reward) as Dictionary<string, object>;
        try
        {
            foreach (var entry in rewardDictionary)
            {
                string key = entry.Key;
                switch (key)
                {
                    case "gems":
                        {
                            object gemsValue = entry.Value;
                            // Only whole numbers, which the JSON parser yields as Int64, are
                            // counted; values of other types are skipped without failing.
                            if (gemsValue is System.Int64)
                            {
                                long gems = ((long)gemsValue);
                                content.gems += (int)gems;
                            }
                            break;
                        }
                    
                    case "coins":
                        {
                            object coinsValue = entry.Value;
                            if (coinsValue is System.Int64)
                            {
                                long coins = ((long)coinsValue);
                                content.coins += (int)coins;
                            }
                            break;
                        }
                    default:
                        {
                            throw new System.Exception("Reward item not recognised: " + key);
                        }
                }
            }
            
        }
        catch(System.Exception exception)
        {
            Debug.LogException(exception);
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Joins the positive amounts with a space, e.g. 5 gems and 100 coins gives "5 gems 100 coins".
    /// Zero or negative amounts are left out, and if both are left out the result is "nothing".
    /// </summary>
    public static string ContentToString(ref sContent content)
    {
        StringBuilder stringBuilder = new StringBuilder();
        if (content.gems > 0)
        {
            if (stringBuilder.Length != 0) stringBuilder.Append(" ");
            stringBuilder.AppendFormat("{0} gems", content.gems);
        }

        if (content.coins > 0)
        {
            if (stringBuilder.Length != 0) stringBuilder.Append(" ");
            stringBuilder.AppendFormat("{0} coins", content.coins);
        }

        if (stringBuilder.Length == 0)
        {
            return "nothing";
        }
        else
        {
            return stringBuilder.ToString();
        }
    }
}
