/*
 * Holds the AI behaviour rows of one JSON configuration. The list is rebuilt each time cCDNData
 * hands over a parsed array, and callers look a row up by its aI text.
 */
using SimpleJSON = I2.Loc.SimpleJSON;
using System.Collections.Generic;

public class cCDNAiBehaviour : cCDNData
{
    [System.Serializable]
    public class cData : cCDNDataConverter
    {
        public cCDNDataConverter.stringValue aI;
        public cCDNDataConverter.floatValue destructibleIgnoreProbability;
        public cCDNDataConverter.floatValue indestructibleIgnoreProbability;
        public cCDNDataConverter.floatValue slowdownIgnoreProbability;
        public cCDNDataConverter.floatValue wobbleIgnoreProbability;
        public cCDNDataConverter.floatValue rewardIgnoreProbability;
        public cCDNDataConverter.floatValue powerupIgnoreProbability;

        /// <summary>
        /// Each field is read from a short JSON key: dIP fills destructibleIgnoreProbability, pIP
        /// fills powerupIgnoreProbability, and so on.
        /// </summary>
        public cData(SimpleJSON.JSONNode data)
        {
            ReadValue(ref aI, data, "aI");
            ReadValue(ref destructibleIgnoreProbability, data, "dIP");
            ReadValue(ref indestructibleIgnoreProbability, data, "iIP");
            ReadValue(ref slowdownIgnoreProbability, data, "sIP");
            ReadValue(ref wobbleIgnoreProbability, data, "wIP");
            ReadValue(ref rewardIgnoreProbability, data, "rIP");
            ReadValue(ref powerupIgnoreProbability, data, "pIP");
        }
    }

    public List<cData> m_Data = new List<cData>();

    protected override void OnDataChanged(SimpleJSON.JSONArray data)
    {
        // The list is replaced, not merged, so rows dropped from the new configuration disappear.
        m_Data.Clear();

        for (int i = 0; i < data.Count; i++)
        {
            m_Data.Add(new cData(data[i]));
        }
    }

    public cData GetData(string ai)
    {
        for (int i = 0; i < m_Data.Count; i++)
        {
            // The first match wins and the comparison ignores case, so aggressive matches
            // Aggressive; no match returns null.
            if (string.Equals(m_Data[i].aI.value, ai, System.StringComparison.OrdinalIgnoreCase)) { return m_Data[i]; }
        }

        return null;
    }

}
