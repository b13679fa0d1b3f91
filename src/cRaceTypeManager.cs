/*
 * Holds a designer-edited list of race type entries and answers lookups by enum for the localized
 * title and description, the icon and the chequered-flag look. When an enum has no entry, the
 * lookups fall back to an empty string, null, white or unit tiling. SetupNextRaceType picks the
 * next special race type at random from those the save data reports unused, saves the pick, and
 * refills the pool when it runs dry. Length and coin multipliers come from tweakable values. Name
 * textures are read from the texture generation manager by enum index.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------------------------------------------

[System.Serializable]
public class cRaceType
{
/// <summary>
/// Key matched by GetRaceType; if two entries share a type, the first one in m_RaceTypes wins.
/// </summary>
public Enums.eRaceTypes		m_Type;
public Sprite				m_Icon;

/// <summary>
/// Stores a localization term key, resolved to display text only when GetRaceTypeTitle or
/// GetRaceTypeDescription is called.
/// </summary>
[I2.Loc.TermsPopup( "" )]
public string				m_Title;
[I2.Loc.TermsPopup( "" )]
public string				m_Description;

public Texture2D			m_ChequeredFlagTexture;
/// <summary>
/// These defaults match the fallbacks the getters return when a type has no entry, so a missing
/// entry and an untouched one look the same.
/// </summary>
public Color				m_ChequeredFlagTint = Color.white;
public Vector2				m_ChequeredFlagTile = Vector2.one;
}

//--------------------------------------------------------------------------------------------------

public class cRaceTypeManager : MonoBehaviour
{
public List< cRaceType >		m_RaceTypes = new List< cRaceType >();


/// <summary>
/// Scratch list reused by SetupNextRaceType so each call doesn't allocate; the capacity of 6 is
/// only initial and it grows if more types come back.
/// </summary>
private List< Enums.eRaceTypes >m_ValidTypes = new List< Enums.eRaceTypes >( 6 );

//-----------------------------------------------
void Awake()
{
// Registered in the Main static registry during Awake so other managers can reach it through Main.
Main.RaceTypeManager = this;
Main.ClassInitialised( this );
}


//--------------------------------------------------------------------------------------------------
public bool SetupNextRaceType( bool force = false )
{
// Cleared first so that a call which isn't forced leaves it empty, falls through to return false
// and keeps the pending NextRaceType.
m_ValidTypes.Clear();

// A new pick is made only when the pending type is NORMAL or enough normal races have passed; with
// a threshold of 3, counts 0 to 2 keep the pending type and return false.
if( force == false ) {
	if( Main.SaveDataPlayer.NextRaceType == Enums.eRaceTypes.NORMAL ) {
		force = true;
	}
	else if( Main.SaveDataPlayer.RacesSinceNonNormalRaceType >= Main.TweakablesManager.m_NormalRacesBeforeRaceType ) {
		force = true;
	}
}

if( force == true ) {
	Main.SaveDataPlayer.GetUnusedRaceTypes( ref m_ValidTypes );

	// Once every type has been used, the used set is reset and the pool rebuilt without the type
	// just pending, so the same type can't be picked twice in a row across the reset.
	if( m_ValidTypes.Count == 0 ) {
		Main.SaveDataPlayer.ResetRaceTypesUsed();
		Main.SaveDataPlayer.GetUnusedRaceTypes( ref m_ValidTypes );

		if( m_ValidTypes.Contains( Main.SaveDataPlayer.NextRaceType ) ) {
			m_ValidTypes.Remove( Main.SaveDataPlayer.NextRaceType );
		}
	}
}


if( m_ValidTypes.Count > 0 ) {
	// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
	// Count-1.
	Enums.eRaceTypes raceType = m_ValidTypes[ Random.Range( 0, m_ValidTypes.Count ) ];

	Main.SaveDataPlayer.NextRaceType = raceType;
	// Saved at once so the pick survives a restart.
	Main.SaveDataManager.SaveGame();

	return true;
}

// False means nothing changed: either a new type wasn't due yet, or no type was available even
// after the reset.
return false;
}





//--------------------------------------------------------------------------------------------------
public string GetRaceTypeTitle( Enums.eRaceTypes raceType )
{
// Each getter below goes through this linear search and returns its own fallback when it gets
// null.
cRaceType type = GetRaceType( raceType );

if( type != null ) {
	return I2.Loc.ScriptLocalization.Get( type.m_Title );
}

return string.Empty;
}

//--------------------------------------------------------------------------------------------------
public string GetRaceTypeDescription( Enums.eRaceTypes raceType )
{
cRaceType type = GetRaceType( raceType );

if( type != null ) {
	return I2.Loc.ScriptLocalization.Get( type.m_Description );
}

return string.Empty;
}

//--------------------------------------------------------------------------------------------------
public Sprite GetRaceTypeSprite( Enums.eRaceTypes raceType ) 
{
cRaceType type = GetRaceType( raceType );

if( type != null ) {
	return type.m_Icon;
}

return null;
}

//--------------------------------------------------------------------------------------------------
public Texture2D GetRaceTypeChequeredFlagTexture( Enums.eRaceTypes raceType ) 
{
cRaceType type = GetRaceType( raceType );

if( type != null ) {
	return type.m_ChequeredFlagTexture;
}

return null;
}

//--------------------------------------------------------------------------------------------------
public Color GetRaceTypeChequeredFlagTint( Enums.eRaceTypes raceType ) 
{
cRaceType type = GetRaceType( raceType );

if( type != null ) {
	return type.m_ChequeredFlagTint;
}

return Color.white;
}

//--------------------------------------------------------------------------------------------------
public Vector2 GetRaceTypeChequeredFlagTile( Enums.eRaceTypes raceType ) 
{
cRaceType type = GetRaceType( raceType );

if( type != null ) {
	return type.m_ChequeredFlagTile;
}

return Vector2.one;
}


//--------------------------------------------------------------------------------------------------
public cRaceType GetRaceType( Enums.eRaceTypes raceType )
{
// Scans in list order and returns the first entry whose m_Type matches, or null if none does.
int count = m_RaceTypes.Count;

for( int i = 0; i < count; i++ ) {
	if( m_RaceTypes[ i ].m_Type == raceType ) {
		return m_RaceTypes[ i ];
	}
}

return null;
}



//--------------------------------------------------------------------------------------------------
public float GetTargetTrackLengthMultiplier( Enums.eRaceTypes raceType )
{
switch( raceType )
{
	case Enums.eRaceTypes.MARATHON_MODE:
		return Main.TweakablesManager.m_fMarathonModeLengthMultiplier;
	case Enums.eRaceTypes.SURVIVAL_RACE:
		return Main.TweakablesManager.m_fSurvivalModeLengthMultiplier;
	default:
		return 1.0f;
}
}

//--------------------------------------------------------------------------------------------------
public float GetTargetCoinCountMultiplier( Enums.eRaceTypes raceType )
{
switch( raceType )
{
	case Enums.eRaceTypes.MARATHON_MODE:
		return Main.TweakablesManager.m_fMarathonModeLengthMultiplier;
	case Enums.eRaceTypes.SURVIVAL_RACE:
		return Main.TweakablesManager.m_fSurvivalModeLengthMultiplier;
	default:
		return 1.0f;
}
}


//--------------------------------------------------------------------------------------------------
public Texture2D GetRaceTypeNameTexture( Enums.eRaceTypes raceType )
{
	// The enum value is used directly as a list index, so the texture list must be in enum order;
	// the null and bounds checks return null if the generator is absent or has not produced that
	// index yet.
	int index = (int)raceType;

	if( Main.TexGenManager != null && Main.TexGenManager.m_RaceNameTextures != null && index >= 0 && index < Main.TexGenManager.m_RaceNameTextures.Count ) {
		return Main.TexGenManager.m_RaceNameTextures[ index ];
	}
	
	return null;
}



}//class cRaceTypeManager : MonoBehaviour
