/*
 * Registers itself with Main, fills two shuffle bags with indices into the inspector-set death and
 * stunt animation lists, and attaches the configured events to the animator controller's clips,
 * all in Awake. GetDeathAnimation and GetStuntAnimation then draw indices from those bags until
 * one matches the request, allowing as many draws as the list had entries at Awake and falling
 * back to index 0. Awake must run before any lookup, since the counts and bags are only filled
 * there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cAnimationManager : MonoBehaviour
{
    
    [Serializable]
    public class cDeathAnimation
    {
        public Enums.eDeathAnimationType m_AnimationType;
        public Enums.eDeathAnimationSide m_AnimationSide;
        public bool m_bPlayerOnly;
    }

    [Serializable]
    public class cStuntAnimation
    {
        public Enums.eStuntSwipeDirections m_SwipeDirection;
    }

    [Serializable]
    public struct sAnimatorEvent
    {
        [Header( "Name of clip, not state" )]
        public string m_AnimationClipName;
        [Header( "Time in seconds" )]
        public float m_fEventTime;
        [Header( "Function Name. (eg. 'PlayFinishLineEffect_Event')" )]
        public string m_FunctionName;
        [Header( "1 = Play, 0 = Stop" )]
        public int m_nParameter;
    }

    private int m_nDeathAnimationsCount;
    private int m_nStuntAnimationsCount;

    public RuntimeAnimatorController m_AnimatorController;

    [Header( "DEATHS" )]
    public List<cDeathAnimation> m_DeathAnimations = new List<cDeathAnimation>();

    private cShuffleBag<int> m_DeathAnimationsBag = new cShuffleBag<int>();

    [Header( "STUNTS" )]
    public List<cStuntAnimation> m_StuntAnimations = new List<cStuntAnimation>();

    private cShuffleBag<int> m_StuntAnimationsBag = new cShuffleBag<int>();

    [Header( "Clip Events" )]
    public List<sAnimatorEvent> m_AnimatorEvents = new List<sAnimatorEvent>(); 

    private void Awake()
    {
        Main.AnimationManager = this;

        Main.ClassInitialised( this );

        // Cached once; entries added to the list after Awake are never put in the bag and never
        // count toward the draw limit.
        m_nDeathAnimationsCount = m_DeathAnimations.Count;
        for( int i = 0; i < m_nDeathAnimationsCount; ++i )
        {
            m_DeathAnimationsBag.Add( i );
        }

        m_nStuntAnimationsCount = m_StuntAnimations.Count;
        for( int i = 0; i < m_nStuntAnimationsCount; ++i )
        {
            m_StuntAnimationsBag.Add( i );
        }

        AddEvents();
    }

    /// <summary>
    /// deathAnimTypes is a bit mask ANDed with each entry's type, so one call can accept several
    /// types; for example a mask of 6 matches an entry whose type value is 4 but not one whose
    /// value is 1. Only m_nDeathAnimationsCount draws are made, so the result depends on what the
    /// bag yields in that many draws.
    /// </summary>
    public int GetDeathAnimation( int deathAnimTypes, bool leftCollision, bool player )
    {
        int j = 0;
        int i = -1;

        while( j < m_nDeathAnimationsCount )
        {
            i = m_DeathAnimationsBag.GetNext();
            if( ( deathAnimTypes & (int)m_DeathAnimations[i].m_AnimationType ) != 0 )
            {
                // EITHER always passes; LEFT needs leftCollision true and RIGHT needs it false.
                if( m_DeathAnimations[i].m_AnimationSide == Enums.eDeathAnimationSide.EITHER 
                    || ( m_DeathAnimations[i].m_AnimationSide == Enums.eDeathAnimationSide.LEFT && leftCollision ) 
                    || ( m_DeathAnimations[i].m_AnimationSide == Enums.eDeathAnimationSide.RIGHT && !leftCollision ) )
                {    
                    // Player-only entries are accepted only when the request is for the player.
                    if( !m_DeathAnimations[i].m_bPlayerOnly || player )
                    {
                        return i;
                    }
                }
            }

            j++;
        }

        // Also the result when the list was empty at Awake, since the loop then never runs.
        return 0; //default (external)
    }

    /// <summary>
    /// Same bounded draw as GetDeathAnimation, but an entry matches on swipe direction alone.
    /// </summary>
    public int GetStuntAnimation( Enums.eStuntSwipeDirections direction )
    {
        int j = 0;
        int i = -1;

        while( j < m_nStuntAnimationsCount )
        {
            i = m_StuntAnimationsBag.GetNext();
            if( m_StuntAnimations[i].m_SwipeDirection == direction )
            {
                return i;
            }

            j++;
        }

        return 0; 
    }

    public void AddEvents()
    {
        AnimationClip[] animationClips = m_AnimatorController.animationClips; 
        // A single event object is reused, with its fields overwritten before each AddEvent.
        AnimationEvent animationEvent = new AnimationEvent();  

        for( int i = 0; i < m_AnimatorEvents.Count; ++i )
        {
            for( int j = 0; j < animationClips.Length; ++j )
            {
                if( animationClips[j].name == m_AnimatorEvents[i].m_AnimationClipName )
                {
                    animationEvent.functionName = m_AnimatorEvents[i].m_FunctionName;
                    animationEvent.time = m_AnimatorEvents[i].m_fEventTime;
                    animationEvent.intParameter = m_AnimatorEvents[i].m_nParameter;
                    animationClips[j].AddEvent( animationEvent );
                    // Only the first clip whose name matches gets the event; later clips with the
                    // same name are skipped.
                    break;
                }
            }
        }
    }
}
