/*
 * Rebuilds m_Data from a JSON array of difficulty-pattern rows, each with a number and up to eight
 * set values. Afterwards, if Main.TweakablesManager is present, it is asked to refresh its track
 * difficulty data. GetData finds a row by its raw number, and UpdateData then lays that row's sets
 * over a track's pattern list, position by position.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;

using I2.Loc.SimpleJSON;

public class cCDNTrackDifficultyPattern : cCDNData
{
    [System.Serializable]
    public class cData : cCDNDataConverter
    {
        public cCDNDataConverter.intValue number;
        public cCDNDataConverter.intValue set1;
        public cCDNDataConverter.intValue set2;
        public cCDNDataConverter.intValue set3;
        public cCDNDataConverter.intValue set4;
        public cCDNDataConverter.intValue set5;
        public cCDNDataConverter.intValue set6;
        public cCDNDataConverter.intValue set7;
        public cCDNDataConverter.intValue set8;

        public cData(JSONNode data)
        {
            ReadValue(ref number, data, "n");
            ReadValue(ref set1, data, "s1");
            ReadValue(ref set2, data, "s2");
            ReadValue(ref set3, data, "s3");
            ReadValue(ref set4, data, "s4");
            ReadValue(ref set5, data, "s5");
            ReadValue(ref set6, data, "s6");
            ReadValue(ref set7, data, "s7");
            ReadValue(ref set8, data, "s8");
        }

        /// <summary>
        /// Writes set1 to set8 into the first eight slots of track.m_Pattern, using each slot's
        /// current value as the default. A pattern five entries long takes only set1 to set5, and
        /// slots past the eighth are never touched. If set3 was not read, slot 2 keeps its old
        /// value; with the local-only flag on, every slot keeps its old value.
        /// </summary>
        public void UpdateData(cTrackManager.sTrackDifficultyPattern track)
        {
            if (track.m_Pattern.Count > 0)
            {
                // The value goes through a local copy because a list element cannot be passed by
                // ref; the result is then written back.
                int value = track.m_Pattern[0];
                set1.GetValue(ref value);
                track.m_Pattern[0] = value;
            }
            if (track.m_Pattern.Count > 1)
            {
                int value = track.m_Pattern[1];
                set2.GetValue(ref value);
                track.m_Pattern[1] = value;
            }
            if (track.m_Pattern.Count > 2)
            {
                int value = track.m_Pattern[2];
                set3.GetValue(ref value);
                track.m_Pattern[2] = value;
            }
            if (track.m_Pattern.Count > 3)
            {
                int value = track.m_Pattern[3];
                set4.GetValue(ref value);
                track.m_Pattern[3] = value;
            }
            if (track.m_Pattern.Count > 4)
            {
                int value = track.m_Pattern[4];
                set5.GetValue(ref value);
                track.m_Pattern[4] = value;
            }
            if (track.m_Pattern.Count > 5)
            {
                int value = track.m_Pattern[5];
                set6.GetValue(ref value);
                track.m_Pattern[5] = value;
            }
            if (track.m_Pattern.Count > 6)
            {
                int value = track.m_Pattern[6];
                set7.GetValue(ref value);
                track.m_Pattern[6] = value;
            }
            if (track.m_Pattern.Count > 7)
            {
                int value = track.m_Pattern[7];
                set8.GetValue(ref value);
                track.m_Pattern[7] = value;
            }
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
            Main.TweakablesManager.UpdateTrackDifficultyData();
        }
    }

    public cData GetData(int number)
    {
        for (int i = 0; i < m_Data.Count; ++i)
        {
            // Uses the raw stored number and bypasses GetValue, so rows missing "n" read as 0 and
            // the local-only flag does not affect the lookup.
            if (m_Data[i].number.value == number)
            {
                return m_Data[i];
            }
        }
        return null;
    }
}
