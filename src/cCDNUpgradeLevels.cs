/*
 * Rebuilds m_Data from a JSON array of upgrade-level rows, each with a level, the cards needed for
 * the next level and an upgrade cost. When both exist, the jetski data held by
 * Main.MetagameManager then refreshes its upgrade levels.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;

using I2.Loc.SimpleJSON;

public class cCDNUpgradeLevels : cCDNData
{
    [System.Serializable]
    public class cData : cCDNDataConverter
    {
        public cCDNDataConverter.intValue level;
        public cCDNDataConverter.intValue cardsToNextLevel;
        public cCDNDataConverter.intValue upgradeCost;

        public cData(JSONNode data)
        {
            ReadValue(ref level, data, "l");
            ReadValue(ref cardsToNextLevel, data, "cTNL");
            ReadValue(ref upgradeCost, data, "uC");
        }
    }

    public List<cData> m_Data = new List<cData>();

    protected override void OnDataChanged(JSONArray data)
    {
        m_Data.Clear();
        for (int i = 0; i < data.Count; ++i)
        {
            m_Data.Add(new cData(data[i]));
        }

        if ((Main.MetagameManager != null) &&
            (Main.MetagameManager.GetJetskiData() != null))
        {
            Main.MetagameManager.GetJetskiData().UpdateUpgradeLevels();
        }
    }

    public cData GetData(int level)
    {
        for (int i = 0; i < m_Data.Count; ++i)
        {
            // Compares the raw level value, so the local-only flag is not applied and a row
            // missing "l" reads as level 0.
            if (m_Data[i].level.value == level)
            {
                return m_Data[i];
            }
        }
        return null;
    }
}
