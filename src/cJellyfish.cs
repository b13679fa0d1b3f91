/*
 * Moves a jellyfish bounce pad along two curves taken from the tweakables: a sideways movement
 * curve driven by elapsed time and an up-and-down wobble curve played over randomly chosen
 * periods. Awake swaps in the jellyfish's own collider for the base trampoline's, OnEnable picks a
 * random start point, and Update advances both timers each frame.
 */
using UnityEngine;

public class cJellyfish : cTrampoline
{
    public Transform m_Jellyfish;
    private Animator m_Animator;

    private AnimationCurve m_Movement;
    private AnimationCurve m_Wobbble;
    private Vector2 m_WobbleTimeRange;

    private float m_fMovementTime;
    private float m_fMovementTimer;

    private float m_fWobbleTime;
    private float m_fWobbleTimer;

    public override void Awake()
    {
        m_SphereCollider = m_Jellyfish.GetComponent<SphereCollider>();
        m_Animator = m_Jellyfish.GetComponent<Animator>();

        m_Movement = Main.TweakablesManager.m_JellyfishMovement;
        m_Wobbble = Main.TweakablesManager.m_JellyfishWobble;
        m_WobbleTimeRange = Main.TweakablesManager.m_JellyfishWobbleTimeRange;
        // The time of the last key is the curve's length, used only to pick a random start point.
        m_fMovementTime = m_Movement.keys[m_Movement.length - 1].time;
    }

    private void OnEnable()
    {
        m_fMovementTimer = Random.Range(0f, m_fMovementTime);
        m_fWobbleTimer = 0f;
        m_fWobbleTime = Random.Range(m_WobbleTimeRange.x, m_WobbleTimeRange.y);

        float x = m_Movement.Evaluate(m_fMovementTimer);
        // The wobble curve is sampled at a raw zero here, which matches Update's normalised input
        // at the start of a period.
        float y = m_Wobbble.Evaluate(m_fWobbleTimer);
        m_Jellyfish.localPosition = new Vector3(x, y, 0f);
    }

    private void Update()
    {
        m_fMovementTimer += Time.deltaTime;
        m_fWobbleTimer += Time.deltaTime;

        if (m_fWobbleTimer > m_fWobbleTime)
        {
            // Subtracting keeps any overshoot: a timer of 2.1 over a 2-second period carries 0.1
            // into the newly chosen period.
            m_fWobbleTimer -= m_fWobbleTime;
            m_fWobbleTime = Random.Range(m_WobbleTimeRange.x, m_WobbleTimeRange.y);
        }

        // The movement timer never wraps, so past the last key the curve's own wrap mode decides
        // the value.
        float x = m_Movement.Evaluate(m_fMovementTimer);
        // The wobble curve is sampled from 0 to 1 over each period, so its shape stretches to
        // whatever length was drawn.
        float y = m_Wobbble.Evaluate(m_fWobbleTimer / m_fWobbleTime);
        m_Jellyfish.localPosition = new Vector3(x, y, 0f);
    }

    public void OnPlayerLand()
    {
        m_Animator.SetTrigger("Jump");
    }
}
