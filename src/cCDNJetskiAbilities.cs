/*
 * Rebuilds m_Data from a JSON array of ability rows, each with a modifier name and two floats,
 * then tells the jetski data held by Main.MetagameManager to refresh its ability modifiers. The
 * refresh is skipped when either the manager or its jetski data is null.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;

using I2.Loc.SimpleJSON;

public class cCDNJetskiAbilities : cCDNData
{
    [System.Serializable]
    public class cData : cCDNDataConverter
    {
        public cCDNDataConverter.stringValue abilityModifier;
        public cCDNDataConverter.floatValue modifier;
        public cCDNDataConverter.floatValue defaultValue;

        public cData(JSONNode data)
        {
            ReadValue(ref abilityModifier, data, "aM");
            ReadValue(ref modifier, data, "m");
            ReadValue(ref defaultValue, data, "dV");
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
            Main.MetagameManager.GetJetskiData().UpdateAbilityModifiers();
        }
    }

    public cData GetData(string abilityModifier)
    {
        for (int i = 0; i < m_Data.Count; ++i)
        {
            // Matches on the raw stored name, ignoring case. When names repeat, the first matching
            // row wins.
            if (String.Equals(m_Data[i].abilityModifier.value, abilityModifier, StringComparison.OrdinalIgnoreCase))
            {
                return m_Data[i];
            }
        }
        return null;
    }
}
