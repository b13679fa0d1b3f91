/*
 * Asset holding a list of multiplayer display names, each paired with a country code.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class cMultiplayerNames : ScriptableObject
{
    #region StructsAndEnums

    [Serializable]
    public struct sMultiplayerName
    {
        public string name;
        public string countryCode;
    }
    #endregion

    #region MemberVars

    public List<sMultiplayerName> m_MultiplayerNames = new List<sMultiplayerName>();

    #endregion
}
