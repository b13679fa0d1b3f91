/*
 * Keeps one row per chest type, parsed from a JSON configuration array. The rows are rebuilt
 * whenever cCDNData delivers new data, and Main.MetagameManager is then told to update its chest
 * data.
 */
using SimpleJSON = I2.Loc.SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class cCDNChestsLoot : cCDNData
{
    [System.Serializable]
    public class cData : cCDNDataConverter
    {
        public cCDNDataConverter.stringValue type;
        public cCDNDataConverter.floatValue timeToOpen;
        public cCDNDataConverter.intValue minCoins;
        public cCDNDataConverter.intValue maxCoins;
        public cCDNDataConverter.intValue minGems;
        public cCDNDataConverter.intValue maxGems;
        public cCDNDataConverter.intValue amountOfCards;
        public cCDNDataConverter.intValue skipCost;

        public cData(SimpleJSON.JSONNode data)
        {
            // Short JSON keys map to fields, for example minCs to minCoins and sC to skipCost.
            ReadValue(ref type, data, "t");
            ReadValue(ref timeToOpen, data, "tTO");
            ReadValue(ref minCoins, data, "minCs");
            ReadValue(ref maxCoins, data, "maxCs");
            ReadValue(ref minGems, data, "minGs");
            ReadValue(ref maxGems, data, "maxGs");
            ReadValue(ref amountOfCards, data, "aOCs");
            ReadValue(ref skipCost, data, "sC");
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

        // The call comes after the full rebuild, so the list is complete by then; when the manager
        // is null, only the list changes.
        if (Main.MetagameManager != null)
        {
            Main.MetagameManager.UpdateChestData();
        }
    }

    public cData GetData(string type)
    {
        for(int i = 0; i < m_Data.Count; i++)
        {
            // The comparison ignores case and the first match wins; an unknown type returns null.
            if (string.Equals(m_Data[i].type.value, type, System.StringComparison.OrdinalIgnoreCase)) { return m_Data[i]; }
        }

        return null;
    }
}
