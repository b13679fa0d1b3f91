/*
 * Turns a JSON array of deck rows into cData entries, each reading an id and six card counts by
 * short keys, and looks rows up by id. OnDataChanged clears and rebuilds m_Data on every call, so
 * earlier rows never survive an update.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;

using I2.Loc.SimpleJSON;

public class cCDNDecksConfiguration : cCDNData
{
    [System.Serializable]
    public class cData : cCDNDataConverter
    {
        public cCDNDataConverter.intValue id;
        public cCDNDataConverter.intValue duplicateCommons;
        public cCDNDataConverter.intValue duplicateRares;
        public cCDNDataConverter.intValue duplicateEpics;
        public cCDNDataConverter.intValue newCommons;
        public cCDNDataConverter.intValue newRares;
        public cCDNDataConverter.intValue newEpics;

        public cData(JSONNode data)
        {
            ReadValue(ref id, data, "id");
            ReadValue(ref duplicateCommons, data, "dCs");
            ReadValue(ref duplicateRares, data, "dRs");
            ReadValue(ref duplicateEpics, data, "dEs");
            ReadValue(ref newCommons, data, "nCs");
            ReadValue(ref newRares, data, "nRs");
            ReadValue(ref newEpics, data, "nEs");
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
    }

    public cData GetData(int deckIndex)
    {
        for (int i = 0; i < m_Data.Count; ++i)
        {
            // Compares the raw id value and bypasses GetValue, so the local-only flag is not
            // applied here, and a row without an id reads as 0.
            if (m_Data[i].id.value == deckIndex)
            {
                return m_Data[i];
            }
        }
        return null;
    }
}
