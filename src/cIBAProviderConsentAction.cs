/*
 * Holds a button's callback plus the row index and provider id its handler reads.
 */
using System;
using UnityEngine;

public class cIBAProviderConsentAction : MonoBehaviour
{
    public Action<cIBAProviderConsentAction> m_Action;
    public int m_GrandChildIndex;
    public string m_ProviderId;
}
