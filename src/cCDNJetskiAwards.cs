/*
 * Rebuilds m_Data from a JSON array of award rows, each pairing an unlock group with a card count.
 * When both exist, the jetski data held by Main.MetagameManager then refreshes its awards.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;

using I2.Loc.SimpleJSON;

public class cCDNJetskiAwards : cCDNData
{
    [System.Serializable]
    public class cData : cCDNDataConverter
    {
        public cCDNDataConverter.intValue unlockGroup;
        public cCDNDataConverter.intValue cardsPerJetski;

        public cData(JSONNode data)
        {
            ReadValue(ref unlockGroup, data, "uG");
            ReadValue(ref cardsPerJetski, data, "cPJ");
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
            Main.MetagameManager.GetJetskiData().UpdateJetskiAwards();
        }
    }
    
    public cData GetData(int unlockGroup)
    {
        for (int i = 0; i < m_Data.Count; ++i)
        {
            // group stays -1 when the row's value was not read or local-only configuration is on.
            // Such a row therefore matches only a request for group -1.
            int group = -1;
            m_Data[i].unlockGroup.GetValue(ref group);
            if (group == unlockGroup)
            {
                return m_Data[i];
            }
        }
        return null;
    }
}
