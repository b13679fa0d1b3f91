/**
 * cInputManager
 * 
 * Handles tap and swipe input from the player.
 */

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI; 
using System.Collections;
using System.Collections.Generic;
using ElneRex;
using ElneRexData;

public class cInputManager : MonoBehaviour
{


    #region Input Blockers
    /// <summary>
    /// Flags are combined into the int m_InputBlockers, so several systems can block at once and
    /// each clears only its own bit. Values up to 1 &lt;&lt; 7 fall under both masks below, 8 to 15
    /// only under the touch mask, and 16 to 23 only under the event system mask.
    /// </summary>
    public enum InputBlocker
    {
        None            = 0,
        AdFramework     = 1 << 0,
        Tutorial        = 1 << 1,
        Purchasing      = 1 << 2,


        GameTouchInput  = 1 << 8, // For blocking during transitions
        TouchInputNextFrame = 1 << 9, // For cases where the state switches mid-game tap

        GameEventSystem = 1 << 16, // For Title screen -> game transition
    }


    /// <summary>
    /// Bits 0 to 15: while any of AdFramework, Tutorial, Purchasing, GameTouchInput or
    /// TouchInputNextFrame is set, Update skips ProcessActiveFinger.
    /// </summary>
    const int msc_TouchInputMask = 0x0000FFFF;
    /// <summary>
    /// Bits 0 to 7 and 16 to 23: AdFramework, Tutorial, Purchasing and GameEventSystem turn the UI
    /// event system off, but GameTouchInput and TouchInputNextFrame leave it running.
    /// </summary>
    const int msc_EventSystemMask = 0x00FF00FF;
    #endregion

    #region Swipes
    public enum eSwipe
    {
        NONE,
        LEFT,
        RIGHT,
        UP,
        DOWN
    }

    #endregion

    private EventSystem m_EventSystem;
    private StandaloneInputModule m_InputModule;
    public IReceiveInput m_InputReceiver;

    private int m_InputBlockers;

    private float m_InverseScreenHeight;


    Vector2 m_EndPosition = Vector2.zero;
    Vector2 m_StartPosition = Vector2.zero;
    public float m_NormalisedYLimit = 0.9f;

    /// <summary>
    /// -1 means no tracked finger. The touch index is re-found each frame because a finger's index
    /// can shift while its fingerId stays the same.
    /// </summary>
    int m_nActiveFingerID = -1;
    int m_nActiveFingerTouchIndex = -1;

    Vector2 m_ActiveFingerLastPosition;
    /// <summary>
    /// Holds up to m_nMaxFingerPositions recent samples, oldest first, so a swipe is measured from
    /// the oldest kept sample to the newest.
    /// </summary>
    Queue<Vector2> m_ActiveFingerPositions = new Queue<Vector2>();

    int m_nMaxFingerPositions = 10;

    /// <summary>
    /// Set true whenever no finger is down and cleared when GetHorizontalSwipe reports a swipe, so
    /// one continuous touch yields at most one horizontal swipe.
    /// </summary>
    bool m_bLiftedFingerBetweenSwipes = false;

    float m_fMinimumHoldTime = 0.2f;

    public bool m_bSwipeEnabled = false;


    private bool m_bPressed;
    private bool m_bSwiped;
    /// <summary>
    /// Straight-line pixel length used by IsSwipe, set per receiver in RegisterInputReceiver. It is
    /// distinct from m_fMinimumSwipeLength, which is a squared length.
    /// </summary>
    private float m_fSwipeMinimumLength;

    float m_fSwipeDPIMuliplier;
    float m_fMinimumSwipeLength;

    private void Awake()
    {
        m_EventSystem = GetComponent<EventSystem>();
        m_InputModule = GetComponent<StandaloneInputModule>();

        // This was previously happening (in an unknown location)
        m_InputModule.forceModuleActive = false;

        // Allow multitouch input
        Input.multiTouchEnabled = true;

        // Scales thresholds relative to 212 DPI. At 424 DPI the multiplier is 2.
        m_fSwipeDPIMuliplier = ElneRex.EffectiveDPI.Value / 212.0f;

        // Squared threshold compared against sqrMagnitude. At multiplier 1 the length limit is
        // sqrt(25000), about 158 pixels; at multiplier 2 it is 100000, about 316 pixels.
        m_fMinimumSwipeLength = m_fSwipeDPIMuliplier * m_fSwipeDPIMuliplier * 25000;

        // Cached once here, so GetActiveFingerPosition can turn a pixel y into a 0 to 1 height
        // with a multiply.
        m_InverseScreenHeight = 1.0f / Screen.height;

        Main.InputManager = this;
        Main.ClassInitialised(this);
	}


    private void OnEnable()
    {
        ResetInput();
    }

    public void SetEventSystemEnabled(bool bEnabled)
    {
        if(m_EventSystem != null)
        {
            m_EventSystem.enabled = bEnabled;
        }

        if (m_InputModule != null)
        {
            m_InputModule.enabled = bEnabled;
        }
    }

    /// <summary>
    /// After the flag changes, the event system is enabled only when no event-system bit remains.
    /// Setting TouchInputNextFrame alone therefore leaves UI input running.
    /// </summary>
    public void SetInputBlockerActive(InputBlocker blocker, bool active = true)
    {
        if (active)
        {
            m_InputBlockers = m_InputBlockers | (int)blocker;
        }
        else
        {
            m_InputBlockers = m_InputBlockers & ~(int)blocker;
        }


        if ((m_InputBlockers & msc_EventSystemMask) == 0)
        {
            SetEventSystemEnabled(true);
        }
        else
        {
            SetEventSystemEnabled(false);
        }
    }

    public bool IsInputBlocked()
    {
        return m_InputBlockers != (int)InputBlocker.None;
    }


    void Update()
    {
        // SubFrameInput is updated first so any of its readers later in the frame see this frame's
        // samples.
        SubFrameInput.Update();

        if((m_InputBlockers & msc_TouchInputMask) == 0)
        {
            ProcessActiveFinger();
        }

        // Runs even when touch was blocked this frame, so temporary blockers are released here.
        // AdFramework clears once the adverts manager is idle. TouchInputNextFrame clears on the
        // first Update after it is set, after the touch check above has already skipped one frame.
        if(m_InputBlockers != (int)InputBlocker.None)
        {
            if (Main.AdvertsManager.IsBusy == false)
            {
                m_InputBlockers = m_InputBlockers & ~(int)InputBlocker.AdFramework;
            }
            m_InputBlockers = m_InputBlockers & ~(int)InputBlocker.TouchInputNextFrame;
            // Update only re-enables the event system; disabling happens in SetInputBlockerActive.
            if ((m_InputBlockers & msc_EventSystemMask) == 0)
            {
                SetEventSystemEnabled(true);
            }
        }
    }

    public void ProcessActiveFinger()
    {
        int nTouchCount = Input.touchCount;

        if(nTouchCount > 0)
        {
            for(int i = 0; i < nTouchCount; ++i)
            {
                // The same finger is still down: its position is recorded and the queue is trimmed
                // to the ten newest samples.
                if(Input.GetTouch(i).fingerId == m_nActiveFingerID)
                {
                    m_nActiveFingerTouchIndex = i;
                    m_ActiveFingerLastPosition = Input.GetTouch(i).position;

                    m_ActiveFingerPositions.Enqueue(m_ActiveFingerLastPosition);
                    if (m_ActiveFingerPositions.Count > m_nMaxFingerPositions)
                    m_ActiveFingerPositions.Dequeue();

                    return;
                }
                
            }

            // The tracked finger is gone but others remain, so touch 0 is adopted with fresh
            // history. No position is recorded until the next frame.
            m_nActiveFingerID = Input.GetTouch(0).fingerId;
            m_nActiveFingerTouchIndex = 0;
            m_ActiveFingerPositions.Clear();
        }
        else
        {
            // Clearing takes two frames. On the first frame with no touches only the id is
            // dropped, so the swipe history can still be read on the lift frame. The history is
            // cleared on the following frame.
            if (m_nActiveFingerID != -1)
            {
                m_nActiveFingerID = -1;
                m_nActiveFingerTouchIndex = -1;
            }
            else if (m_ActiveFingerPositions.Count > 0)
            {
                m_ActiveFingerLastPosition.x = 0;
                m_ActiveFingerLastPosition.y = 0;
                m_ActiveFingerPositions.Clear();
            }

            m_bSwipeEnabled = false;
            m_bLiftedFingerBetweenSwipes = true;
        }
    }

    /// <summary>
    /// Mouse counterpart of ProcessActiveFinger: button 0 acts as finger 0. Releasing it clears
    /// everything in the same frame.
    /// </summary>
    public void ProcessMouse()
    {
        if(Input.GetMouseButton(0))
        {
            m_nActiveFingerID = 0;
            m_nActiveFingerTouchIndex = 0;

            m_ActiveFingerLastPosition = Input.mousePosition;
            m_ActiveFingerPositions.Enqueue(m_ActiveFingerLastPosition);

            if (m_ActiveFingerPositions.Count > m_nMaxFingerPositions)
                m_ActiveFingerPositions.Dequeue();
        }
        else
        {
            m_nActiveFingerID = -1;
            m_nActiveFingerTouchIndex = -1;
            m_ActiveFingerLastPosition.x = 0;
            m_ActiveFingerLastPosition.y = 0;
            m_ActiveFingerPositions.Clear();
            m_bSwipeEnabled = false;
            m_bLiftedFingerBetweenSwipes = true;
        }
    }

    /// <summary>
    /// Returns -1 when no finger is tracked, when the stored index is beyond the current touch
    /// count, or when the touch is above m_NormalisedYLimit. Unity measures y from the bottom, so
    /// with a 1000-pixel screen and limit 0.9, y = 950 gives 0.95 and returns -1. Otherwise it
    /// returns x in pixels.
    /// </summary>
    public float GetActiveFingerPosition()
    {
        if (m_nActiveFingerTouchIndex == -1)
            return -1.0f;

        if (m_nActiveFingerTouchIndex >= Input.touchCount)
            return -1.0f;

        var v = Input.GetTouch(m_nActiveFingerTouchIndex).position;

        if (v.y * m_InverseScreenHeight > m_NormalisedYLimit)
            return -1.0f;

        return v.x;
    }

    public bool HasActiveFinger()
    {
        return m_nActiveFingerTouchIndex != -1;
    }

    public bool HasActiveFingerSwipe()
    {
        if (m_ActiveFingerPositions.Count == 0)
            return false;

        // The vector runs from the oldest queued sample to the newest, covering up to about ten
        // frames of movement.
        Vector2 vSwipe = m_ActiveFingerLastPosition - m_ActiveFingerPositions.Peek();

        return vSwipe.sqrMagnitude > m_fMinimumSwipeLength;
    }

    public Vector2 GetActiveFingerSwipe()
    {
        if (m_ActiveFingerPositions.Count == 0)
            return Vector2.zero;
        else
            return m_ActiveFingerLastPosition - m_ActiveFingerPositions.Peek();
    }

    public float GetMinimumHoldTime()
    {
        return m_fMinimumHoldTime;
    }

    public eSwipe GetHorizontalSwipe()
    {
        // Needs swiping enabled externally and a lift since the last reported swipe.
        if (m_ActiveFingerPositions.Count == 0 || !m_bSwipeEnabled || !m_bLiftedFingerBetweenSwipes)
            return eSwipe.NONE;

        Vector2 vSwipe = m_ActiveFingerLastPosition - m_ActiveFingerPositions.Peek();

        // Too short, or more vertical than horizontal, gives NONE. With vSwipe (100, 300) the
        // vertical part wins.
        if (vSwipe.sqrMagnitude < m_fMinimumSwipeLength || Mathf.Abs(vSwipe.x) < Mathf.Abs(vSwipe.y))
            return eSwipe.NONE;
        else
        {
            m_bLiftedFingerBetweenSwipes = false;
            // Clearing the lift flag blocks further swipes until no finger is down again. Positive
            // x movement maps to LEFT.
            return vSwipe.x > 0 ? eSwipe.LEFT : eSwipe.RIGHT;
        }
    }

    #region Old input code
    /// <summary>
    /// Only raycast hits with a Button on themselves or a parent count. Other UI elements do not
    /// stop a tap from starting.
    /// </summary>
    bool IsPositionOverUIObject(Vector2 Position)
    {
        if (EventSystem.current == null)
            return false;//Safeguard if the event system does not exist

        PointerEventData eventPosition = new PointerEventData(EventSystem.current);

        eventPosition.position = Position;

        var v = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventPosition, v);

        for (int i = 0; i < v.Count; ++i)
        {
            if (v[i].gameObject.GetComponentInParent<Button>() != null)
                return true;
        }

        return false;
    }

    void ProcessTouchInput()
    {
        if (SubFrameInput.touchCount > 0)
        {
            // Walks the sub-frame samples of touch 0 from index GetBackTouchCount(0) down to 0, so
            // each buffered phase is handled in turn within one frame.
            for(int i = SubFrameInput.GetBackTouchCount(0); i >= 0; --i)
            {
                ConciseTouch touch = SubFrameInput.GetTouch(0, i);

                if (m_bPressed == true)
                {
                    m_EndPosition = touch.position;

                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        m_bPressed = false;
                    }

                    // IsSwipe returns false once m_bSwiped is set, so ProcessSwipe fires at most
                    // once per press, even when the ending sample triggers it.
                    if (IsSwipe())
                    {
                        m_bSwiped = true;
                        m_InputReceiver.ProcessSwipe(m_StartPosition, m_EndPosition);
                    }

                    if (m_bPressed == false)
                    {
                        // On release, ProcessTapUp gets the original start and last end positions.
                        // Resetting m_bSwiped lets the next press swipe again.
                        m_InputReceiver.ProcessTapUp(m_StartPosition, m_EndPosition);
                        m_bSwiped = false;
                    }

                }
                else if (touch.phase == TouchPhase.Began)
                {
                    //First drag position check for UI starting drag position
                    if (!IsPositionOverUIObject(touch.position))
                    {
                        m_EndPosition = touch.position;
                        m_StartPosition = touch.position;
                        m_bPressed = true;
                        m_InputReceiver.ProcessTapDown(m_StartPosition);
                    }
                }
                else
                {
                    // Any sample other than Began while not pressed clears the stored state.
                    ResetInput();
                }

            }
        }
        
    }

    bool IsSwipe()
    {
        float fLength;
        if (m_bSwiped == false)
        {
            // Compares the real length, not the squared one, against the receiver's DPI-scaled
            // minimum.
            fLength = (m_EndPosition - m_StartPosition).magnitude;
            return fLength >= m_fSwipeMinimumLength;
        }

        return false;
    }

    public void ResetInput()
    {
        m_bPressed = false;
        m_bSwiped = false;
        // Vector3.zero converts implicitly to Vector2.
        m_StartPosition = Vector3.zero;
        m_EndPosition = m_StartPosition;
    }

    public bool IsPressed()
    {
        return m_bPressed;
    }

    public bool HasSwiped()
    {
        return m_bSwiped;
    }

    public bool IsPressed(ref Vector2 position, bool bTouchBegan)
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            // && binds tighter than ||, so this reads as Began when bTouchBegan is true, or Ended
            // when it is false. Only touch index 0 is checked.
            if (bTouchBegan && touch.phase == TouchPhase.Began || !bTouchBegan && touch.phase == TouchPhase.Ended)
            {
                position.x = touch.position.x;
                position.y = touch.position.y;

                return true;
            }
        }

        return false;
    }

    public bool IsPressed(bool bTouchBegan)
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            if (bTouchBegan && touch.phase == TouchPhase.Began || !bTouchBegan && touch.phase == TouchPhase.Ended)
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    public void RegisterInputReceiver(IReceiveInput receiver, bool bReceive)
    {
        if(bReceive == true)
        {
            m_InputReceiver = receiver;

            // The receiver's minimum is multiplied by the same EffectiveDPI / 212 factor used in
            // Awake. A receiver asking for 100 at 424 DPI gets 200 pixels.
            m_fSwipeMinimumLength = m_InputReceiver.GetMinimumSwipeLength();
            m_fSwipeMinimumLength *= ElneRex.EffectiveDPI.Value / 212.0f;
        }
        else if(m_InputReceiver == receiver)
        {
            m_InputReceiver = null;
        }
    }

}
