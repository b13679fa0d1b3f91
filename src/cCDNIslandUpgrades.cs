/*
 * Rebuilds m_Data from a JSON array of island rows, each holding a name and a list of coin prices.
 * Afterwards, if Main.TweakablesManager exists, it is asked to refresh its island data. GetData
 * finds a row by island name, ignoring letter case, so "Abc" and "abc" select the same row.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;

using I2.Loc.SimpleJSON;

public class cCDNIslandUpgrades : cCDNData
{
    [System.Serializable]
    public class cData : cCDNDataConverter
    {
        public cCDNDataConverter.stringValue island;
        public cCDNDataConverter.intList coinPrices;

        public cData(JSONNode data)
        {
            ReadValue(ref island, data, "i");
            ReadValues(ref coinPrices, data, "cPs");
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

        if (Main.TweakablesManager != null)
        {
            Main.TweakablesManager.UpdateIslandData();
        }
    }

    public cData GetData(string island)
    {
        for (int i = 0; i < m_Data.Count; ++i)
        {
            if (String.Equals(m_Data[i].island.value, island, StringComparison.OrdinalIgnoreCase))
            {
                return m_Data[i];
            }
        }
        return null;
    }
}
