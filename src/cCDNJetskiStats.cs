/*
 * Rebuilds m_Data from a JSON array of jetski rows, each reading an index, a drop-rate deck, a
 * name, a rarity, an ability and five numeric lists. When both exist, the jetski data held by
 * Main.MetagameManager then refreshes its stats. GetData finds a row by turning its stored index
 * text into an Enums.eJetski value.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;

using I2.Loc.SimpleJSON;

public class cCDNJetskiStats : cCDNData
{
    [System.Serializable]
    public class cData : cCDNDataConverter
    {
        public cCDNDataConverter.enumValue jetskiIndex;
        public cCDNDataConverter.intValue dropRateDeck;
        public cCDNDataConverter.stringValue name;
        public cCDNDataConverter.enumValue rarity;
        public cCDNDataConverter.enumValue ability;
        public cCDNDataConverter.floatList speeds;
        public cCDNDataConverter.floatList accelerations;
        public cCDNDataConverter.intList AIWeights;

        /// <summary>
        /// Read from their own keys rather than computed from speeds and accelerations in this
        /// class.
        /// </summary>
        public cCDNDataConverter.floatList normalisedSpeeds;
        public cCDNDataConverter.floatList normalisedAccelerations;

        public cData(JSONNode data)
        {
            ReadValue(ref jetskiIndex, data, "jI");
            ReadValue(ref dropRateDeck, data, "dRD");
            ReadValue(ref name, data, "n");
            ReadValue(ref rarity, data, "r");
            ReadValue(ref ability, data, "a");
            ReadValues(ref speeds, data, "ss");
            ReadValues(ref accelerations, data, "as");
            ReadValues(ref AIWeights, data, "AIWs");
            ReadValues(ref normalisedSpeeds, data, "nSs");
            ReadValues(ref normalisedAccelerations, data, "nAs");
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
            Main.MetagameManager.GetJetskiData().UpdateJetskiStats();
        }
    }

    public cData GetData(Enums.eJetski jetski)
    {
        for (int i = 0; i < m_Data.Count; ++i)
        {
            // NOT_SET remains when the row's text names no eJetski member, was not read, or
            // local-only configuration is on. Asking for NOT_SET therefore returns the first such
            // row.
            Enums.eJetski data = Enums.eJetski.NOT_SET;
            m_Data[i].jetskiIndex.GetValue(ref data);
            if (data == jetski)
            {
                return m_Data[i];
            }
        }
        return null;
    }
}
