/*
 * Runs the one-time intro timeline. Create loads and instantiates the master prefab and turns off
 * the menu camera, and Play starts the director and a countdown that is shorter than the timeline.
 * When the countdown ends, Update records that the intro was shown and moves the game to race
 * preparation. Destroy tears the scene down, turns the camera back on and can select the player's
 * island.
 */
using UnityEngine;

public class cIntroScene : MonoBehaviour
{
    private GameObject m_Master;
    private UnityEngine.Playables.PlayableDirector m_PlayableDirector;

    public float m_TimeReduction;
    private bool m_bPlaying;
    private float m_fTimer;

    public bool m_CreateIslandAtEnd = false;

    private void Awake()
    {
        Main.IntroScene = this;
        Main.ClassInitialised(this);
    }

    private void Update()
    {
        if (m_PlayableDirector != null && m_bPlaying)
        {
            // The countdown only runs after Play, and after Create has found a director.
            m_fTimer -= Time.deltaTime;
            if (m_fTimer <= 0f)
            {
                m_bPlaying = false;
                Main.SaveDataPlayer.SetShownIntroScene();
                Main.GameManager.TransitionToState(cGameManager.eState.PREPARING_RACE, false);
            }
        }
    }

    public void Create()
    {
        m_bPlaying = false;

        // Create the IntroScene and all the IntroObjects
        GameObject prefab = Resources.Load<GameObject>("IntroSceneMaster");
        m_Master = (GameObject)Instantiate(prefab);
        m_PlayableDirector = m_Master.GetComponent<UnityEngine.Playables.PlayableDirector>();
        
        // Turn off the MainMenu Camera
        Main.Camera.m_CurvedWorldController.SetActive(false);
        Main.Camera.gameObject.SetActive(false);
    }

    public void Destroy()
    {
        // Does nothing unless Create has run since the last teardown.
        if (m_Master != null)
        {
            if (m_CreateIslandAtEnd)
            {
                // Create the selected Island for the user
                Main.IslandManager.SetIslandSelected(Main.SaveDataPlayer.TitleIslandSelected, false);
            }

            // Turn on the MainMenu Camera
            Main.Camera.gameObject.SetActive(true);

            // The GameObject argument makes this call Unity's object Destroy rather than this
            // method.
            Destroy(m_Master);
            m_Master = null;
            m_PlayableDirector = null;
            m_bPlaying = false;
        }
    }

    public void Play()
    {
        if (m_PlayableDirector != null)
        {
            m_PlayableDirector.Play();
            m_bPlaying = true;
            // Example: a 30-second timeline with m_TimeReduction 2 hands over to race preparation
            // after 28 seconds.
            m_fTimer = (float)m_PlayableDirector.duration - m_TimeReduction;
        }
    }

    public bool ShouldShow()
    {
        return !Main.SaveDataPlayer.HasShownIntroScene();
    }
}
