/*
 * Keeps tables from character and jetski enum values to their prefabs, and pools inactive
 * instances of both so they can be handed out again instead of being instantiated. Awake fills the
 * jetski table from Main.MetagameManager's setups, so that manager must already be linked. It
 * fills the character table from the inspector array, collecting purchase ID stems of premium
 * characters, and stores localized names. The get-from-pool methods reuse a pooled instance of the
 * requested type or instantiate the prefab, and the return methods deactivate an instance,
 * reparent it under this object and add it back to the pool.
 */
using System.Collections.Generic;

using I2.Loc;

using UnityEngine;

public class cCharacterManager : MonoBehaviour
{
    public cCharacter[] m_Characters;

    private Dictionary<Enums.eCharacter, string> m_CharacterNames;
    public Dictionary<Enums.eCharacter, cCharacter> m_CharacterPool = new Dictionary<Enums.eCharacter, cCharacter>();
    private List<cCharacter> m_CharacterInstances = new List<cCharacter>();

    public Dictionary<Enums.eJetski, cJetski> m_JetskiPool = new Dictionary<Enums.eJetski, cJetski>();
    private List<cJetski> m_JetskiInstances = new List<cJetski>();

    public List<string> m_PurchaseIDStems = new List<string>();

    private void Awake()
    {
        // link to Main:
        Main.CharacterManager = this;

        Main.ClassInitialised( this );

        // Pool jetskis
        int jetskiCount = 27;
        // Covers enum values 0 through 26 in order; the count is fixed here, not read from the
        // enum.
        for( int j = 0; j < jetskiCount; j++ )
        {
            cJetskiData.cJetskiSetup jetskiSetup = Main.MetagameManager.GetJetskiSetup( (Enums.eJetski)j );
            cJetski newJetski = jetskiSetup.m_JetskiPrefab;

            // Sets the type on the prefab component itself, and GetJetskiFromPool matches pooled
            // instances on this field.
            newJetski.m_Type = jetskiSetup.m_Type;
            // Dictionary.Add throws if two setups report the same type.
            m_JetskiPool.Add( jetskiSetup.m_Type, newJetski );
        }

        // Pool Characters
        for( int i = 0; i < m_Characters.Length; i++ )
        {
            // Add throws if two array entries use the same character value.
            m_CharacterPool.Add( m_Characters[i].m_Character, m_Characters[i] );

            if( m_Characters[i].IsPremium() )
            {
                m_PurchaseIDStems.Add( m_Characters[i].m_PurchaseIDStem );
            }
        }

        // Names are looked up once here and stored; GetCharacterName returns these stored strings.
        m_CharacterNames = new Dictionary<Enums.eCharacter, string>
                           {
                             { Enums.eCharacter.TOM, ScriptLocalization.Get("Characters/tom", false, 0, true, false, null, null) },
                             { Enums.eCharacter.ANGELA, ScriptLocalization.Get("Characters/angela", false, 0, true, false, null, null) },
                             { Enums.eCharacter.HANK, ScriptLocalization.Get("Characters/hank", false, 0, true, false, null, null) },
                             { Enums.eCharacter.GINGER, ScriptLocalization.Get("Characters/ginger", false, 0, true, false, null, null) },
                             { Enums.eCharacter.BEN, ScriptLocalization.Get("Characters/ben", false, 0, true, false, null, null) },
                             { Enums.eCharacter.HANK_KUNG_FU, ScriptLocalization.Get("Characters/Kungfu", false, 0, true, false, null, null) },
                             { Enums.eCharacter.ANGELA_PRINCESS, ScriptLocalization.Get("Characters/princess", false, 0, true, false, null, null) },
                             { Enums.eCharacter.BEN_IRON, ScriptLocalization.Get("Characters/IronBen", false, 0, true, false, null, null) }
                           };
    }

    /// <summary>
    /// Characters missing from the table log an error and yield an empty string; with FixForRTL
    /// true the stored name is passed through LocalizationManager.FixRTL_IfNeeded first.
    /// </summary>
    public string GetCharacterName( Enums.eCharacter character, bool FixForRTL = true )
    {
        if( m_CharacterNames.ContainsKey( character ) )
        {
            if( FixForRTL )
            {
                return LocalizationManager.FixRTL_IfNeeded( m_CharacterNames[character] );
            }

            return m_CharacterNames[character];
        }
        else
        {
            Debug.LogError( "Unknown character " + character.ToString() );
            return string.Empty;
        }
    }


    #region character data funcs

    //
    // Returns the ResourceData for this character
    //
    public cCharacter GetCharacterData( Enums.eCharacter character )
    {
        // The indexer throws KeyNotFoundException for a character not in m_Characters.
        return m_CharacterPool[character];
    }

    //
    // Returns the character instance from the pool
    // either by using an existing instance, or creating a new one
    //
    public cCharacter GetCharacterFromPool( Enums.eCharacter character )
    {
        // Takes the first pooled instance of that character and removes it from the pool; a reused
        // instance comes back inactive and parented under this object, as ReturnCharacterToPool
        // left it.
        cCharacter charObj = null;

        int poolCount = m_CharacterInstances.Count;
        for( int i = 0; i < poolCount; i++ )
        {
            if( m_CharacterInstances[i].m_Character == character )
            {
                charObj = m_CharacterInstances[i];
                m_CharacterInstances.RemoveAt( i );
                break;
            }
        }

        if( charObj == null )
        {
            charObj = GameObject.Instantiate( m_CharacterPool[character].gameObject ).GetComponent<cCharacter>();
        }

        return charObj;
    }

    //
    // Returns the instance to the pool
    //
    public void ReturnCharacterToPool( cCharacter character )
    {
        character.transform.SetParent( transform );
        character.gameObject.SetActive( false );

        m_CharacterInstances.Add( character );
    }

    #endregion

    public Sprite GetCharacterIcon( Enums.eCharacter character )
    {
        return m_CharacterPool[character].m_Icon;
    }

    public cJetski GetJetskiData( Enums.eJetski jetski )
    {
        return m_JetskiPool[jetski];
    }

    public cJetski GetJetskiFromPool( Enums.eJetski jetski )
    {
        // Both values share the JETSKI_1 prefab and pooled instances.
        if( jetski == Enums.eJetski.JETSKI_1_SUPER_SLOW )
        {
            jetski = Enums.eJetski.JETSKI_1;
        }

        cJetski jetskiObj = null;

        int poolCount = m_JetskiInstances.Count;
        for( int i = 0; i < poolCount; i++ )
        {
            if( m_JetskiInstances[i].m_Type == jetski )
            {
                jetskiObj = m_JetskiInstances[i];
                m_JetskiInstances.RemoveAt( i );
                break;
            }
        }

        if( jetskiObj == null )
        {
            jetskiObj = GameObject.Instantiate( m_JetskiPool[jetski].gameObject ).GetComponent<cJetski>();
        }

        return jetskiObj;
    }

    public void ReturnJetskiToPool( cJetski jetski )
    {
        // Unity objects that have been destroyed compare equal to null, so such a jetski, or one
        // returned while this manager is gone, is not pooled.
        if( jetski != null && jetski.gameObject != null && transform != null )
        {
            jetski.ReturnEffects();

            // Restores opacity 1 and whiteness 0 so a reused jetski does not keep the look it had
            // when returned.
            jetski.SetMaterialOpacity( 1.0f );
            jetski.SetMaterialWhiteness( 0.0f );

            jetski.transform.SetParent( transform );
            jetski.gameObject.SetActive( false );

            m_JetskiInstances.Add( jetski );
        }
    }
}
