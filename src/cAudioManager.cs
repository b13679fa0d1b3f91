/*
 * Central audio hub. It owns a fixed pool of AudioSource channels for effects, plus two music
 * sources and two ambient sources, all added to its own GameObject in Awake. Inspector lists are
 * copied into dictionaries keyed by enum, then every listed effect and music track is loaded from
 * Resources up front, while ambient clips load asynchronously when requested. Effects go to a
 * channel picked round-robin, and each channel records which eSound it holds so that stop, volume
 * and pause calls can find it again. Music and ambient changes only set a target state, and Update
 * advances those fades each frame, along with per-channel volume fades and a queue of pending
 * music tracks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class cAudioManager : MonoBehaviour {

	/// <summary>
	/// One inspector row per effect. Awake copies its settings into per-sound dictionaries keyed by
	/// the sound field, skips rows left at NOT_SET, and throws on a second row for the same sound
	/// because it uses Dictionary.Add.
	/// </summary>
	[Serializable]
	public class cSoundClipInfo{
		
		
		[HideInInspector]
		public string			name;
		public eSound			sound;
		[HideInInspector]
		public string			filePath;
        /// <summary>
        /// Extra clips for the same sound. LoadCommonSounds reads Length for every listed sound, so
        /// this array must not be null; paths that fail to load are logged and left out, so the
        /// loaded variant count can be smaller than this array.
        /// </summary>
        public string[]         variantFilePaths;
		/// <summary>
		/// Only true values are kept: the loop flag becomes the presence of the key in
		/// m_SoundIsLooped.
		/// </summary>
		public bool				looped;
		/// <summary>
		/// Default delay in seconds, used when TryPlaySound gets no explicit delay; only values
		/// above zero are recorded.
		/// </summary>
		public float			delay;
        /// <summary>
        /// Sounds marked here keep playing when PauseIngameSounds pauses everything else.
        /// </summary>
        public bool             UISound;

		/// <summary>
		/// Base volume; TryPlaySound multiplies it by any per-call volume, and ChangeSoundVolume
		/// multiplies it by the new factor.
		/// </summary>
		public float			volume = 1;
	};
	
	/// <summary>
	/// Every eMusic value from MENU to COUNT-1 needs a row, because LoadMusic and PlayMusic look
	/// each value up with the dictionary indexer, which throws KeyNotFoundException for a missing
	/// key.
	/// </summary>
	[Serializable]
	public class cMusicClipInfo{
		
		
		[HideInInspector]
		public string			name;
		public eMusic			music;
		[HideInInspector]
		public string			filePath;
		public bool				looped;

		public float			volume = 1;
	};
	
	/// <summary>
	/// Rows are looked up by ambient value in ChangeAmbient, which starts an asynchronous load of
	/// filePath.
	/// </summary>
	[Serializable]
	public class cAmbientClipInfo{
		
		
		[HideInInspector]
		public string			name;
		public eAmbient			ambient;
		[HideInInspector]
		public string			filePath;
		
		public float			volume = 1;
	};
	
	/// <summary>
	/// GetAmbient casts an island value straight to this type, so the numeric order here has to
	/// match Enums.eIsland.
	/// </summary>
	public enum eAmbient 
	{
		NOT_SET				= -1,
		
		TOM,
		ANGELA,
		HANK,
		GINGER,
		BEN,
		
		COUNT
	};
	
	/// <summary>
	/// Values from MENU (0) up to COUNT-1 index m_Musiclips, and COUNT sets its length.
	/// </summary>
	public enum eMusic
	{
		NOT_SET				= -1,
		
		MENU,
		RACE_TOM,
		RACE_ANGELA,
		RACE_HANK,
		RACE_GINGER,
		RACE_BEN,
		
		COUNT
	};

    /// <summary>
    /// BUTTON takes the value 0 after NOT_SET = -1. The voice-over blocks must each keep 13 entries
    /// in the order ANGELA, BEN, GINGER, HANK, TOM, because GetVOForCharacter adds multiples of
    /// that block size. COUNT also serves as the "no sound" mark in m_SoundsPlayedOnChannel.
    /// </summary>
    public enum eSound
    {
        NOT_SET             = -1,

        //=============================================================================
        //  Common Sounds
        BUTTON,
        CARD_IN,
        CARD_OUT,

        CHEST_FALL,
        CHEST_OPEN,

        RESULTS_FIRST,
        RESULTS_SECOND,
        RESULTS_THIRD,
        SPEND,
        TICKUP,

        TRANSITION,

        BUILD,

        RESULTS,

        ISLAND_CHANGE,
        ISLAND_CHANGE_FOOTSTEP,

        COUNTDOWN_READY,
        COUNTDOWN_GO,
        FINISH_LINE,
        PRE_RACE_REV,
        //=============================================================================
        //  Order dependent voice-over sounds! No other sounds should be placed between VO_ANGELA_FIDGET_CRAB - VO_TOM_SAD_02

        // ANGELA VO
        VO_ANGELA_FIDGET_CRAB,
        VO_ANGELA_FIDGET_FLY,
        VO_ANGELA_FIDGET_WARMUP,
        VO_ANGELA_FIDGET_WHY,
        VO_ANGELA_FIDGET_YAWN,
        VO_ANGELA_HAPPY_01,
        VO_ANGELA_HAPPY_02,
        VO_ANGELA_MENU_HIGHLIGHT,
        VO_ANGELA_MENU_SELECT,
        VO_ANGELA_NEUTRAL_01,
        VO_ANGELA_NEUTRAL_02,
        VO_ANGELA_SAD_01,
        VO_ANGELA_SAD_02,

        // BEN VO
        VO_BEN_FIDGET_CRAB,
        VO_BEN_FIDGET_FLY,
        VO_BEN_FIDGET_WARMUP,
        VO_BEN_FIDGET_WHY,
        VO_BEN_FIDGET_YAWN,
        VO_BEN_HAPPY_01,
        VO_BEN_HAPPY_02,
        VO_BEN_MENU_HIGHLIGHT,
        VO_BEN_MENU_SELECT,
        VO_BEN_NEUTRAL_01,
        VO_BEN_NEUTRAL_02,
        VO_BEN_SAD_01,
        VO_BEN_SAD_02,

        // GINGER VO
        VO_GINGER_FIDGET_CRAB,
        VO_GINGER_FIDGET_FLY,
        VO_GINGER_FIDGET_WARMUP,
        VO_GINGER_FIDGET_WHY,
        VO_GINGER_FIDGET_YAWN,
        VO_GINGER_HAPPY_01,
        VO_GINGER_HAPPY_02,
        VO_GINGER_MENU_HIGHLIGHT,
        VO_GINGER_MENU_SELECT,
        VO_GINGER_NEUTRAL_01,
        VO_GINGER_NEUTRAL_02,
        VO_GINGER_SAD_01,
        VO_GINGER_SAD_02,

        // HANK VO
        VO_HANK_FIDGET_CRAB,
        VO_HANK_FIDGET_FLY,
        VO_HANK_FIDGET_WARMUP,
        VO_HANK_FIDGET_WHY,
        VO_HANK_FIDGET_YAWN,
        VO_HANK_HAPPY_01,
        VO_HANK_HAPPY_02,
        VO_HANK_MENU_HIGHLIGHT,
        VO_HANK_MENU_SELECT,
        VO_HANK_NEUTRAL_01,
        VO_HANK_NEUTRAL_02,
        VO_HANK_SAD_01,
        VO_HANK_SAD_02,

        // TOM VO
        VO_TOM_FIDGET_CRAB,
        VO_TOM_FIDGET_FLY,
        VO_TOM_FIDGET_WARMUP,
        VO_TOM_FIDGET_WHY,
        VO_TOM_FIDGET_YAWN,
        VO_TOM_HAPPY_01,
        VO_TOM_HAPPY_02,
        VO_TOM_MENU_HIGHLIGHT,
        VO_TOM_MENU_SELECT,
        VO_TOM_NEUTRAL_01,
        VO_TOM_NEUTRAL_02,
        VO_TOM_SAD_01,
        VO_TOM_SAD_02,

        SCROLL_TICK,
        RISING_TONE,
        ENVIRONMENT_REVEAL,

        JETSKI_UPGRADE,
        NEW_JETSKI_UNLOCKED,

        PROP_APPEAR,

        UPGRADE_STAR,

        COUNT
    }

	/// <summary>
	/// Takes effect in Start; parenting the GameObject under the listener keeps all the sources
	/// added here at the listener's position.
	/// </summary>
	[Space( 2 )]
	[Tooltip( "If set to true, the script will find Audio Listener and set it as parent of this GameObject" )]
	public bool 							m_AutoAttachToAudioListener							= true;

	/// <summary>
	/// Read in Awake to size every per-channel array, and used as the bound of every channel loop
	/// afterwards.
	/// </summary>
	[Tooltip("How many sounds (max) do you want to be able to play simultaneously?")]
	[Range(2, 128)]
	public int 								m_AudioChannels 									= 32;
	
	/// <summary>
	/// Read only by PlayMusic(eMusic) and StopMusic(); the overloads that take a fade time use that
	/// time instead.
	/// </summary>
	[Header( "Music fade in/out global settings" )]
	public bool 							m_MusicShouldFadeInOut 								= true;
	/// <summary>
	/// Also used as the ambient fade-in duration after a new ambient clip finishes loading.
	/// </summary>
	public float 							m_MusicFadeTime 									= 0.5f;
	
	[Header( "List of audio clips used in the game" )]
	public List<cSoundClipInfo> 			m_SoundsList										= new List<cSoundClipInfo>();
	public List<cMusicClipInfo> 			m_MusicList											= new List<cMusicClipInfo>();
	public List<cAmbientClipInfo> 			m_AmbientList										= new List<cAmbientClipInfo>();

	/// <summary>
	/// Set as soon as a change is requested, before the clip has loaded, so FADE_IN fades toward
	/// the new entry's volume. Null means no ambient is wanted, which the FADE_OUT step uses to
	/// choose between DONE and RELOAD.
	/// </summary>
	private cAmbientClipInfo				m_CurrentAmbient;
	/// <summary>
	/// Tracks the track last requested, even while it is still waiting behind a fade-out;
	/// ToggleMusicGlobal replays it.
	/// </summary>
	private eMusic              			m_CurrentMusic      								= eMusic.NOT_SET;
	
	/// <summary>
	/// Round-robin pointer to the channel PlaySound tries first; PlaySound advances it past the
	/// channel it used.
	/// </summary>
	private int                 			m_NextFreeChannel;
    /// <summary>
    /// Index, 0 or 1, of the music source that is audible now; the other source is where the next
    /// track is prepared for a fade switch.
    /// </summary>
    private int                             m_CurrentMusicSource;

	/// <summary>
	/// Two looping ambient sources, so the old and new clip can overlap during a cross-fade.
	/// </summary>
	private AudioSource[] 					m_Ambient											= new AudioSource[2];
	private bool 							m_bMusicEnabled 									= true;
	private bool 							m_bSoundEnabled 									= true;
	/// <summary>
	/// Pair of music sources swapped by m_CurrentMusicSource.
	/// </summary>
	private AudioSource[] 					m_MusicSource 					                    = new AudioSource[2];

    /// <summary>
    /// Scratch copy shared by LoadCommonSounds, TryPlaySound and GetSoundVariationCount. It is a
    /// struct, so adding it to m_SoundsLoaded stores a copy, but the variant list inside is a
    /// reference, which is why LoadCommonSounds clears it before each sound.
    /// </summary>
    private cSoundData                      m_TemporarySoundData;

	/// <summary>
	/// Only sounds that have a row in m_SoundsList get an entry; lookups for other sounds fall back
	/// to an empty default struct.
	/// </summary>
	private Dictionary<eSound, cSoundData> 	m_SoundsLoaded						= new Dictionary<eSound, cSoundData>();
	/// <summary>
	/// Channel indices, not sounds, whose volume Update lowers to zero before stopping them.
	/// </summary>
	private List<int> 						m_SoundsToFadeOut 					= new List<int>();
	/// <summary>
	/// Per-channel volume targets; the entry's sound field holds a channel index.
	/// </summary>
	private List<sSoundFade> 				m_SoundsToFade 						= new List<sSoundFade>();

    /// <summary>
    /// Index, 0 or 1, of the ambient source considered current; a completed cross-fade flips it.
    /// </summary>
    private int                             m_nActiveAmbient;

    /// <summary>
    /// Marks channels that PauseIngameSounds paused, so that unpausing resumes only those and
    /// leaves UI sounds and stopped channels alone.
    /// </summary>
    private bool[]                          m_ChannelAudioPaused;
    /// <summary>
    /// Which sound each channel was last given, or COUNT when the channel is free. Stop, volume and
    /// pause calls find channels through this array.
    /// </summary>
    private eSound[]                        m_SoundsPlayedOnChannel;
	/// <summary>
	/// Objects told about pause and enable changes; nothing in this class removes entries.
	/// </summary>
	private List<cIngameSound> 				m_IngameSounds 						= new List<cIngameSound>();
	
	private AudioSource[] 					m_Channels;
    /// <summary>
    /// Pending asynchronous load of the next ambient clip; Update clears it once the clip has been
    /// assigned.
    /// </summary>
    private ResourceRequest                 m_AmbientRequest;

    /// <summary>
    /// Set by PauseIngameSounds; while true the ambient state machine in Update does not advance.
    /// </summary>
    private bool                            m_bSoundsPaused;

    private eAmbientSwitchState             m_AmbientSwitchState = eAmbientSwitchState.DONE;
    /// <summary>
    /// Music clips indexed by (int)eMusic, all loaded in Awake.
    /// </summary>
    private AudioClip[]                     m_Musiclips;
    private eMusicSwitchState               m_MusicSwitchState = eMusicSwitchState.DONE;

    /// <summary>
    /// Duration in seconds of the music fade now running; the timer below runs from 0 to 1 as a
    /// fraction of it.
    /// </summary>
    private float                           m_fCurrentMusicFadeTime;
    private float                           m_fMusicFadeTimer;
    private float                           m_fMusicFadeStartVolume;
    private float                           m_fMusicFadeEndVolume;

    /// <summary>
    /// Ambient equivalents of the music fade fields: the timer is a 0 to 1 fraction of the fade
    /// time, and the start volume is where the lerp begins.
    /// </summary>
    private float                           m_fCurrentAmbientFadeTime;
    private float                           m_fAmbientFadeTimer;
    private float                           m_fAmbientStartVolume;

    /// <summary>
    /// Loaded form of one effect: base clip, optional variants, loop flag and base volume. The
    /// delay field is never filled here; delays come from m_SoundIsDelayed.
    /// </summary>
    private struct cSoundData
    {
        public eSound m_Type;
        public bool m_bLoop;
        public AudioClip m_AudioClip;
        public List<AudioClip> m_AudioClipVariants;
        public float delay;
        public float volume;
    };

    /// <summary>
    /// Lookup tables built in Awake. For the two bool tables only the presence of the key matters,
    /// and the delay table only holds delays above zero.
    /// </summary>
    private Dictionary<eSound,bool> 		m_SoundIsUsedInUI					= new Dictionary<eSound,bool>();
    private Dictionary<eSound, float>       m_SoundIsDelayed                    = new Dictionary<eSound,float>();
	private Dictionary<eSound,bool> 		m_SoundIsLooped						= new Dictionary<eSound,bool>();
	private Dictionary<eSound,float> 		m_SoundVolume						= new Dictionary<eSound,float>();
	private Dictionary<eSound,cSoundClipInfo> m_SoundsPath						= new Dictionary<eSound, cSoundClipInfo>();

	private Dictionary<eAmbient,cAmbientClipInfo> m_AmbientClipInfo = new Dictionary<eAmbient,cAmbientClipInfo>();
	private Dictionary<eMusic,cMusicClipInfo> m_MusicClipInfo = new Dictionary<eMusic,cMusicClipInfo>();

    /// <summary>
    /// Starts as an empty delegate so it can be invoked without a null check even when nothing has
    /// subscribed.
    /// </summary>
    public Action<bool>                 onPauseChanged = delegate(bool a){ };

	/// <summary>
	/// Registers this instance, builds the lookups, creates every AudioSource and loads clips. The
	/// dictionaries must be filled before LoadCommonSounds, which reads them, and m_Musiclips must
	/// be allocated before LoadMusic writes into it.
	/// </summary>
	private void Awake()
	{
		Main.AudioManager = this;

		Main.ClassInitialised( this );

        for (int i = 0, max = m_SoundsList.Count; i != max; ++i)
        {
            cSoundClipInfo info = m_SoundsList[i];

            // A row without a sound is skipped here, but music and ambient rows below are added
            // without such a check.
            if (info.sound == eSound.NOT_SET)
                continue;

            if (info.looped )
            {
                m_SoundIsLooped.Add(info.sound, true);
            }

            m_SoundVolume.Add(info.sound, info.volume);
            m_SoundsPath.Add(info.sound, info);

            if (info.delay > 0f)
            {
                m_SoundIsDelayed.Add(info.sound, info.delay);
            }
			
			if( info.UISound )
			{
				m_SoundIsUsedInUI.Add( info.sound, true );
			}
		}
		
		for( int i = 0, max = m_MusicList.Count; i != max ; ++i )
		{
			m_MusicClipInfo.Add( m_MusicList[ i ].music, m_MusicList[ i ] );
		}
		for( int i = 0, max = m_AmbientList.Count; i != max ; ++i )
		{
			m_AmbientClipInfo.Add( m_AmbientList[ i ].ambient, m_AmbientList[ i ] );
		}

        // All per-channel arrays share this length, so channel index i means the same channel in
        // each of them.
        m_ChannelAudioPaused = new bool[m_AudioChannels];
        m_SoundsPlayedOnChannel = new eSound[m_AudioChannels];

        m_Channels = new AudioSource[m_AudioChannels];

        m_Musiclips = new AudioClip[(int)eMusic.COUNT];

        for (int i = 0; i < m_AudioChannels; ++i)
        {
            m_Channels[i] = gameObject.AddComponent<AudioSource>();
            m_Channels[i].playOnAwake = false;

            // COUNT marks the channel as free; see m_SoundsPlayedOnChannel.
            m_SoundsPlayedOnChannel[i] = eSound.COUNT;

            m_ChannelAudioPaused[i] = false;
        }

        // Ambient sources loop and ignore the listener volume. Unlike the music sources, they are
        // not set to bypass reverb zones.
        m_Ambient[0] = gameObject.AddComponent<AudioSource>();
        m_Ambient[0].loop = true;
        m_Ambient[0].playOnAwake = false;
        m_Ambient[0].bypassReverbZones = false;
        m_Ambient[0].ignoreListenerVolume = true;
        m_Ambient[1] = gameObject.AddComponent<AudioSource>();
        m_Ambient[1].loop = true;
        m_Ambient[1].playOnAwake = false;
        m_Ambient[1].bypassReverbZones = false;
        m_Ambient[1].ignoreListenerVolume = true;

        // Music sources also ignore the listener volume and bypass reverb zones; their volume is
        // set only by PlayMusic and the fades in Update.
        for (int i = 0; i < m_MusicSource.Length; ++i)
        {
            m_MusicSource[i] = gameObject.AddComponent<AudioSource>();
            m_MusicSource[i].ignoreListenerVolume = true;
            m_MusicSource[i].playOnAwake = false;
            m_MusicSource[i].bypassReverbZones = true;
        }

        LoadCommonSounds();
        LoadMusic();
    }

	void Start()
	{
		// The saved settings record "disabled", so they are negated here. This runs in Start,
		// after every Awake, so the save data may be read.
		m_bMusicEnabled = !Main.SaveDataPlayer.GetPlayerSetting( cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO );
		m_bSoundEnabled = !Main.SaveDataPlayer.GetPlayerSetting( cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX );

		if( m_AutoAttachToAudioListener )
		{
			// If several listeners exist, FindObjectOfType returns whichever it finds first.
			AudioListener audioListener = FindObjectOfType<AudioListener>();
			if( audioListener )
			{
				transform.parent = audioListener.transform;
				transform.localPosition = Vector3.zero;
			}
			else
			{
				Debug.LogError("There is no Audio Listener in the scene!");
			}
		}
	}
	
	/// <summary>
	/// Runs five independent passes every frame: ambient state, music state, channel fade-outs,
	/// channel volume fades, and the music queue.
	/// </summary>
	void Update()
	{
        // The ambient switch is frozen while sounds are paused, so a fade resumes where it
        // stopped.
        if ( m_AmbientSwitchState != eAmbientSwitchState.DONE && !m_bSoundsPaused)
        {
            switch (m_AmbientSwitchState)
            {
                case eAmbientSwitchState.FADE_OUT:
                    {
                        // FADE_OUT empties the active source first, then the other one, one per
                        // pass. When both hold no clip it ends in DONE if no ambient is wanted, or
                        // in RELOAD to start the clip that ChangeAmbient requested.
                        if (m_Ambient[m_nActiveAmbient].clip != null)
                        {
                            if (m_fCurrentAmbientFadeTime > 0f)
                            {
                                // Progress is a 0 to 1 fraction of the fade time. For example,
                                // with a 0.5 s fade at 60 frames per second each frame adds about
                                // 0.033, so the fade takes about 30 frames. A zero fade time
                                // finishes in one frame.
                                m_fAmbientFadeTimer = Mathf.Min(1f, m_fAmbientFadeTimer + Time.deltaTime / m_fCurrentAmbientFadeTime);
                            }
                            else
                            {
                                m_fAmbientFadeTimer = 1f;
                            }

                            m_Ambient[m_nActiveAmbient].volume = Mathf.Lerp(m_fAmbientStartVolume, 0f, m_fAmbientFadeTimer);

                            if (m_fAmbientFadeTimer >= 1f)
                            {
                                if (m_bSoundEnabled)
                                {
                                    m_Ambient[m_nActiveAmbient].Stop();
                                }

                                // The clip came from Resources, so it is unloaded once silent, and
                                // clearing the reference lets the branch above move on to the next
                                // source.
                                Resources.UnloadAsset(m_Ambient[m_nActiveAmbient].clip);
                                m_Ambient[m_nActiveAmbient].clip = null;
                            }
                        }
                        else if (m_Ambient[1 - m_nActiveAmbient].clip != null)
                        {
                            if (m_fCurrentAmbientFadeTime > 0f)
                            {
                                m_fAmbientFadeTimer = Mathf.Min(1f, m_fAmbientFadeTimer + Time.deltaTime / m_fCurrentAmbientFadeTime);
                            }
                            else
                            {
                                m_fAmbientFadeTimer = 1f;
                            }

                            m_Ambient[1 - m_nActiveAmbient].volume = Mathf.Lerp(m_fAmbientStartVolume, 0f, m_fAmbientFadeTimer);

                            if (m_fAmbientFadeTimer >= 1f)
                            {
                                if (m_bSoundEnabled)
                                {
                                    m_Ambient[1 - m_nActiveAmbient].Stop();
                                }

                                Resources.UnloadAsset(m_Ambient[1 - m_nActiveAmbient].clip);
                                m_Ambient[1 - m_nActiveAmbient].clip = null;
                            }
                        }
                        else if (m_CurrentAmbient == null)
                        {
                            m_AmbientSwitchState = eAmbientSwitchState.DONE;
                        }
                        else
                        {
                            m_AmbientSwitchState = eAmbientSwitchState.RELOAD;
                        }
             
                        break;
                    }
                case eAmbientSwitchState.RELOAD:
                    {
                        if (m_AmbientRequest != null)
                        {
                            // Waits on the asynchronous load without blocking; until it is done,
                            // nothing here changes.
                            if (m_AmbientRequest.isDone)
                            {
                                // The new clip always goes into the active source. FADE_OUT has
                                // already emptied both sources, so nothing else is playing.
                                m_Ambient[m_nActiveAmbient].clip = (AudioClip)m_AmbientRequest.asset;

                                if (m_bSoundEnabled)
                                {
                                    m_Ambient[m_nActiveAmbient].Play();
                                }

                                m_AmbientRequest = null;

                                 m_AmbientSwitchState = eAmbientSwitchState.FADE_IN;

                                 m_fAmbientFadeTimer = 0f;
                                 m_fAmbientStartVolume = 0f;
                                 // The fade-in uses the global music fade time, not the fade time
                                 // given to ChangeAmbient.
                                 m_fCurrentAmbientFadeTime = m_MusicFadeTime;
                                 m_Ambient[m_nActiveAmbient].volume = m_fAmbientStartVolume;
                            }
                        }
                        break;
                    }
                case eAmbientSwitchState.FADE_IN:
                    {
                        if (m_fCurrentAmbientFadeTime > 0f)
                        {
                            m_fAmbientFadeTimer = Mathf.Min(1f, m_fAmbientFadeTimer + Time.deltaTime / m_fCurrentAmbientFadeTime);
                        }
                        else
                        {
                            m_fAmbientFadeTimer = 1f;
                        }

                        // Fades toward the volume of the new entry, which ChangeAmbient stored
                        // before the load started.
                        m_Ambient[m_nActiveAmbient].volume = Mathf.Lerp(m_fAmbientStartVolume, m_CurrentAmbient.volume, m_fAmbientFadeTimer);

                        if (m_fAmbientFadeTimer >= 1.0f)
                        {
                            m_AmbientSwitchState = eAmbientSwitchState.DONE;
                        }


                        break;
                    }
                case eAmbientSwitchState.CROSS_FADE:
                    {
                        // The frame the load completes only assigns and starts the new clip;
                        // volumes do not move on that frame.
                        if (m_AmbientRequest != null && m_AmbientRequest.isDone)
                        {
                            m_Ambient[1 - m_nActiveAmbient].clip = (AudioClip)m_AmbientRequest.asset;
                            if (m_bSoundEnabled)
                            {
                                m_Ambient[1 - m_nActiveAmbient].Play();
                            }
                            m_AmbientRequest = null;
                        }
                        else
                        {
                            // A fixed rate of 0.5 volume per second, so an ambient at full volume
                            // 1 takes 2 s to fade out whatever fade time was passed. The volumes
                            // already move while the load is still pending.
                            float amountToChange = Time.deltaTime * 0.5f;

                            m_Ambient[m_nActiveAmbient].volume = Mathf.Max(0f, m_Ambient[m_nActiveAmbient].volume - amountToChange);
                            // Once silent, the old clip is stopped and unloaded. The switch can
                            // only finish after this, because the check below also needs the
                            // active clip to be gone.
                            if (m_Ambient[m_nActiveAmbient].volume == 0.0f)
                            {
                                if (m_bSoundEnabled)
                                {
                                    m_Ambient[m_nActiveAmbient].Stop();
                                }

                                Resources.UnloadAsset(m_Ambient[m_nActiveAmbient].clip);
                                m_Ambient[m_nActiveAmbient].clip = null;
                            }


                            m_Ambient[1 - m_nActiveAmbient].volume = Mathf.Min(m_CurrentAmbient.volume, m_Ambient[1 - m_nActiveAmbient].volume + amountToChange);
                            if (m_Ambient[1 - m_nActiveAmbient].volume == m_CurrentAmbient.volume && m_Ambient[m_nActiveAmbient].clip == null)
                            {
                                // The faded-in source becomes the active one. Index 0 or 1 flips,
                                // for example 0 becomes 1.
                                m_nActiveAmbient = 1 - m_nActiveAmbient;

                                m_AmbientSwitchState = eAmbientSwitchState.DONE;
                            }
                        }

                        break;
                    }
            }
        }


        // While music is disabled, a pending music fade simply waits; ToggleMusicGlobal(true)
        // calls PlayMusic again.
        if (m_bMusicEnabled && m_MusicSwitchState != eMusicSwitchState.DONE)
        {
            if (m_MusicSource[m_CurrentMusicSource] != null)
            {
                switch (m_MusicSwitchState)
                {
                    case eMusicSwitchState.FADE_OUT:
                        {            
                            // Same 0 to 1 progress as the ambient fade. With a zero fade time the
                            // division gives infinity and Min clamps the progress to 1 at once.
                            m_fMusicFadeTimer = Mathf.Min(1f, m_fMusicFadeTimer + Time.deltaTime / m_fCurrentMusicFadeTime);
                            m_MusicSource[m_CurrentMusicSource].volume = Mathf.Lerp(m_fMusicFadeStartVolume, 0f, m_fMusicFadeTimer);                          
                            if (m_fMusicFadeTimer >= 1.0f)
                            {
                                m_MusicSource[m_CurrentMusicSource].Stop();
                                m_MusicSwitchState = eMusicSwitchState.DONE;
                            }
                        break;
                    }
                    case eMusicSwitchState.FADE_IN:
                        {
                        m_fMusicFadeTimer = Mathf.Min(1f, m_fMusicFadeTimer + Time.deltaTime / m_fCurrentMusicFadeTime);

                        m_MusicSource[m_CurrentMusicSource].volume = Mathf.Lerp(m_fMusicFadeStartVolume, m_fMusicFadeEndVolume, m_fMusicFadeTimer);
                       
                        if (m_fMusicFadeTimer >= 1.0f)
                        {
                            m_MusicSwitchState = eMusicSwitchState.DONE;
                        }

                        break;
                    }
                    case eMusicSwitchState.FADE_OUT_THEN_IN:
                        {
                            m_fMusicFadeTimer = Mathf.Min(1f, m_fMusicFadeTimer + Time.deltaTime / m_fCurrentMusicFadeTime);
                            m_MusicSource[m_CurrentMusicSource].volume = Mathf.Lerp(m_fMusicFadeStartVolume, 0f, m_fMusicFadeTimer);
                            if (m_fMusicFadeTimer >= 1.0f)
                            {
                                m_MusicSource[m_CurrentMusicSource].Stop();
                                m_MusicSwitchState = eMusicSwitchState.FADE_IN;
                                // Swaps to the source PlayMusic prepared at volume 0 and restarts
                                // the timer, so the next frames run the FADE_IN case toward
                                // m_fMusicFadeEndVolume.
                                m_CurrentMusicSource = 1 - m_CurrentMusicSource;

                                m_fMusicFadeTimer = 0.0f;
                                m_fMusicFadeStartVolume = 0f;
							
								if( m_bMusicEnabled )
								{
	                                m_MusicSource[m_CurrentMusicSource].Play();
								}
                            }

                            break;
                        }
                }
            }
        }

        // Indices are only advanced when nothing was removed, because RemoveAt shifts the next
        // entry into the current slot.
        int toFadeOutCount = m_SoundsToFadeOut.Count;
        if (toFadeOutCount > 0)
        {
            int channelIndex = 0;
            while (channelIndex != toFadeOutCount)
            {
                AudioSource audio = m_Channels[m_SoundsToFadeOut[channelIndex]];

                // Lowers volume by 3 per second, so a channel at volume 1 goes silent in about a
                // third of a second.
                audio.volume = Mathf.Max(audio.volume - Time.deltaTime * 3, 0);
                if (audio.volume == 0)
                {
                    audio.Stop();
                    audio.loop = false;

                    // Marks the channel free again once the fade has stopped it.
                    m_SoundsPlayedOnChannel[m_SoundsToFadeOut[channelIndex]] = eSound.COUNT;

                    m_SoundsToFadeOut.RemoveAt(channelIndex);
                    toFadeOutCount = m_SoundsToFadeOut.Count;
                }
                else
                {
                    ++channelIndex;
                }
            }
        }

        int soundToFadeCount = m_SoundsToFade.Count;
        if (soundToFadeCount > 0)
        {
            int soundIndex = 0;
            while (soundIndex != soundToFadeCount)
            {
                // The entry's sound field is the channel index set by PlaySound or
                // ChangeSoundVolume.
                AudioSource audio = m_Channels[m_SoundsToFade[soundIndex].sound];

                // Moves toward the target from either side at 3 per second. For example, from 0 to
                // 0.6 takes 0.2 s.
                if (m_SoundsToFade[soundIndex].volume > audio.volume)
                {
                    audio.volume = Mathf.Min(audio.volume + Time.deltaTime * 3, m_SoundsToFade[soundIndex].volume);
                }
                else
                {
                    audio.volume = Mathf.Max(audio.volume - Time.deltaTime * 3, m_SoundsToFade[soundIndex].volume);
                }

                // Snaps to the exact target once close, then removes the entry, using the same
                // index handling as the fade-out pass.
                if (Mathf.Approximately(audio.volume, m_SoundsToFade[soundIndex].volume))
                {
                    audio.volume = m_SoundsToFade[soundIndex].volume;

                    m_SoundsToFade.RemoveAt(soundIndex);
                    soundToFadeCount = m_SoundsToFade.Count;
                }
                else
                {
                    ++soundIndex;
                }
            }
        }

        // Only the head entry is considered, and only while no music fade is running, so queued
        // tracks start one after another.
        if(m_MusicQueue.Count > 0 && m_MusicSwitchState == eMusicSwitchState.DONE)
        {
            AudioSource sourceBeingUsed = m_MusicSource[m_CurrentMusicSource];
            sQueue queue = m_MusicQueue[0];

            // A missing or silent source takes the next track at once.
            if(sourceBeingUsed == null || !sourceBeingUsed.isPlaying)
            {
                if(queue.m_bOverrideFade)
                    PlayMusic(queue.m_Music, queue.m_fFadeTime);
                else
                    PlayMusic(queue.m_Music);
                m_MusicQueue.RemoveAt(0);
                
            }
            else if(sourceBeingUsed && sourceBeingUsed.isPlaying)
            {
                // m_fFadeAfter is a playback time in seconds on the current track. Without it, the
                // entry waits until the current track stops playing, which a looping track does
                // only when it is stopped.
                if (queue.m_fFadeAfter != null && sourceBeingUsed.time > (float)queue.m_fFadeAfter)
                {
                    if (queue.m_bOverrideFade)
                        PlayMusic(queue.m_Music, queue.m_fFadeTime);
                    else
                        PlayMusic(queue.m_Music);
                    m_MusicQueue.RemoveAt(0);
                }
            }
        }
    }
    
    /// <summary>
    /// Channels are stopped through StopSound, which also stops every other channel holding the
    /// same sound, without a fade.
    /// </summary>
    public void StopAllSounds()
    {
        for (int i = 0; i < m_AudioChannels; ++i)
        {
            m_ChannelAudioPaused[i] = false;

            if (m_SoundsPlayedOnChannel[i] != eSound.COUNT)
                StopSound(m_SoundsPlayedOnChannel[i]);
        }
    }
    
    /// <summary>
    /// One pending music change for the queue drained in Update.
    /// </summary>
    struct sQueue
    {
        public eMusic m_Music;
        public bool m_bOverrideFade;
        public float m_fFadeTime;
        public bool m_bFade;
        public float? m_fFadeAfter;
    }

    /// <summary>
    /// Reused template. Because sQueue is a struct, List.Add stores a copy, so later edits to this
    /// field do not change entries already queued.
    /// </summary>
    sQueue m_BatchQueue;

    List<sQueue> m_MusicQueue = new List<sQueue>();

    /// <summary>
    /// Both overloads set m_bOverrideFade, so Update always starts queued tracks through
    /// PlayMusic(eMusic, float) with the stored fade time.
    /// </summary>
    public void QueueMusic(eMusic music, float fFadeTime, float? fFadeAfter = null)
    {
        m_BatchQueue.m_bOverrideFade = true;
        m_BatchQueue.m_Music = music;
        m_BatchQueue.m_fFadeTime = fFadeTime;
        m_BatchQueue.m_fFadeAfter = fFadeAfter;

        m_MusicQueue.Add(m_BatchQueue);
    }

    public void QueueMusic(eMusic music, bool bFade, float fFadeTime, float? fFadeAfter = null)
    {
        m_BatchQueue.m_bOverrideFade = true;
        m_BatchQueue.m_Music = music;
        m_BatchQueue.m_bFade = bFade;
        m_BatchQueue.m_fFadeTime = fFadeTime;
        m_BatchQueue.m_fFadeAfter = fFadeAfter;

        m_MusicQueue.Add(m_BatchQueue);
    }

    public void ClearQueue()
    {
        m_MusicQueue.Clear();
    }

    /// <summary>
    /// Switches tracks using the global fade settings. The music value must lie between MENU and
    /// COUNT-1, because it indexes m_Musiclips and looks up m_MusicClipInfo.
    /// </summary>
    public void PlayMusic(eMusic music)
	{
        if (m_Musiclips.Length == 0)
        {
            return;
        }

		AudioSource activeMusic = m_MusicSource[ m_CurrentMusicSource ];
		
        // Requesting the track that is already audible with no switch in progress does nothing, so
        // the track does not restart.
        if ( m_CurrentMusic == music  &&
             activeMusic.clip != null &&
             activeMusic.isPlaying &&
             activeMusic.volume != 0
             && m_MusicSwitchState == eMusicSwitchState.DONE)
        {
            return;
        }	
		
		// Without fading, the old source stops, the roles of the two sources swap, and the new
		// track starts at its full configured volume.
		if( m_MusicShouldFadeInOut == false )
		{
			if(  activeMusic.clip != null && m_bMusicEnabled )
            {
				activeMusic.Stop();
            }
			// swap
	        m_CurrentMusicSource = 1-m_CurrentMusicSource;
	        activeMusic = m_MusicSource[ m_CurrentMusicSource ];
            m_CurrentMusic = music;

	        activeMusic.clip = m_Musiclips[ (int)music ];
			activeMusic.loop = m_MusicClipInfo[ music ].looped;
			activeMusic.volume = m_MusicClipInfo[ music ].volume;

			if( m_bMusicEnabled )
			{
				activeMusic.Play();
			}
		}
		else if(  ( activeMusic.clip != null && !activeMusic.isPlaying ) ||
		          activeMusic.clip == null )
		{
			// The active source is idle or empty, so the new track is loaded straight into it and
			// faded in from 0 by Update.
			activeMusic.clip = (AudioClip) m_Musiclips[ (int)music ];
			activeMusic.loop = m_MusicClipInfo[ music ].looped;
			activeMusic.volume = 0;
            m_CurrentMusic = music;

            m_fCurrentMusicFadeTime = m_MusicFadeTime;
            if (m_bMusicEnabled)
            {
                activeMusic.Play();
            }
            m_MusicSwitchState = eMusicSwitchState.FADE_IN;
            m_fMusicFadeStartVolume = 0f;
            m_fMusicFadeEndVolume = m_MusicClipInfo[music].volume; 
		}
        else if (m_MusicShouldFadeInOut)
        {
            m_fCurrentMusicFadeTime = m_MusicFadeTime;

            // The active source is still playing, so the new track waits at volume 0 on the other
            // source; Update fades the old one out, swaps, and then starts it.
            AudioSource newMusic = m_MusicSource[1 - m_CurrentMusicSource];
            newMusic.clip = m_Musiclips[(int)music];
            newMusic.loop = m_MusicClipInfo[music].looped;
            newMusic.volume = 0f;

            m_MusicSwitchState = eMusicSwitchState.FADE_OUT_THEN_IN;
            m_fMusicFadeStartVolume = activeMusic.volume;
            m_fMusicFadeEndVolume = m_MusicClipInfo[music].volume;
            m_fMusicFadeTimer = 0f;

            m_CurrentMusic = music;
        }
	}
	
	/// <summary>
	/// Same three paths as PlayMusic(eMusic), but fFadeTime replaces both global settings: zero or
	/// less switches at once, and a positive value sets the fade duration.
	/// </summary>
	public void PlayMusic(eMusic music, float fFadeTime)
	{
        AudioSource activeMusic = m_MusicSource[m_CurrentMusicSource];

        if (m_CurrentMusic == music &&
             activeMusic.clip != null &&
             activeMusic.isPlaying &&
             activeMusic.volume != 0
             && m_MusicSwitchState == eMusicSwitchState.DONE)
        {
            return;
        }

        if (fFadeTime <= 0f)
        {
            if (activeMusic.clip != null && m_bMusicEnabled)
            {
                activeMusic.Stop();
            }

            m_CurrentMusicSource = 1 - m_CurrentMusicSource;
            activeMusic = m_MusicSource[m_CurrentMusicSource];

            m_CurrentMusic = music;

            activeMusic.clip = m_Musiclips[(int)music];
            activeMusic.loop = m_MusicClipInfo[music].looped;
            activeMusic.volume = m_MusicClipInfo[music].volume;

            if (m_bMusicEnabled)
            {
                activeMusic.Play();
            }
        }
        else if ((activeMusic.clip != null && !activeMusic.isPlaying) ||
                  activeMusic.clip == null)
        {
            activeMusic.clip = m_Musiclips[(int)music];
            activeMusic.loop = m_MusicClipInfo[music].looped;
            activeMusic.volume = 0;
            m_CurrentMusic = music;

            m_fCurrentMusicFadeTime = fFadeTime;

            if (m_bMusicEnabled)
            {
                activeMusic.Play();
            }

            m_MusicSwitchState = eMusicSwitchState.FADE_IN;
            m_fMusicFadeStartVolume = 0f;
            m_fMusicFadeEndVolume = m_MusicClipInfo[music].volume;
            // The progress timer is restarted here, so the fade-in always runs the full fFadeTime.
            m_fMusicFadeTimer = 0f;
        }
        else if (fFadeTime > 0f)
        {
            m_fCurrentMusicFadeTime = fFadeTime;

            AudioSource newMusic = m_MusicSource[1 - m_CurrentMusicSource];
            newMusic.clip = m_Musiclips[(int)music];
            newMusic.loop = m_MusicClipInfo[music].looped;
            newMusic.volume = 0f;

            m_MusicSwitchState = eMusicSwitchState.FADE_OUT_THEN_IN;
            m_fMusicFadeStartVolume = activeMusic.volume;
            m_fMusicFadeTimer = 0f;

            m_CurrentMusic = music;

            m_fMusicFadeEndVolume = m_MusicClipInfo[music].volume;
        }
	}
	
	/// <summary>
	/// With a positive time, Update's FADE_OUT case lowers the active source to 0 and then stops
	/// it. clearQueue also drops queued tracks, which Update would otherwise start once the source
	/// is silent.
	/// </summary>
	public void StopMusic( float fFadeOutTime = 0, bool clearQueue = false )
	{
        // With a fade time of zero the source stops at once. A pending switch state is
        // cancelled.
        m_fCurrentMusicFadeTime = fFadeOutTime;

        if (fFadeOutTime > 0f)
        {
            m_fMusicFadeStartVolume = m_MusicSource[m_CurrentMusicSource].volume;
            m_fMusicFadeTimer = 0f;

            m_MusicSwitchState = eMusicSwitchState.FADE_OUT;
        }
        else if (m_MusicSource[m_CurrentMusicSource] != null)
        {
            m_MusicSource[m_CurrentMusicSource].Stop();
            m_MusicSwitchState = eMusicSwitchState.DONE;
        }

        if (clearQueue)
            ClearQueue();
	}

    /// <summary>
    /// Follows the global fade settings: it fades over m_MusicFadeTime when fading is on and the
    /// time is positive, and otherwise stops the active source at once.
    /// </summary>
    public void StopMusic()
    {
        m_fCurrentMusicFadeTime = m_MusicFadeTime;
        if (m_MusicShouldFadeInOut && m_MusicFadeTime > 0.0f)
        {
            m_fMusicFadeStartVolume = m_MusicSource[m_CurrentMusicSource].volume;
            m_fMusicFadeTimer = 0.0f;

            m_MusicSwitchState = eMusicSwitchState.FADE_OUT;
        }
        else if (m_MusicSource[m_CurrentMusicSource] != null)
        {
            m_MusicSource[m_CurrentMusicSource].Stop();
        }          
    }
	
	/// <summary>
	/// Loads every track at startup, one synchronous Resources.Load each. A path that fails leaves
	/// a null entry, and that track then plays nothing.
	/// </summary>
	void LoadMusic()
	{
		for ( int sound = 0; sound < (int)eMusic.COUNT; ++sound )
		{
            m_Musiclips[sound] = (AudioClip)Resources.Load(m_MusicClipInfo[(eMusic)sound].filePath, typeof(AudioClip));
		}
	}
	
	/// <summary>
	/// Disabling stops both sources but keeps their clips and m_CurrentMusic. Enabling calls
	/// PlayMusic for m_CurrentMusic; that is not the early-return case, because the source is no
	/// longer playing.
	/// </summary>
	public void ToggleMusicGlobal( bool bEnabled )
	{
		if( m_bMusicEnabled != bEnabled )
		{
			m_bMusicEnabled = bEnabled;
			if( bEnabled )
			{
				PlayMusic( m_CurrentMusic );			
			}
			else
			{
				if( m_MusicSource[m_CurrentMusicSource].clip != null)
	            {
					m_MusicSource[m_CurrentMusicSource].Stop();
	            }
				if( m_MusicSource[ 1 - m_CurrentMusicSource].clip != null)
	            {
					m_MusicSource[ 1 - m_CurrentMusicSource].Stop();
	            }
			}
		}
		m_bMusicEnabled = bEnabled;
	}

    /// <summary>
    /// Only sets up state and starts the asynchronous load; Update performs the transition.
    /// Requesting the ambient that is already current does nothing.
    /// </summary>
    public void ChangeAmbient(eAmbient newAmbient, float fFadeTime = 0, eAmbientTransitionType transitionType = eAmbientTransitionType.FADE_IN_OUT)
    {
        // NOT_SET fades out whatever is playing. The start volume of 0 means the lerp holds the
        // volume at 0, so the clip is silenced and unloaded within the first frame, not over
        // fFadeTime.
        if (newAmbient == eAmbient.NOT_SET)
        {
            m_nActiveAmbient = 0;
            m_CurrentAmbient = null;

            m_AmbientSwitchState = eAmbientSwitchState.FADE_OUT;
            m_fAmbientFadeTimer = 0f;
            m_fCurrentAmbientFadeTime = fFadeTime;
            m_fAmbientStartVolume = 0f;
        }
        else
        {
            if (m_CurrentAmbient == null || newAmbient != m_CurrentAmbient.ambient)
            {
                if (m_CurrentAmbient == null)
                {
                    // With no current ambient there is nothing to fade out, so the state goes
                    // straight to waiting for the load.
                    m_AmbientSwitchState = eAmbientSwitchState.RELOAD;
                    m_fAmbientStartVolume = 0f;
                    m_fAmbientFadeTimer = 0f;
                }
                else if (transitionType == eAmbientTransitionType.CROSS_FADE)
                {
                    // The cross-fade runs at the fixed rate in Update; fFadeTime does not apply to
                    // it.
                    m_AmbientSwitchState = eAmbientSwitchState.CROSS_FADE;
                }
                else
                {
                    m_AmbientSwitchState = eAmbientSwitchState.FADE_OUT;
                    m_fAmbientFadeTimer = 0f;
                    m_fCurrentAmbientFadeTime = fFadeTime;
                    // The fade-out starts from the old entry's configured volume, not from the
                    // source's live volume.
                    m_fAmbientStartVolume = m_CurrentAmbient.volume;
                }

                cAmbientClipInfo newInfo = m_AmbientClipInfo[newAmbient];
                // Loads by path with no type filter; Update casts the result to AudioClip.
                m_AmbientRequest = Resources.LoadAsync(newInfo.filePath);

                m_CurrentAmbient = newInfo;
            }
        }
    }

    /// <summary>
    /// Clearing m_CurrentAmbient makes the FADE_OUT step end in DONE instead of RELOAD once both
    /// sources are empty.
    /// </summary>
    public void StopAmbient(float fFadeOutTime = 0f)
    {
        m_CurrentAmbient = null;
        m_AmbientSwitchState = eAmbientSwitchState.FADE_OUT;
        m_fAmbientFadeTimer = 0f;
        m_fCurrentAmbientFadeTime = fFadeOutTime;

        // Starts the fade from the live volume of whichever source still holds a clip, the active
        // one first, matching the order the FADE_OUT step uses.
        if (m_Ambient[m_nActiveAmbient].clip != null)
        {
            m_fAmbientStartVolume = m_Ambient[m_nActiveAmbient].volume;
        }
        else
        {
            m_fAmbientStartVolume = m_Ambient[1 - m_nActiveAmbient].volume;
        }
    }

    /// <summary>
    /// Looks up the loaded sound, picks a clip variant, settles delay and volume, and passes them
    /// to PlaySound. With allowDuplicates false, the call does nothing while any channel holding
    /// this sound is playing.
    /// </summary>
    public void TryPlaySound(eSound sound, float? delay = null, bool allowDuplicates = true, int variant = -1,bool bypassReverb = true,float fPitch = 1.0f, float? volume = null,bool bFadeIn = false)
    {
        // An unknown sound leaves the scratch struct at its default, with a null clip and no
        // variants, and ends in the error log below.
        m_SoundsLoaded.TryGetValue(sound, out m_TemporarySoundData);

        if (!allowDuplicates)
        {
            for (int i = 0; i < m_AudioChannels; ++i)
            {
                if (m_SoundsPlayedOnChannel[i] == sound && m_Channels[i].isPlaying)
                {
                    return;
                }
            }
        }

        AudioClip playSound = m_TemporarySoundData.m_AudioClip;

        int variantCount = 0;
        if (m_TemporarySoundData.m_AudioClipVariants != null)
        {
            variantCount = m_TemporarySoundData.m_AudioClipVariants.Count;
        }

        // variant 0 means the base clip. variant -1 picks at random, and a value from 1 to the
        // number of loaded variants picks that variant counting from 1. Any larger value keeps the
        // base clip.
        if (variantCount > 0 && variant != 0)
        {
            if (variant == -1)
            {
				// The integer Range excludes its upper bound, so with 2 variants it returns 0, 1
				// or 2: 0 keeps the base clip, and 1 or 2 pick the first or second variant. Each
				// of the three clips is equally likely.
				int random = UnityEngine.Random.Range( 0, variantCount + 1 );
                if (random > 0)
                {
                    playSound = m_TemporarySoundData.m_AudioClipVariants[random - 1];
                }
                else
                {
                    playSound = m_TemporarySoundData.m_AudioClip;
                }
            }
            else if (variant < variantCount + 1)
            {
                playSound = m_TemporarySoundData.m_AudioClipVariants[variant - 1];
            }
        }

        if (playSound != null)
        {
            // An explicit delay overrides the configured one, and a configured delay is only used
            // when the caller passed none.
            if (delay == null && m_SoundIsDelayed.ContainsKey(sound))
            {
                delay = m_SoundIsDelayed[sound];
            }

            // The per-call volume scales the configured volume. For example, 0.8 configured and
            // 0.5 passed give 0.4 on the channel.
            if (volume != null)
            {
                PlaySound(playSound, sound, m_TemporarySoundData.m_bLoop, delay, m_TemporarySoundData.volume * (float)volume, bypassReverb, fPitch,bFadeIn);
            }
            else
            {
                PlaySound(playSound, sound, m_TemporarySoundData.m_bLoop, delay, m_TemporarySoundData.volume,bypassReverb,fPitch,bFadeIn);
            }

        }
        else
        {
            Debug.LogError("Trying to play sound which was not loaded properly -> " + sound + ". Check sounds list.");
        }
    }

    /// <summary>
    /// Stops every channel that holds this sound. Calls for sounds that were never loaded do
    /// nothing.
    /// </summary>
    public void StopSound(eSound sound,bool bFadeOut = false)
    {
        if (m_SoundsLoaded.ContainsKey(sound))
        {
            for (int i = 0; i < m_AudioChannels; ++i)
            {
                if (m_SoundsPlayedOnChannel[i] == sound)
                {
                    if (bFadeOut)
                    {
                        // Removes a pending fade target for the channel first, so that pass does
                        // not raise the volume while the fade-out lowers it.
                        int toFadeCount = m_SoundsToFade.Count;
                        if (toFadeCount > 0)
                        {
                            for (int j = 0; j != toFadeCount; ++j)
                            {
                                if (m_SoundsToFade[j].sound == i)
                                {
                                    m_SoundsToFade.RemoveAt(j);
                                    break;
                                }
                            }
                        }

                        m_SoundsToFadeOut.Add(i);
                    }
                    else if (m_Channels[i] != null)
                    {
                        m_Channels[i].Stop();
                        m_Channels[i].loop = false;
                    }

                    // The channel is marked free at once, even while it is still fading out, so
                    // IsSoundPlaying and later StopSound calls no longer see it.
                    m_SoundsPlayedOnChannel[i] = eSound.COUNT;
                }	
            }
        }
    }
	
	/// <summary>
	/// Chooses a channel, starting at m_NextFreeChannel, and plays the clip on it. Channels are
	/// reused round-robin, so once all are busy, the oldest choice is cut off.
	/// </summary>
	private void PlaySound( AudioClip soundToPlay ,eSound sound, bool bLoop, float? delay,float fVolume, bool bBypassReverb,float fPitch,bool bFadeIn)
	{
        AudioSource audio = m_Channels[m_NextFreeChannel];

		// A search starts only when the next channel holds a playing loop. A playing one-shot
		// there is simply replaced. For example, with 4 channels, the pointer at 2, channel 2
		// looping, channel 3 busy and channel 0 idle, the search settles on channel 0.
		if( audio.loop && audio.isPlaying )
		{
			int tempIndex = m_NextFreeChannel;
			for( int i = 0; i < m_AudioChannels ; ++i )
			{
				m_NextFreeChannel++;
		        if( m_NextFreeChannel >= m_AudioChannels )
		        {
		            m_NextFreeChannel = 0;
		        }
		        audio = m_Channels[m_NextFreeChannel];
				
				if( !audio.isPlaying )
				{
					break;
				}
			}
			// Every channel is busy, so the second scan takes the first channel that is not set to
			// loop, even if it is playing; it is stopped below. If every channel loops, the scan
			// wraps back to the starting channel, and its loop is replaced.
			if( audio.isPlaying ) // still playing?
			{
				m_NextFreeChannel = tempIndex;
				for( int i = 0; i < m_AudioChannels ; ++i )
				{
					m_NextFreeChannel++;
			        if( m_NextFreeChannel >= m_AudioChannels )
			        {
			            m_NextFreeChannel = 0;
			        }
			        audio = m_Channels[m_NextFreeChannel];
					
					if( !audio.loop )
					{
						break;
					}
				}
			}
		}


        if ( audio.isPlaying && m_bSoundEnabled )
        {
            audio.Stop();
        }
        
        // The owner mark and clip are set even when sound is disabled, so the channel counts as
        // taken although nothing plays.
        m_SoundsPlayedOnChannel[m_NextFreeChannel] = sound;
        audio.clip = soundToPlay;

        bool bPlay = m_bSoundEnabled;

        if (bPlay)
        {
            // With a fade-in the channel starts silent, and Update raises it to fVolume at 3 per
            // second.
            if (bFadeIn)
            {
                sSoundFade temp = new sSoundFade();
                temp.sound = m_NextFreeChannel;
                temp.volume = fVolume;

                m_SoundsToFade.Add(temp);

                audio.volume = 0;
            }
            else
            {
                audio.volume = fVolume;
            }

            audio.bypassReverbZones = bBypassReverb;
            audio.pitch = fPitch;

            if (delay == null)
            {
                audio.Play();
            }
            else
            {
                // PlayDelayed takes seconds, so the clip starts after that many seconds.
                audio.PlayDelayed((float)delay);
            }
        }

		// Set after playback starts, and set even when sound is disabled, so the chooser above can
		// tell looping channels apart.
		audio.loop = bLoop;


        m_NextFreeChannel++;
        if (m_NextFreeChannel >= m_AudioChannels)
        {
            m_NextFreeChannel = 0;
        }
	}
	
    /// <summary>
    /// Loads the base clip and any variants for each sound that has an inspector row, and stores
    /// one cSoundData per sound in m_SoundsLoaded. Sounds without a row stay out of the dictionary.
    /// </summary>
    void LoadCommonSounds()
    {
        for (eSound sound = eSound.BUTTON; sound != eSound.COUNT; ++sound)
        {
            m_TemporarySoundData.m_Type = sound;
            // Cleared for every sound, so a sound with no working variants never inherits the list
            // built for the sound before it.
            m_TemporarySoundData.m_AudioClipVariants = null;

            cSoundClipInfo info;

            if (m_SoundsPath.TryGetValue(sound, out info))
            {
                // A missing base clip is stored as null; TryPlaySound reports it when that clip
                // would be chosen.
                m_TemporarySoundData.m_AudioClip = (AudioClip)Resources.Load(info.filePath, typeof(AudioClip));

                for (int arrayIndex = 0; arrayIndex < info.variantFilePaths.Length; ++arrayIndex)
                {
                    AudioClip variant = (AudioClip)Resources.Load(info.variantFilePaths[arrayIndex], typeof(AudioClip));
                    if (variant != null)
                    {
                        if (m_TemporarySoundData.m_AudioClipVariants == null)
                        {
                            m_TemporarySoundData.m_AudioClipVariants = new List<AudioClip>();
                        }
                        m_TemporarySoundData.m_AudioClipVariants.Add(variant);
                    }
                    else
                    {
                        Debug.LogError("Could not load sound " + sound.ToString() + ". Missing file at path: Assets/Resources/" + info.variantFilePaths[arrayIndex]);
                    }
                }
                // Reads the tables Awake built, so this method must run after them.
                m_TemporarySoundData.m_bLoop = m_SoundIsLooped.ContainsKey(sound);
                m_TemporarySoundData.volume = m_SoundVolume[sound];

                m_SoundsLoaded.Add(sound, m_TemporarySoundData);
            }
        }
    }

	public void RegisterInGameSound( cIngameSound sound )
	{
		m_IngameSounds.Add( sound );
	}
	
    /// <summary>
    /// Pauses or resumes the ambient source and every non-UI channel, and forwards the state to the
    /// registered in-game sounds. It does nothing while sound is disabled, so m_bSoundsPaused does
    /// not change then either.
    /// </summary>
    public void PauseIngameSounds(bool bPaused)
    {
		if( m_bSoundEnabled == false )
		{
			return;
		}
		
        for (int i = 0, max = m_IngameSounds.Count; i != max; ++i)
        {
            m_IngameSounds[i].SetSoundPaused(bPaused);
        }
		
		if( !bPaused )
		{
        if (m_CurrentAmbient != null)
        {
            // Only the active ambient source is resumed; the other one is left as it is.
            m_Ambient[m_nActiveAmbient].UnPause();
        }

			for( int i = 0; i < m_AudioChannels; ++i )
	        {
            if (m_ChannelAudioPaused[i])
            {
                m_ChannelAudioPaused[i] = false;
                m_Channels[i].UnPause();
            }
        }
        }
        else
        {
            if (m_CurrentAmbient != null)
            {
                m_Ambient[m_nActiveAmbient].Pause();
            }

            for (int i = 0; i < m_AudioChannels; ++i)
            {
                if (m_Channels[i].isPlaying)
                {
                    // Channels playing a sound marked UISound keep playing and are not flagged, so
                    // unpausing leaves them alone.
                    if (!m_SoundIsUsedInUI.ContainsKey(m_SoundsPlayedOnChannel[i]))
                    {
                        m_ChannelAudioPaused[i] = true;
                        m_Channels[i].Pause();
                    }
                }
		}
        }
        // Subscribers are notified only when the paused state actually changes, not on repeated
        // calls with the same value.
        if( m_bSoundsPaused != bPaused )
        {
            m_bSoundsPaused = bPaused;
            onPauseChanged(bPaused);
        }
    }
	
	public bool AreSoundsPaused()
	{
		return m_bSoundsPaused;
	}

	/// <summary>
	/// Disabling stops every channel that has a clip and clears all owner marks, so no channel is
	/// left marked as holding a sound. It also stops or plays the active ambient source and tells
	/// the registered sounds.
	/// </summary>
	public void ToggleSoundsGlobal( bool bEnabled )
	{
		if( m_bSoundEnabled && !bEnabled )
		{
			for( int i = 0; i < m_AudioChannels ; ++i )
			{
				if( m_Channels[i].clip != null)
	            {
					m_Channels[i].Stop();
	            }
				m_SoundsPlayedOnChannel[i] = eSound.COUNT;
			}			
		}
		m_bSoundEnabled = bEnabled;
		for( int i = 0, max = m_IngameSounds.Count; i != max; ++i )
		{
			m_IngameSounds[ i ].SetSoundEnabled( bEnabled );
		}

        if (bEnabled)
        {
            m_Ambient[m_nActiveAmbient].Play();
        }
        else
        {
            m_Ambient[m_nActiveAmbient].Stop();
        }
	}

	/// <summary>
	/// Retargets every channel holding the sound to its configured volume times the factor. Update
	/// then moves the volume toward the target at 3 per second.
	/// </summary>
	public void ChangeSoundVolume( eSound sound, float volume )
	{
        if (m_SoundsLoaded.ContainsKey(sound))
        {
            for (int i = 0; i < m_AudioChannels; ++i)
            {
                if (m_SoundsPlayedOnChannel[i] == sound)
                {
                    // For example, a configured 0.8 with a factor of 0.25 gives a target of 0.2.
                    float newVolume = m_SoundVolume[sound] * volume;

                    int toFadeCount = m_SoundsToFade.Count;
                    if (toFadeCount > 0)
                    {
                        for (int toFadeIndex = 0; toFadeIndex != toFadeCount; ++toFadeIndex)
                        {
                            // If the channel already has a fade entry, its target is replaced, so
                            // Update never holds two targets for one channel.
                            if (m_SoundsToFade[toFadeIndex].sound == i)
                            {
                                sSoundFade fade = m_SoundsToFade[toFadeIndex];
                                fade.volume = newVolume;
                                m_SoundsToFade[toFadeIndex] = fade;
                                return;
                            }
                        }
                    }
                    sSoundFade newFade = new sSoundFade();
                    newFade.volume = newVolume;
                    newFade.sound = i;
                    m_SoundsToFade.Add(newFade);
                }
            }
        }
	}

    /// <summary>
    /// Target volume for one channel; the sound field is a channel index, not an eSound value.
    /// </summary>
    [Serializable]
    struct sSoundFade
    {
        public float volume;
        public int sound;
    }
	
	public bool IsAudioEnabled()
	{
		return m_bSoundEnabled;
	}
	public bool IsMusicEnabled()
	{
		return m_bMusicEnabled;
	}
	
	/// <summary>
	/// Sounds that were never loaded report false without scanning the channels.
	/// </summary>
	public bool IsSoundPlaying( eSound sound )
	{
		if( m_SoundsLoaded.ContainsKey( sound ) )
		{
			for( int i = 0; i < m_AudioChannels ; ++i )
			{
				// Only a channel that owns the sound and is playing counts. A finished channel
				// that still holds the owner mark is skipped.
				if( m_SoundsPlayedOnChannel[i] == sound )
				{
					if( m_Channels[i].isPlaying )
					{					
						
						return true;
					}
				}	
			}	
		}
		return false;
	}
	
	/// <summary>
	/// Relies on eAmbient using the same numbering as Enums.eIsland; the value is cast, not looked
	/// up.
	/// </summary>
	public eAmbient GetAmbient( Enums.eIsland island )
	{
		return (eAmbient)island;
	}

    public enum eAmbientTransitionType
    {
        FADE_IN_OUT,
        CROSS_FADE
    };

    private enum eAmbientSwitchState
    {
        FADE_OUT,
        RELOAD,
        FADE_IN,
        CROSS_FADE,
        DONE
    };

    private enum eMusicSwitchState
    {
        FADE_OUT_THEN_IN,
        FADE_IN,
        FADE_OUT,
        DONE
    };
	
	/// <summary>
	/// Counts only the variants that actually loaded. Unknown sounds return 0 through the default
	/// scratch struct.
	/// </summary>
	public int GetSoundVariationCount( eSound sound )
	{
		m_SoundsLoaded.TryGetValue( sound, out m_TemporarySoundData );
        int loadedVariations = 0;
		if (m_TemporarySoundData.m_AudioClipVariants != null)
		{
			loadedVariations = m_TemporarySoundData.m_AudioClipVariants.Count;
		}
		return loadedVariations;
	}
	
	/// <summary>
	/// Exact, case-sensitive match against the enum names from BUTTON up; NOT_SET if none matches.
	/// </summary>
	public static eSound GetSound( string sound )
	{
		for( int i = (int)cAudioManager.eSound.BUTTON; i < (int)cAudioManager.eSound.COUNT; ++i )
		{
			if( ((cAudioManager.eSound)i).ToString() == sound )
			{
				return (cAudioManager.eSound)i;
			}
		}
		return cAudioManager.eSound.NOT_SET;
	}
	
	/// <summary>
	/// Returns the first sound in enum order whose name contains the text. For example, "HAPPY"
	/// yields VO_ANGELA_HAPPY_01, and an empty string yields BUTTON.
	/// </summary>
	public static eSound GetSoundContaining( string sound )
	{
		for( int i = (int)cAudioManager.eSound.BUTTON; i < (int)cAudioManager.eSound.COUNT; ++i )
		{
			if( ((cAudioManager.eSound)i).ToString().Contains(sound) )
			{
				return (cAudioManager.eSound)i;
			}
		}
		return cAudioManager.eSound.NOT_SET;
	}

    /// <summary>
    /// Size of one character's voice-over block, counted from the first to the last ANGELA entry:
    /// 13.
    /// </summary>
    public int GetVOCount()
    {
        return (int)(cAudioManager.eSound.VO_ANGELA_SAD_02 - cAudioManager.eSound.VO_ANGELA_FIDGET_CRAB + 1);
    }

    /// <summary>
    /// Maps a voice-over sound from the first (ANGELA) block to the same line for another
    /// character, by adding whole block sizes. For example, VO_ANGELA_HAPPY_01 for GINGER gains 2 ×
    /// 13 = 26 and becomes VO_GINGER_HAPPY_01. Characters not listed keep the sound unchanged.
    /// </summary>
    public cAudioManager.eSound GetVOForCharacter(cAudioManager.eSound sound,Enums.eCharacter character)
    {
        int offset = GetVOCount();

        switch (character)
        {
            case Enums.eCharacter.BEN:
            case Enums.eCharacter.BEN_IRON:
            {
                sound += offset;
                break;
            }
            case Enums.eCharacter.GINGER:
            {
                sound += offset *2;
                break;
            }
            case Enums.eCharacter.HANK:
            case Enums.eCharacter.HANK_KUNG_FU:
            {
                sound += offset *3;
                break;
            }
            case Enums.eCharacter.TOM:
            {
                sound += offset *4;
                break;
            }
        }

        return sound;
    }

    public void StopVO()
    {
        // Finds the start of the equipped character's block, then fades out all 13 sounds in it.
        int firstIndexOfVO = (int)Main.AudioManager.GetVOForCharacter(eSound.VO_ANGELA_FIDGET_CRAB, Main.SaveDataPlayer.CharacterEquipped);
        int lastIndexOfVO = firstIndexOfVO + GetVOCount();

        for( int i = firstIndexOfVO; i < lastIndexOfVO; ++i )
        {
            StopSound( (eSound)i,true );
        }
    }

    /// <summary>
    /// True only for the menu highlight and select lines of the five voice-over blocks.
    /// </summary>
    public bool IsCharacterSelectVO(eSound sound)
    {
        if(    sound == eSound.VO_ANGELA_MENU_HIGHLIGHT 
            || sound == eSound.VO_ANGELA_MENU_SELECT

            || sound == eSound.VO_BEN_MENU_HIGHLIGHT 
            || sound == eSound.VO_BEN_MENU_SELECT 

            || sound == eSound.VO_GINGER_MENU_HIGHLIGHT 
            || sound == eSound.VO_GINGER_MENU_SELECT 

            || sound == eSound.VO_HANK_MENU_HIGHLIGHT 
            || sound == eSound.VO_HANK_MENU_SELECT 

            || sound == eSound.VO_TOM_MENU_HIGHLIGHT 
            || sound == eSound.VO_TOM_MENU_SELECT
            )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fades out every menu highlight and select line, whichever character is equipped.
    /// </summary>
    public void StopCharacterSelectVO()
    {
        StopSound( eSound.VO_ANGELA_MENU_HIGHLIGHT , true );
        StopSound( eSound.VO_ANGELA_MENU_SELECT , true );

        StopSound( eSound.VO_BEN_MENU_HIGHLIGHT , true );
        StopSound( eSound.VO_BEN_MENU_SELECT , true );

        StopSound( eSound.VO_GINGER_MENU_HIGHLIGHT , true );
        StopSound( eSound.VO_GINGER_MENU_SELECT , true );

        StopSound( eSound.VO_HANK_MENU_HIGHLIGHT , true );
        StopSound( eSound.VO_HANK_MENU_SELECT , true );

        StopSound( eSound.VO_TOM_MENU_HIGHLIGHT , true );
        StopSound( eSound.VO_TOM_MENU_SELECT , true );
    }
};
