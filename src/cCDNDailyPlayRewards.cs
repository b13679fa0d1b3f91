/*
 * Turns a JSON array of per-day entries into cData rows, each with a day number and a list of
 * currency rewards, then asks Main.DailyPlayManager to update its rewards. Lookups find a row by
 * its day or report the highest day present.
 */
using SimpleJSON = I2.Loc.SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class cCDNDailyPlayRewards : cCDNData
{
    [System.Serializable]
    public class cData : cCDNDataConverter
    {
        public class cReward : cCDNDataConverter
        {
            public cCDNDataConverter.enumValue currency;
            public cCDNDataConverter.intValue amount;

            public cReward(SimpleJSON.JSONNode data)
            {
                ReadValue(ref currency, data, "c");
                ReadValue(ref amount, data, "a");
            }
        }

        public cCDNDataConverter.intValue day;
        public List<cReward> rewards = new List<cReward>();

        public cData(SimpleJSON.JSONNode data)
        {
            ReadValue(ref day, data, "d");
            // A missing rs key, or one that is not an array, leaves the reward list empty instead
            // of failing.
            SimpleJSON.JSONNode rewardsNode = data["rs"];
            if (rewardsNode != null)
            {
                SimpleJSON.JSONArray rewardsData = rewardsNode.AsArray;
                if (rewardsData != null)
                {
                    for (int i = 0; i < rewardsData.Count; i++)
                    {
                        rewards.Add(new cReward(rewardsData[i]));
                    }
                }
            }
        }

        public cReward GetReward(int index)
        {
            // Out-of-range indices, including negative ones, return null rather than throwing.
            if (index >= 0 && index < rewards.Count) { return rewards[index]; }
            return null;
        }
    }

    public List<cData> m_Data = new List<cData>();

    protected override void OnDataChanged(SimpleJSON.JSONArray data)
    {
        m_Data.Clear();

        for (int i = 0; i < data.Count; i++)
        {
            m_Data.Add(new cData(data[i]));
        }

        if (Main.DailyPlayManager != null)
        {
            Main.DailyPlayManager.UpdateRewards();
        }
    }

    public cData GetData(int day)
    {
        for (int i = 0; i < m_Data.Count; i++)
        {
            // Starts at -1, which is the value compared if GetValue leaves it as is.
            int tempDay = -1;
            m_Data[i].day.GetValue(ref tempDay);
            if (tempDay == day)
            {
                return m_Data[i];
            }
        }

        return null;
    }

    public int GetDays()
    {
        // Returns the largest day, not the row count: days 1, 2 and 5 give 5, and an empty list or
        // only negative days give 0.
        int res = 0;
        for (int i = 0; i < m_Data.Count; i++)
        {
            int tempDay = -1;
            m_Data[i].day.GetValue(ref tempDay);
            if (tempDay > res)
            {
                res = tempDay;
            }
        }

        return res;
    }
}
