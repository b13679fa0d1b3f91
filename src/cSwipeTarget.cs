/*
 * Enables swiping on Main.InputManager each time OnPointerDown is called.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class cSwipeTarget : MonoBehaviour
{
    public void OnPointerDown ()
	{
        Main.InputManager.m_bSwipeEnabled = true;
    }
}
