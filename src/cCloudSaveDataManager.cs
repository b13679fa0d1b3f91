/*
 * Reads the backend's JSON replies to cloud save uploads and holds the state for settling a
 * conflict between local and backend save data. OnResponse records code 200 as acknowledged; for
 * 406 or 409 it caches the reply's "u" user data as text and clears any earlier choice, so
 * IsWaitingForSaveDataConflictPopup reports true until UserStateRestored puts the code back to
 * 200. UseLocalSaveData or UseBackEndSaveData records the choice, and GetCloudData reads gems and
 * coins from the cached data so both sides can be shown.
 */
using System.Collections.Generic;

using MiniJSON;


using UnityEngine;

public class cCloudSaveDataManager : MonoBehaviour
{
    public const int RESPONSE_CODE_200 = 200;
    public const int RESPONSE_CODE_406 = 406;
    public const int RESPONSE_CODE_409 = 409;

    private bool m_bUseBackEndData = false;
    private bool m_bUserChoiceConfirmed = false;

    private string m_BackEndRestoreData = string.Empty;
    private int m_nResponseCode = RESPONSE_CODE_200;

    /// <summary>
    /// Cleared at the start of every OnResponse, including replies that are then ignored.
    /// </summary>
    public bool ResponseExpected { get; set; }

    public bool PayloadAcknowledged { get; set; }

    private void Awake()
    {
        Main.CloudSaveDataManager = this;
        Main.ClassInitialised( this );
    }

    public void OnResponse( int httpCode, string response )
    {
        ResponseExpected = false;

        // Returns before anything else is read, so cached conflict state is untouched.
        if( httpCode == 0 )
        {
            //httpCode = 0 when any exception is thrown so we ignore the response
            return;
        }

        if( string.IsNullOrEmpty( response ) )
        {
            Debug.LogError( "[Cloud save data] There response string is null or empty! Will get ignored..." );
            return;
        }

        Dictionary<string, object> JSONResponse = Json.Deserialize( response ) as Dictionary<string, object>;

        if( JSONResponse == null )
        {
            Debug.LogError( "[Cloud save data] Unable to parse cloud save data response json! Full response: " + response );
            return;
        }

        bool hasResponsecode = JSONResponse.ContainsKey( "responseCode" );

        bool hasUserData = JSONResponse.ContainsKey( "u" );

        // Only a body with neither responseCode nor "u" whose "success" parses as false takes this
        // warning path; a true or unparsable value falls through to the missing-responseCode error
        // below.
        if( !hasResponsecode && !hasUserData && JSONResponse.ContainsKey( "success" ) )
        {
            bool success = true;

            if( bool.TryParse( JSONResponse[ "success" ].ToString(), out success ) && !success )
            {
                Debug.LogWarning( "[Cloud save data] Unable to get user state from back end, this warning can be ignored if the device is offline. Full response: " + response );
                return;
            }
        }

        if( !hasResponsecode )
        {
            Debug.LogError( "[Cloud save data] Response doesn't contain responseCode! Full response: " + response );
            return;
        }

        int responseCode = 0;

        // A responseCode that does not parse as an int is dropped with no log.
        if( int.TryParse( JSONResponse[ "responseCode" ].ToString(), out responseCode ) )
        {
            // the response completed the processing of the sent save data
            if( responseCode == RESPONSE_CODE_200 )
            {
                // Setting 200 also ends any pending conflict for
                // IsWaitingForSaveDataConflictPopup, though cached data and choice are left as
                // they were.
                PayloadAcknowledged = true;
                m_nResponseCode = responseCode;
            }
            else
            {
                // Non-200 replies lacking "u" are dropped before the code is checked, leaving
                // earlier state in place.
                if( !hasUserData )
                {
                    Debug.LogError( "[Cloud save data] Response doesn't contain user data! Full response: " + response );
                    return;
                }

                // show the load/save popup
                if( responseCode == RESPONSE_CODE_406 )
                {
                    // cache these so they can be processed after player has made option choice
                    m_bUserChoiceConfirmed = false;
                    // Re-serialized to text so GetCloudData can parse it later with a different
                    // JSON parser.
                    m_BackEndRestoreData = Json.Serialize( JSONResponse[ "u" ] );
                }

                if( responseCode == RESPONSE_CODE_409 )
                {
                    // cache these so they can be processed after player has made option choice
                    m_bUserChoiceConfirmed = false;
                    m_BackEndRestoreData = Json.Serialize( JSONResponse[ "u" ] );
                }

                // Unknown codes are ignored, so any conflict that is already pending stays pending.
                if( responseCode != RESPONSE_CODE_406 && responseCode != RESPONSE_CODE_409 )
                {
                    Debug.LogError( "[Cloud save data] Unsupported response code: " + responseCode + ", response ignored" );
                    return;
                }

                // Reached only for 406 or 409.
                m_nResponseCode = responseCode;
            }
        }
    }

    public string GetBackEndData()
    {
        return m_BackEndRestoreData;
    }

    public bool ShouldUseBackEndData()
    {
        return m_bUseBackEndData;
    }

    public void UseLocalSaveData()
    {
        m_bUseBackEndData = false;
        m_bUserChoiceConfirmed = true;
    }

    public void UseBackEndSaveData()
    {
        m_bUseBackEndData = true;
        m_bUserChoiceConfirmed = true;
    }

    public bool IsUserChoiceConfirmed()
    {
        return m_bUserChoiceConfirmed;
    }

    public int GetResponseCode()
    {
        return m_nResponseCode;
    }

    public bool IsWaitingForSaveDataConflictPopup()
    {
        return ( m_nResponseCode != RESPONSE_CODE_200 );
    }

    /// <summary>
    /// Clears the cached data, the choice and the code; m_bUseBackEndData keeps its last value.
    /// </summary>
    public void UserStateRestored()
    {
        m_bUserChoiceConfirmed = false;
        m_BackEndRestoreData = string.Empty;
        m_nResponseCode = RESPONSE_CODE_200;
    }


    // shows cloud vs local coins on the save data dialog
    public void GetCloudData( out int cloudCoins, out int cloudGems )
    {
        I2.Loc.SimpleJSON.JSONNode data = I2.Loc.SimpleJSON.JSON.Parse( m_BackEndRestoreData );

        {
            int value;
            // When parsing fails, TryParse sets value to 0, so after the logged error 0 is
            // reported; "gs" feeds gems and "cs" below feeds coins.
            if( !int.TryParse( data[ "gs" ].Value, out value ) )
            {
                Debug.LogError( "[Cloud save data] Unable to read -gs- from jSON save data file, value read: " + data[ "gs" ].Value );
            }

            cloudGems = value;
        }

        {
            int value;
            if( !int.TryParse( data[ "cs" ].Value, out value ) )
            {
                Debug.LogError( "[Cloud save data] Unable to read -cs- from jSON save data file, value read: " + data[ "cs" ].Value );
            }

            cloudCoins = value;
        }
    }
}
