/*
 * Base component for one remote configuration type. It takes a JSON array from the saved data or
 * from a web download, checks it, and passes it to a subclass's OnDataChanged. Downloaded text
 * that parses is stored under the m_Type index, so the next LoadConfiguration replays it.
 */
using SimpleJSON = I2.Loc.SimpleJSON;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class cCDNData : MonoBehaviour
{
    public enum eType
    {
        JETSKI2_CHESTS_LOOT,
        JETSKI2_ISLAND_UPGRADES,
        JETSKI2_UPGRADE_LEVELS,
        JETSKI2_DECKS_CONFIGURATION,
        JETSKI2_AI_BEHAVIOUR,
        JETSKI2_TRACK_DIFFICULTY_PATTERN,
        JETSKI2_JETSKI_ABILITIES,
        JETSKI2_JETSKI_STATS,
        JETSKI2_DAILY_PLAY_REWARDS,
        JETSKI2_JETSKI_AWARDS
    }

    public eType m_Type;

    public bool IsType(string type)
    {
        // Exact, case-sensitive match against the enum name, for example JETSKI2_CHESTS_LOOT.
        return string.Equals(type, m_Type.ToString());
    }

    public void LoadConfiguration()
    {
        string configuration = Main.SaveDataComponentRemoteData.GetSaveData().GetCDNConfiguration((int)m_Type);
        // Text read from saved data is not written back.
        ProcessConfiguration(configuration, false);
    }

    public void Download(string address)
    {
        StartCoroutine(DoDownload(address));
    }

    private IEnumerator DoDownload(string address)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(address))
        {
            yield return www.Send();

            // On a network or HTTP error the coroutine ends silently and the current data stays.
            if (www.isNetworkError || www.isHttpError) { yield break; }

            ProcessConfiguration(www.downloadHandler.text, true);
        }
    }

    private void ProcessConfiguration(string configuration, bool save)
    {
        // Empty or null text leaves the current data unchanged.
        if (string.IsNullOrEmpty(configuration)) { return; }

        SimpleJSON.JSONNode data = SimpleJSON.JSON.Parse(configuration);
        if (data == null) { Debug.LogError("Parsing CDN configurations failed, there is no data [null]."); return; }

        SimpleJSON.JSONArray array = data.AsArray;
        if (array == null) { Debug.LogError("Parsing CDN configurations failed, JSON is not an Array."); return; }

        Debug.Log("CDN Configuration " + m_Type + "\n\n" + configuration);

        OnDataChanged(array);

        // Saving happens only after parsing succeeds, so empty or invalid text never replaces the
        // stored configuration.
        if (save) { Main.SaveDataComponentRemoteData.GetSaveData().SetCDNConfiguration((int)m_Type, configuration); }
    }

    protected virtual void OnDataChanged(SimpleJSON.JSONArray data)
    {
    }
}
