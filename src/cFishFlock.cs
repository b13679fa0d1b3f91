/*
 * Steers one fish each frame toward the average position of nearby fish, shifted by the shared
 * goal, plus a push away from fish that are too close, then moves it forward along its local Z.
 * Neighbours and goal come from the cFishGlobalFlock found on a parent, which owns the fish list.
 * ScaredFish switches the fish to a random forward-biased heading at three times speed until the
 * fear timer runs out. After that, a one-second cooldown keeps it at 1.2 times speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class cFishFlock : MonoBehaviour
{
    Vector3 averageHeading;
    Vector3 averagePosition;

    cFishGlobalFlock m_FishGlobalFlock;
    public bool m_bScared = false;
    float m_fFearTimer = 0;
    float m_fCooldownTimer = 0;
    Vector3 randomDirection;

    public float speed = 1.0f;
    public float rotationSpeed = 6.0f;
    public float neighborDistance = 250.0f;
    public float spread = 2.0f;

    void Awake()
    {
        m_FishGlobalFlock = GetComponentInParent<cFishGlobalFlock>();
    }

	void Start()
	{
        // Each fish draws its own speed, between 90% and 100% of the set value, and its own turn
        // rate, between 70% and 100%.
        speed = UnityEngine.Random.Range(speed * 0.9f, speed);
        rotationSpeed = UnityEngine.Random.Range(rotationSpeed * 0.7f, rotationSpeed);
	}

    public void ScaredFish() 
    {
        // A repeat scare while already scared only raises the remaining time to at least 0.2 s; a
        // fresh scare starts a 1 s timer. Either way a new escape heading is drawn.
        if(m_bScared)
        {
            m_fFearTimer = Mathf.Max(0.2f, m_fFearTimer);
        }
        else
        {
            m_bScared = true;
            m_fFearTimer = 1.0f;
        }
        
        // The escape heading is a random unit vector flipped to positive Z. Y is clamped to
        // -0.1..0.6 after normalising, so the result may not be unit length.
        randomDirection = UnityEngine.Random.insideUnitSphere.normalized;
        if(randomDirection.z < 0)
        {
            randomDirection.z *= -1;
        }

        randomDirection.y = Mathf.Clamp(randomDirection.y, -0.1f, 0.6f);

    }

    void Update()
    {
        if (m_bScared)
        {
            m_fFearTimer -= Time.deltaTime;
            
            // When fear runs out, the 1 s cooldown starts; it only counts down while the fish is
            // not scared.
            if (m_fFearTimer < 0)
            {
                m_bScared = false;
                m_fCooldownTimer = 1.0f;
            }
        }
        else
        {
            if(m_fCooldownTimer > 0)
            {
                m_fCooldownTimer -= Time.deltaTime;
            }
        }

        List<Transform> allFish = m_FishGlobalFlock.allFish;

        averageHeading = new Vector3();
        averagePosition = new Vector3();

        Vector3 localSpaceGoal = m_FishGlobalFlock.goalPos;
        int nGroupSize = 0;

        int iAllFishLength = allFish.Count;
        for (int i = 0; i < iAllFishLength; i++) 
        {
            Transform currentFish = allFish[i];

            if (currentFish != this.transform) 
            {
                Vector3 differenceVector = this.transform.position - currentFish.position;
                float sqrMeDistance = differenceVector.sqrMagnitude;

                // Squared distances are compared, so no square roots are needed. Any fish within
                // neighborDistance counts toward the average position, and any within spread also
                // adds its offset from this fish, pushing this one away.
                if (sqrMeDistance <= neighborDistance*neighborDistance) 
                {
                    averagePosition += currentFish.position;
                    nGroupSize++;

                    if (sqrMeDistance < spread*spread) 
                    {
                        averageHeading += differenceVector;
                    }
                }
            }
        }

        if (nGroupSize > 0) 
        {
            // The mean neighbour position is shifted by the vector from this fish to the goal. For
            // example, neighbours averaging (0,0,0), goal (10,0,0) and fish (2,0,0) give (8,0,0),
            // so with no close fish the look direction is (6,0,0).
            averagePosition = averagePosition / (float)nGroupSize + (localSpaceGoal - this.transform.position);

            Vector3 directionToLook = averagePosition + averageHeading - this.transform.position;

            // A scared fish ignores the flock heading, but it still only turns when it has at
            // least one neighbour.
            if (m_bScared)
            {
                directionToLook = randomDirection;
            }

            // LookRotation needs a non-zero vector, so a zero direction leaves the rotation
            // unchanged.
            if (directionToLook != Vector3.zero)
                this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(directionToLook), rotationSpeed * Time.deltaTime);
        }

        // Speed multiplier: 3 while scared, 1.2 during cooldown, otherwise 1.
        float fSpeed = 1;

        if(m_bScared)
        {
            fSpeed = 3;
        }
        else if(m_fCooldownTimer > 0)
        {
            fSpeed = 1.2f;
        }

        this.transform.Translate(0, 0, Time.deltaTime * speed * fSpeed);
    }
}
