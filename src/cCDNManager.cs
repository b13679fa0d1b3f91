/*
 * Finds the per-type CDN data components on its own GameObject and keeps a JSON array of entries,
 * each naming a type and a URL, that drives their downloads. At Start the array is read from a
 * bundled resource and then from saved remote data, and every data component loads its local
 * configuration. UpdateConfigurations is the later step: without a download error it takes the
 * array from VALVATOR and saves it, then starts one download per entry and asks the metagame and
 * tweakables managers to rebuild their data.
 */
using I2.Loc.SimpleJSON;

using UnityEngine;

public class cCDNManager : MonoBehaviour
{
    [HideInInspector]
    public cCDNChestsLoot ChestsLoot;

    [HideInInspector]
    public cCDNIslandUpgrades IslandUpgrades;

    [HideInInspector]
    public cCDNUpgradeLevels UpgradeLevels;

    [HideInInspector]
    public cCDNDecksConfiguration DecksConfiguration;

    [HideInInspector]
    public cCDNAiBehaviour AIBehaviour;

    [HideInInspector]
    public cCDNTrackDifficultyPattern TrackDifficultyPattern;

    [HideInInspector]
    public cCDNJetskiAbilities JetskiAbilities;

    [HideInInspector]
    public cCDNJetskiStats JetskiStats;

    [HideInInspector]
    public cCDNDailyPlayRewards DailyPlayRewards;

    [HideInInspector]
    public cCDNJetskiAwards JetskiAwards;

    private cCDNData[] m_CDNDatas;

    /// <summary>
    /// Replaced only by text that parses to a JSON array, so bad or empty input keeps the previous
    /// value.
    /// </summary>
    private JSONNode m_URLConfiguration;

    public bool m_OnlyUseLocalConfigurations = true;

    private void Awake()
    {
        Main.CDNManager = this;

        Main.ClassInitialised( this );

        ChestsLoot = GetComponent<cCDNChestsLoot>();
        IslandUpgrades = GetComponent<cCDNIslandUpgrades>();
        UpgradeLevels = GetComponent<cCDNUpgradeLevels>();
        DecksConfiguration = GetComponent<cCDNDecksConfiguration>();
        AIBehaviour = GetComponent<cCDNAiBehaviour>();
        TrackDifficultyPattern = GetComponent<cCDNTrackDifficultyPattern>();
        JetskiAbilities = GetComponent<cCDNJetskiAbilities>();
        JetskiStats = GetComponent<cCDNJetskiStats>();
        DailyPlayRewards = GetComponent<cCDNDailyPlayRewards>();
        JetskiAwards = GetComponent<cCDNJetskiAwards>();

        m_CDNDatas = GetComponents<cCDNData>();

        // Overrides the inspector value with false on every Awake.
        m_OnlyUseLocalConfigurations = false;
    }

    private void Start()
    {
        LoadConfigurations();
    }

    private void LoadConfigurations()
    {
        TextAsset configuration = Resources.Load<TextAsset>( "Configurations/CDNConfiguration" );

        if( configuration != null )
        {
            ProcessCDNURLConfiguration( configuration.text, false );
        }

        // Processed after the bundled resource, so a valid saved configuration replaces the
        // bundled one.
        string saveDataConfiguration = Main.SaveDataComponentRemoteData.GetSaveData().GetCDNURLConfiguration();
        ProcessCDNURLConfiguration( saveDataConfiguration, false );

        // Reset the configurations to default first as they may not be downloaded of the network is not available
        for( int index = 0; index < m_CDNDatas.Length; index++ )
        {
            // Runs for every component whatever the URL array holds, so each has a configuration
            // before any download is started.
            m_CDNDatas[index].LoadConfiguration();
        }
    }

    /// <summary>
    /// With downloadError true the string stays empty and ProcessCDNURLConfiguration returns at
    /// once, so DownloadConfigurations uses the array already held from Start or an earlier call;
    /// the manager update calls below run in both cases.
    /// </summary>
    public void UpdateConfigurations( bool downloadError )
    {
        string cdnItemsConfiguration = string.Empty;

        if( !downloadError )
        {
            cdnItemsConfiguration = VALVATOR.getCDNItemsConfiguration();
        }

        ProcessCDNURLConfiguration( cdnItemsConfiguration, !downloadError );

        DownloadConfigurations();

        // Make sure the metagame correctly initialises from the downloaded data
        Main.MetagameManager.UpdateChestData();
        Main.TweakablesManager.UpdateIslandData();
        Main.TweakablesManager.UpdateTrackDifficultyData();
        Main.MetagameManager.GetJetskiData().UpdateUpgradeLevels();
        Main.MetagameManager.GetJetskiData().UpdateAbilityModifiers();
        Main.MetagameManager.GetJetskiData().UpdateJetskiStats();
    }

    /// <summary>
    /// Rejects null or empty text, text that fails to parse and JSON that is not an array; only
    /// accepted text is stored, and it is persisted only when save is true.
    /// </summary>
    private void ProcessCDNURLConfiguration( string configuration, bool save )
    {
        if( string.IsNullOrEmpty( configuration ) )
        {
            return;
        }

        JSONNode cdnConfigurationsNode = JSON.Parse( configuration );

        if( cdnConfigurationsNode == null )
        {
            Debug.LogError( "Parsing CDN Items Configuration failed..." );

            return;
        }

        Debug.Log( "CDN Items Configuration:\n\n" + configuration );

        JSONArray cdnConfigurationsArray = cdnConfigurationsNode.AsArray;

        if( cdnConfigurationsArray == null )
        {
            return;
        }

        m_URLConfiguration = cdnConfigurationsNode;

        if( save )
        {
            Main.SaveDataComponentRemoteData.GetSaveData().SetCDNURLConfiguration( configuration );
        }
    }

    private void DownloadConfigurations()
    {
        if( m_URLConfiguration != null )
        {
            JSONArray cdnConfigurationsArray = m_URLConfiguration.AsArray;

            if( cdnConfigurationsArray != null )
            {
                for( int index = 0; index < cdnConfigurationsArray.Count; index++ )
                {
                    DownloadCDNConfiguration( cdnConfigurationsArray[index] );
                }
            }
        }
    }

    private void DownloadCDNConfiguration( JSONNode nodeData )
    {
        if( nodeData == null )
        {
            Debug.LogError( "Parsing CDN Items Configuration failed -> nodeData is null" );

            return;
        }

        // An entry whose type matches no component is skipped without a log.
        string type = (string)nodeData["t"];
        string url = (string)nodeData["u"];

        cCDNData cdnData = GetCDNData( type );

        if( cdnData != null )
        {
            cdnData.Download( url );
        }
    }

    /// <summary>
    /// Linear search; the first component whose IsType accepts the string is used.
    /// </summary>
    private cCDNData GetCDNData( string type )
    {
        for( int index = 0; index < m_CDNDatas.Length; index++ )
        {
            if( m_CDNDatas[index].IsType( type ) )
            {
                return m_CDNDatas[index];
            }
        }

        return null;
    }
}
