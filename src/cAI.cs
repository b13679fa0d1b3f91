using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chooses a steering target for one AI racer each frame from the onscreen hazard and reward lists
/// handed over in Initialize; Initialize and Reset must run before DecideTarget.
/// </summary>
public class cAI : MonoBehaviour
{
	public sAIData              		m_AIData;

    private Collider                    m_Collider;
    private List<sFastBounds>           m_OnscreenHazards;                              //!< All onscreen hazards.
    private List<sFastBounds>           m_OnscreenRewards;                              //!< All onscreen rewards.

    private float                       m_fHalfPlaySpace;                               //!< Half the playable width
    private float                       m_fInverseTrackLength;                          //!< 1.0f / Current track length, avoids divides
    private float                       m_fHazardOffset;                                //!< rand[0,1] to keep behaviour consistent during hazard sets.

    private float                       m_fDestructibleHazardIgnoreOffset;              //!< The destructible hazard ignore offset of this AI.
    [HideInInspector]
    public float                        m_fIndestructibleHazardIgnoreOffset;            //!< The indestructible hazard ignore offset of this AI.
    private float                       m_fSlowdownHazardIgnoreOffset;                  //!< The slowdown hazard ignore offset of this AI.
    private float                       m_fWobbleHazardIgnoreOffset;                    //!< The wobble hazard ignore offset of this AI.
    private float                       m_fRewardIgnoreOffset;                          //!< The reward ignore offset of this AI.
    private float                       m_fPowerupIgnoreOffset;                         //!< The power-up ignore offset of this AI.

    private float                       m_fInverseHorizontalSpeed;                      //!< 1.0f / Horizontal Speed, prevents divides
    private float                       m_fInverseForwardSpeed;                         //!< 1.0f / Current track speed, not always the same as jetski forward speed
    private float                       m_fSmoothingSpeed;                              //!< Increse this to make the AI more responsive, decrese to make it more gradual.

    [HideInInspector]
    public sFastBounds 					m_PlayerBounds 						= new sFastBounds();
    [HideInInspector]
    public Vector3 						m_PlayerCenter						= new Vector3();
    private Vector3 					m_PlayerSize 						= new Vector3();
    [HideInInspector]
    public Vector3 						m_PlayerExtents						= new Vector3();
	public float 						m_fHorizontalSafetyDistance 		= 0.4f; 		//!< The distance the AI tries to keep from any hazards it's avoiding while moving. Increase this to make the AI more cautious

	private List<sFastBounds> 			m_AllHazards                        = new List<sFastBounds>(128);   //!< List of all hazards that need to be dodged
	private List<sFastBounds> 			m_AllRewards 						= new List<sFastBounds>(128); 	//!< List of all rewards that need to be grabbed
    private List<Vector2>               m_FreeZones                         = new List<Vector2>(64);        //!< List of non blocked zones on the track (X = min, Y = max).
    private List<sFastBounds> 			m_HazardsInRange                    = new List<sFastBounds>(64);    //!< List of hazards in range
	private List<sFastBounds>           m_DeadlyHazardsInRange              = new List<sFastBounds>(32);    //!< List of deadly hazards in range

    private sFastBounds                 m_ClosestHazard                     = new sFastBounds();            //!< The last hazard in the list the AI should miss.
	private sFastBounds 				m_FurthestHazard 					= new sFastBounds(); 		    //!< The furthest away hazard in the list
	private sFastBounds 				m_ClosestReward						= new sFastBounds(); 			//!< The closest reward that needs to be grabbed

	private float 						m_fDangerDistance					= 3.0f; 						//!< The distance from a hazard that the player feels safe when looking towards the target
	private float 						m_fRewardDangerDistance 			= 6.0f; 						//!< The distance from a hazard that the player feels safe when looking towards a reward

	private Vector3 					m_Target 							= new Vector3(); 				//!< The target the AI is aiming for
	private Vector3 					m_SmoothedTarget 					= new Vector3(); 				//!< The smoothed target position, used as target to smooth movement.

	private sFastBounds 				m_PreviousSet 						= new sFastBounds(); 			//!< The latest set previously dodged by the AI. Only used to determine a new hazard set has been picked up.

	private cPlayerController 			m_PlayerController; 										//!< The player controller

	private bool 						m_bNoRandomness;												//!< Disables randomness in the target placement when chasing rewards.
    private bool                        m_bNoMiss;                                                      //!< Forces the AI to hit all hazards and pick up all rewards.

    private void Awake()
    {
        m_Collider = GetComponentInChildren<Collider>();
		Main.AIManager.RegisterAIPlayer(this);
		m_PlayerController = GetComponent<cPlayerController>();
    }

    public void Initialize(sAIInitializationInfo initInfo)
    {
        // Track length, horizontal speed and width are taken as non-zero; a zero length or speed
        // gives an infinite inverse here.
        m_fInverseTrackLength = 1.0f / initInfo.trackLength;
        m_fHalfPlaySpace = initInfo.trackWidth * 0.5f;
        m_fInverseHorizontalSpeed = 1.0f / initInfo.horizontalSpeed;
        m_fSmoothingSpeed = initInfo.smoothingSpeed;
        m_OnscreenHazards = initInfo.onscreenHazards;
        m_OnscreenRewards = initInfo.onscreenRewards;
        m_bNoMiss = initInfo.noMiss;
    }

    public void Reset(float startingX, float destructibleOffset, float indestructibleOffset, float slowdownOffset, float wobbleOffset, float rewardOffset, float powerupOffset)
    {
        m_PlayerBounds = new sFastBounds();
        m_PlayerCenter = new Vector3();

        m_AllHazards.Clear();
        m_AllRewards.Clear();
        m_HazardsInRange.Clear();
        m_DeadlyHazardsInRange.Clear();
        m_FreeZones.Clear();

        // Target x starts at 0 while the smoothed target starts at startingX, so until a target is
        // chosen the racer eases toward the track centre.
        m_Target = new Vector3(0.0f, 0.5f, 0.0f);
        m_SmoothedTarget = new Vector3(startingX, 0.5f, 0.0f);

        m_ClosestHazard = new sFastBounds();
        m_FurthestHazard = new sFastBounds();
        m_ClosestReward = new sFastBounds(); 

        m_PreviousSet = new sFastBounds();

        m_fDestructibleHazardIgnoreOffset = destructibleOffset;
        m_fIndestructibleHazardIgnoreOffset = indestructibleOffset;
        m_fSlowdownHazardIgnoreOffset = slowdownOffset;
        m_fWobbleHazardIgnoreOffset = wobbleOffset;
        m_fRewardIgnoreOffset = rewardOffset;
        m_fPowerupIgnoreOffset = powerupOffset;
        // Zero until DecideTarget supplies a speed, so forward hit times read as zero before the
        // first frame.
        m_fInverseForwardSpeed = 0.0f;

        // Tuned probabilities are looked up by the AI player's name; when none are found, the
        // inspector values in m_AIData stay as they are.
        cCDNAiBehaviour.cData aiData = Main.CDNManager.AIBehaviour.GetData(m_PlayerController.m_AIPlayer.ToString());
        if (aiData != null)
        {
            aiData.destructibleIgnoreProbability.GetValue(ref m_AIData.m_fDestructibleHazardIgnoreProbability);
            aiData.indestructibleIgnoreProbability.GetValue(ref m_AIData.m_fIndestructibleHazardIgnoreProbability);
            aiData.slowdownIgnoreProbability.GetValue(ref m_AIData.m_fSlowdownHazardIgnoreProbability);
            aiData.wobbleIgnoreProbability.GetValue(ref m_AIData.m_fWobbleHazardIgnoreProbability);
            aiData.rewardIgnoreProbability.GetValue(ref m_AIData.m_fRewardIgnoreProbability);
            aiData.powerupIgnoreProbability.GetValue(ref m_AIData.m_fPowerupIgnoreProbability);
        }

		// Save bounds and add safety distance from hazards to them.
		Bounds playerBounds = m_Collider.bounds;
		m_PlayerSize = playerBounds.size;
		m_PlayerSize.x += m_fHorizontalSafetyDistance * 2.0f;
		m_PlayerExtents = playerBounds.extents;
		m_PlayerExtents.x += m_fHorizontalSafetyDistance;
    }

    /// <returns>The AI object's target</returns>
    public Vector3 DecideTarget(float speed)
    {
        // A speed of zero makes this infinite, so forward hit times become infinite or NaN.
        m_fInverseForwardSpeed = 1.0f / speed;

        // Update bounds and get all hazards on screen.
		Bounds playerBounds = m_Collider.bounds;
        m_PlayerBounds.min = playerBounds.min;
        m_PlayerBounds.max = playerBounds.max;
        m_PlayerCenter = playerBounds.center;
		m_AllHazards.Clear();
		m_AllRewards.Clear();

        m_AllHazards.AddRange(m_OnscreenHazards);
        m_AllRewards.AddRange(m_OnscreenRewards);

        // Max time until the player hits any hazards in AllHazards
        CalculateHazardsInRange();
        // Calculates AI possible moving area
        CalculateFreeZones();

        // Must run after the free zones are built, since reward chasing and fallback steering both
        // read them.
        ChaseRewards();

        // Smooth movement
        float zDistance = 0.0f;
        // With no reward, m_ClosestHazard is the reference; if no hazard was found either, its
        // default min.z is used.
        if (m_ClosestReward.owner == null)
        {
            zDistance = m_ClosestHazard.min.z;
        }
        else
        {
            zDistance = Mathf.Min(m_ClosestHazard.min.z, m_ClosestReward.min.z);
        }
        // Example with danger distance 3: a hazard 3 or less ahead gives alpha 0 and full
        // smoothing speed, 30 or more gives alpha 1 and a tenth of it, so far threats are
        // approached gently.
        float alpha = Mathf.InverseLerp(m_fDangerDistance, m_fDangerDistance * 10.0f, zDistance - m_PlayerBounds.max.z);
        float smoothingSpeed = Mathf.Lerp(m_fSmoothingSpeed, m_fSmoothingSpeed * 0.1f, alpha);

        // Clamped lerp
        float distance = m_Target.x - m_SmoothedTarget.x;
        float move = smoothingSpeed * Time.deltaTime;
        if (distance > 0.0f)
        {
            move = Mathf.Min(distance, move);
        }
        else
        {
            move = Mathf.Max(-move, distance);
        }
        m_SmoothedTarget.x += move;

        m_SmoothedTarget.z = m_Target.z; // Ease isn't applied to forward movement

        return m_SmoothedTarget;
    }

    /// <summary>Transforms the AllHazards list into a subset of AllHazards with those only in range.</summary>
    private void CalculateHazardsInRange()
	{
		m_HazardsInRange.Clear();
		m_DeadlyHazardsInRange.Clear();
        m_ClosestHazard = new sFastBounds();
        m_FurthestHazard = new sFastBounds();

        int nCount = m_AllHazards.Count;
        for (int i = 0; i < nCount; i++)
		{
			sFastBounds hazard = m_AllHazards[i];

            /// Hazard categories and corresponding checks.
            bool hazardIsIgnored = IsIgnored(hazard);
            // Time to move clear sideways to either side of the hazard; the larger is used, and a
            // negative value means already overlapping in x and is treated as zero.
            float hazardXHitTime = (m_PlayerBounds.min.x - hazard.max.x) * m_fInverseHorizontalSpeed;
            float hazardYHitTime = (hazard.min.x - m_PlayerBounds.max.x) * m_fInverseHorizontalSpeed;
            float hazardZHitTime = (hazard.max.z - m_PlayerBounds.min.z) * m_fInverseForwardSpeed;
            float hazardHitTime = Mathf.Max(hazardXHitTime, hazardYHitTime);
			if (hazardHitTime < 0.0f)
				hazardHitTime = 0.0f;
            // If clearing sideways takes longer than reaching the hazard forwards, it cannot be
            // dodged this way and is skipped here.
            bool hazardHitsYAxis = hazardHitTime > hazardZHitTime;
			// Only hazards within danger distance of the furthest kept one form the current set;
			// the first one beyond ends the whole scan, which assumes the list is ordered by z.
			bool hazardIsTooFar = m_FurthestHazard.owner != null && hazard.min.z > m_FurthestHazard.max.z + m_fDangerDistance;
			bool hazardIsOverheadJump = hazard.min.y > m_PlayerBounds.max.y;

			if (hazardIsIgnored || hazardHitsYAxis || hazardIsOverheadJump)
				continue;

            if (m_ClosestHazard.owner == null)
            {
                m_ClosestHazard = hazard;
            }
            else if (hazardIsTooFar)
            {
                return;
            }

            if (hazard.max.z > m_FurthestHazard.max.z)
            {
                m_FurthestHazard = hazard;
            }

            m_HazardsInRange.Add(hazard);

            // These types remain blocking even in the fallback pass that runs when every zone is
            // closed.
            if (hazard.owner.m_AiNavType == cSpawnableObject.eAINav.HAZARD_INDESTRUCTIBLE
                || hazard.owner.m_AiNavType == cSpawnableObject.eAINav.FINISH_LINE
                || hazard.owner.m_AiNavType == cSpawnableObject.eAINav.RAMP)
            {
                m_DeadlyHazardsInRange.Add(hazard);
            }
		}
	}

    /// <summary>Calculates if a hazard or reward should be avoided/chased by the AI</summary>
    /// <param name="furniture">The hazard or reward bounds to be tested.</param>
    /// <returns>True if the AI should ignore the item, false if it must be avoided/chased.</returns> 
    public bool IsIgnored(sFastBounds furniture)
    {
        // Only this one curve is checked as a sign that the data is loaded; without it nothing is
        // ignored.
        if (m_AIData.m_IndestructibleHazardIgnoreVariation == null)
        {
            Debug.LogError("Missing AI data");
            return false;
        }

        float ignoreProbability = 0.0f;
        // Track progress from 0 to 1, clamped at 1 past the track end, picks the point on the
        // variation curve.
        float variationTimePosition = Mathf.Min(furniture.min.z * m_fInverseTrackLength, 1.0f);

        switch (furniture.GetMissChanceType())
        {
            case cSpawnableObject.eAINav.HAZARD_DESTRUCTABLE:
                ignoreProbability = m_AIData.GetDestructibleHazardIgnoreProbability();
                ignoreProbability = (ignoreProbability + m_fDestructibleHazardIgnoreOffset) * m_AIData.m_DestructibleHazardIgnoreVariation.Evaluate(variationTimePosition);
                break;

			case cSpawnableObject.eAINav.HAZARD_INDESTRUCTIBLE:
            case cSpawnableObject.eAINav.RAMP:
				ignoreProbability = m_AIData.GetIndestructibleHazardIgnoreProbability();
				ignoreProbability = (ignoreProbability + m_fIndestructibleHazardIgnoreOffset) * m_AIData.m_IndestructibleHazardIgnoreVariation.Evaluate(variationTimePosition);
                break;        
			
			case cSpawnableObject.eAINav.HAZARD_SLOWDOWN:
                ignoreProbability = m_AIData.GetSlowdownHazardIgnoreProbability();
                ignoreProbability = (ignoreProbability + m_fSlowdownHazardIgnoreOffset) * m_AIData.m_SlowdownHazardIgnoreVariation.Evaluate(variationTimePosition);
                break;        
			
			case cSpawnableObject.eAINav.HAZARD_WOBBLE:
                ignoreProbability = m_AIData.GetWobbleHazardIgnoreProbability();
                ignoreProbability = (ignoreProbability + m_fWobbleHazardIgnoreOffset) * m_AIData.m_WobbleHazardIgnoreVariation.Evaluate(variationTimePosition);
                break;

            case cSpawnableObject.eAINav.REWARD:
                ignoreProbability = m_AIData.GetRewardIgnoreProbability();
                ignoreProbability = (ignoreProbability + m_fRewardIgnoreOffset) * m_AIData.m_RewardIgnoreVariation.Evaluate(variationTimePosition);
                // Ability rules can force a reward to be ignored before the random roll; a reward
                // they keep still faces the roll below.
                if (IsRewardIgnored(furniture.owner))
                {
					return true;
				}
                break;

            case cSpawnableObject.eAINav.FINISH_LINE:
                ignoreProbability = 0.0f;
                break;

            case cSpawnableObject.eAINav.POWERUP:
                ignoreProbability = m_AIData.GetPowerupIgnoreProbability();
                ignoreProbability = (ignoreProbability + m_fPowerupIgnoreOffset) * m_AIData.m_PowerupIgnoreVariation.Evaluate(variationTimePosition);
                break;
        }

        // The miss value comes from the object for this AI player, so repeated calls for the same
        // object give the same answer instead of a new roll each frame.
        float randomValue = furniture.owner.GetMissValue(m_PlayerController.m_AIPlayer);
        return randomValue < ignoreProbability;
	}

	/// <summary>Logic for rewards the AI is/isn't interested in due to the suitcase lover/melon lover/inflatable lover abilities.</summary>
	/// <param name="spawnableObject">The reward that's being tested.</param>
	/// <returns>True if the AI should ignore the reward, false if it should be chased.</returns>
	private bool IsRewardIgnored(cSpawnableObject spawnableObject)
    {
        if (spawnableObject != null)
        {
            switch (spawnableObject.m_Type)
            {
                case eObjectTypes.PICKUP_LUGGAGE_01:
                case eObjectTypes.PICKUP_LUGGAGE_02:
                case eObjectTypes.PICKUP_LUGGAGE_03:
                    {//If the player has the suitcase lover ability the AI will also ignore the suitcase.
                        // Scavenger makes every listed pickup wanted, whatever the lover abilities
                        // say.
                        if (m_PlayerController.m_JetskiAbility == Enums.eJetskiAbilities.SCAVENGER)
                            return false;

                        // Without the matching lover ability, this pickup group is always ignored;
                        // with it, the chance roll decides.
                        if (m_PlayerController.m_JetskiAbility != Enums.eJetskiAbilities.SUITCASE_LOVER)
                            return true;

                        break;
                    }
                case eObjectTypes.PICKUP_FRUIT_BANANA_01:
                case eObjectTypes.PICKUP_FRUIT_ORANGE_01:
                case eObjectTypes.PICKUP_FRUIT_PINEAPPLE_01:
                case eObjectTypes.PICKUP_FRUIT_WATERMELON_01:
                    {//If the player has the melon lover ability the AI will also ignore the collectable melons.
                        if (m_PlayerController.m_JetskiAbility == Enums.eJetskiAbilities.SCAVENGER)
                            return false;

                        if (m_PlayerController.m_JetskiAbility != Enums.eJetskiAbilities.MELON_LOVER)
                            return true;

                        break;
                    }
                case eObjectTypes.PICKUP_INFLATABLE_BALL_01:
                case eObjectTypes.PICKUP_INFLATABLE_BALL_02:
                case eObjectTypes.PICKUP_INFLATABLE_BALL_03:
                case eObjectTypes.PICKUP_INFLATABLE_BOAT_01:
                case eObjectTypes.PICKUP_INFLATABLE_RING_01:
                case eObjectTypes.PICKUP_INFLATABLE_RING_02:
                case eObjectTypes.PICKUP_INFLATABLE_RING_03:
                    {//If the player has the inflatable lover ability the AI will also ignore Inflatable collectables.
                        if (m_PlayerController.m_JetskiAbility == Enums.eJetskiAbilities.SCAVENGER)
                            return false;

                        if (m_PlayerController.m_JetskiAbility != Enums.eJetskiAbilities.INFLATABLE_LOVER) 
                            return true;

                        break;
                    }
                default:
                    return false;
            }
        }

        return false;
    }

    /// <summary>Transforms FreeZones in a subset of all the free zones in range.</summary>
    private void CalculateFreeZones()
	{
        m_FreeZones.Clear();

        // Fill in the free zones (maximum range)
        m_FreeZones.Add(new Vector2(-m_fHalfPlaySpace, m_fHalfPlaySpace));

        // Calculate free zone with hazards.
        CalculateFreeZones(m_HazardsInRange);

        // No zones available. Only affect by deadly hazards.
        if (m_FreeZones.Count == 0)
        {
            m_FreeZones.Add(new Vector2(-m_fHalfPlaySpace, m_fHalfPlaySpace));
            CalculateFreeZones(m_DeadlyHazardsInRange);            
        }
	}

    private void CalculateFreeZones(List<sFastBounds> hazards)
    {
        // Walked backwards, so later hazards in the list are applied first.
        for (int i = hazards.Count - 1; i >= 0; i--)
        {
            sFastBounds hazard = hazards[i];
            bool isRamp = hazard.GetNavType() == cSpawnableObject.eAINav.RAMP;
            bool relativeZPosition = hazard.min.z < m_PlayerBounds.max.z;
            bool relativeXPosition = hazard.min.x > m_PlayerBounds.max.x || hazard.max.x < m_PlayerBounds.min.x;
            // A ramp ahead, or one already alongside in x, adds a drivable zone across its own
            // width; a ramp beside and behind the racer's front blocks like any hazard.
            bool jumpRamp = !(relativeZPosition && relativeXPosition);

            if (isRamp && jumpRamp)
            {
                // Add a free zone with the ramp.
                float zoneMin = Mathf.Max(hazard.min.x + m_PlayerExtents.x, -m_fHalfPlaySpace);
                float zoneMax = Mathf.Min(hazard.max.x - m_PlayerExtents.x, m_fHalfPlaySpace);
                AddFreeZone(new Vector2(zoneMin, zoneMax));
            }
            else
            {
                RemoveFreeZone(hazard);
            }
        }
    }

    private void AddFreeZone(Vector2 newFreeZone)
    {
        // Merges every zone that touches the new one into it, keeping the list free of overlaps.
        for (int i = m_FreeZones.Count - 1; i >= 0; i--)
        {
            Vector2 zone = m_FreeZones[i];
            if (zone.y < newFreeZone.x || zone.x > newFreeZone.y)
            {
                continue;
            }
            else
            {
                if (zone.x < newFreeZone.x)
                {
                    newFreeZone.x = zone.x;
                }

                if (zone.y > newFreeZone.y)
                {
                    newFreeZone.y = zone.y;
                }

                m_FreeZones.RemoveAt(i);
            }
        }

        m_FreeZones.Add(newFreeZone);
    }

    private void RemoveFreeZone(sFastBounds hazard)
    {
        // Timings
        float hazardZHitTime = (hazard.min.z - m_PlayerBounds.max.z) * m_fInverseForwardSpeed;
        float hazardXTimeGoingLeft = (m_PlayerBounds.max.x - hazard.min.x) * m_fInverseHorizontalSpeed;
        float hazardXTimeGoingRight = (hazard.max.x - m_PlayerBounds.min.x) * m_fInverseHorizontalSpeed;
        // If the hazard cannot be passed on its near side in time, the whole track on that side is
        // blocked rather than only the hazard's width.
        bool goingLeft = hazard.max.x < m_PlayerBounds.min.x && hazardXTimeGoingLeft > hazardZHitTime;
        bool goingRight = hazard.min.x > m_PlayerBounds.max.x && hazardXTimeGoingRight > hazardZHitTime;

        // Spacing
        float restrictionZoneMin = goingLeft ? -m_fHalfPlaySpace : hazard.min.x - m_PlayerExtents.x;
        float restrictionZoneMax = goingRight ? m_fHalfPlaySpace : hazard.max.x + m_PlayerExtents.x;

        // Reversed loop, so the split pieces added at the end are not visited again in this pass.
        for (int i = m_FreeZones.Count - 1; i >= 0; i--)
        {
            Vector2 freeZone = m_FreeZones[i];

            // Zone does not overlap with the restricted area
            if (restrictionZoneMax < freeZone.x || restrictionZoneMin > freeZone.y)
                continue;

            // Zone overlaps, split in two
            if (restrictionZoneMin > freeZone.x)
            {
                m_FreeZones.Add(new Vector2(freeZone.x, restrictionZoneMin));
            }

            if (freeZone.y > restrictionZoneMax)
            {
                m_FreeZones.Add(new Vector2(restrictionZoneMax, freeZone.y));
            }

            // Remove hazard
            m_FreeZones.RemoveAt(i);
        }
    }

	/// <summary>Ignore any and all hazards and find the closest reward the AI needs/wants to collect and save its location as the target.</summary>
	private void ChaseRewards()
    {
		// Update hazard offset
        if (!m_bNoRandomness && m_FurthestHazard.max.z > m_PreviousSet.max.z)
        {
            m_fHazardOffset = Random.value;
            m_PreviousSet = m_FurthestHazard;
        }

		// Calculate closest reward
        m_ClosestReward = GetClosestReward();

        if (m_ClosestReward.owner != null)
        {
            // Calculate X axis
            float rewardX = (m_ClosestReward.min.x + m_ClosestReward.max.x) * 0.5f;
			// The racer counts as on the reward when its centre lies within its real half-width,
			// without safety padding, of the reward's centre; the target moves only when it is
			// outside that range.
			float minX = rewardX - (m_PlayerExtents.x - m_fHorizontalSafetyDistance);
			float maxX = rewardX + (m_PlayerExtents.x - m_fHorizontalSafetyDistance);

			// Keep X axis within free zones
            Vector2 enclosingFreeZone = GetEnclosingFreeZone(rewardX);
            // An empty zone, with min above max, means the reward is not inside any free zone, so
            // the range is left unclamped.
            if (enclosingFreeZone.x < enclosingFreeZone.y)
            {
                minX = Mathf.Max(minX, enclosingFreeZone.x);
                maxX = Mathf.Min(maxX, enclosingFreeZone.y);
            }

            // Move to target
            if (m_PlayerCenter.x < minX || m_PlayerCenter.x > maxX)
            {
                m_Target.x = rewardX;
            }

            // Update Z value
            m_Target.z = m_ClosestReward.min.z;
        }
        else
        {
            Vector2 closestFreeZone = GetClosestFreeZone();
            // With no free zone the previous target is kept.
            if (closestFreeZone.x < closestFreeZone.y)
            {
                // Example: zone from -2 to 4 with offset 0.5 gives a target x of 1.
                m_Target.x = Mathf.Lerp(closestFreeZone.x, closestFreeZone.y, m_fHazardOffset);
                m_Target.z = m_FurthestHazard.max.z + m_fDangerDistance;
            }
        }
	}

	/// <returns>The closest reward the AI needs/wants to collect (closest meaning its Euclidean distance from the player).</returns>
	private sFastBounds GetClosestReward()
	{
		sFastBounds closestReward = new sFastBounds();
		float closesRewardDistance = float.PositiveInfinity;
        bool hasPriority = false;

        int nCount = m_AllRewards.Count;
        for (int i = 0; i < nCount; i++)
		{
			sFastBounds reward = m_AllRewards[i];

            /// Reward categories and corresponding checks.
			bool rewardIsIgnored = IsIgnored(reward);
			// Rewards whose back is already behind the racer's front are skipped.
			bool rewardIsTooClose = reward.max.z < m_PlayerBounds.max.z;
			bool rewardIsTooFar = m_FurthestHazard.owner != null && reward.min.z > m_FurthestHazard.max.z + m_fDangerDistance;
			bool rewardIsOverheadJump = reward.min.y > m_PlayerBounds.max.y;

			if (rewardIsIgnored || rewardIsTooClose || rewardIsTooFar || rewardIsOverheadJump)
				continue;

            // Update priorities
            Vector3 center = (reward.min + reward.max) * 0.5f;
            center.z = reward.min.z;
			// A reward is kept if it lies well ahead of the closest hazard's approach, or sits
			// inside a free zone.
			bool rewardHasFreeSpace = m_ClosestHazard.min.z > center.z + m_fRewardDangerDistance;
            Vector2 enclosingFreeZone = GetEnclosingFreeZone(center.x);
            bool rewardIsInFreeZone = enclosingFreeZone.x < enclosingFreeZone.y;

            if (!(rewardHasFreeSpace || rewardIsInFreeZone))
                continue;

            // Set priorities
            bool rewardIsRamp = reward.GetNavType() == cSpawnableObject.eAINav.RAMP;
            bool rewardIsClose = center.z - m_PlayerCenter.z < m_fRewardDangerDistance;
            bool rewardIsDetonator = reward.owner.m_Type == eObjectTypes.POWERUP_SUBMARINE_01;

            // Close ramps and submarine power-ups outrank all other rewards; the first such find
            // resets the best distance so they win over any reward picked earlier.
            if (rewardIsClose && (rewardIsRamp || rewardIsDetonator))
            {
                // Initialize Distance if high priority
                if (!hasPriority)
                {
                    closesRewardDistance = float.PositiveInfinity;
                }

                hasPriority = true;
                // Squared distance is enough for comparing and avoids a square root.
                float rewardDistance = (center - m_PlayerCenter).sqrMagnitude;
                if (rewardDistance < closesRewardDistance)
                {
                    closesRewardDistance = rewardDistance;
                    closestReward = reward;
                }
            }
            else
            {
                if (hasPriority)
                    continue;

                float rewardDistance = (center - m_PlayerCenter).sqrMagnitude;
                if (rewardDistance < closesRewardDistance)
                {
                    closesRewardDistance = rewardDistance;
                    closestReward = reward;
                }
            }
        }
            
		return closestReward;
    }

	/// <param name="x">A world position.</param>
	/// <returns>The free zone enclosing the world position if one exists, otherwise an empty zone.</returns> 
	private Vector2 GetEnclosingFreeZone(float x)
	{
        for (int i = 0; i < m_FreeZones.Count; i++)
        {
            Vector2 zone = m_FreeZones[i];
            if (x >= zone.x && x <= zone.y)
            {
                return zone;
            }
        }

        // Min above max marks an empty zone; callers test for it with x < y.
        return new Vector2(1.0f, -1.0f);
    }

    /// <returns>The free zone closest (X axis distance) to the player if one exists, otherwise an empty zone.</returns>
    private Vector2 GetClosestFreeZone()
    {
        Vector2 closestFreeZone = new Vector2(1.0f, -1.0f);
        float distanceToClosest = float.PositiveInfinity;

        for (int i = 0; i < m_FreeZones.Count; i++)
        {
            Vector2 zone = m_FreeZones[i];
            // Distance is measured to the nearer edge, so a zone the racer is already inside can
            // still lose to one whose edge lies closer.
            float distanceToMin = Mathf.Abs(zone.x - m_PlayerCenter.x);
            float distanceToMax = Mathf.Abs(zone.y - m_PlayerCenter.x);
            float freeZoneDistance = Mathf.Min(distanceToMin, distanceToMax);
            if (freeZoneDistance < distanceToClosest)
            {
                distanceToClosest = freeZoneDistance;
                closestFreeZone = zone;
            }
        }

        return closestFreeZone;
    }

    public bool IsActive()
    {
        return gameObject.activeInHierarchy;
    }

    public void SetAIActive(bool bActive)
    {
        gameObject.SetActive(bActive);
    }

    /// <returns>The AIPlayer's probability of grabbing the current reward.</returns>
    public float GetRewardGrabChance()
    {
        // Uses the base reward probability and curve only, without the ability rules or the
        // per-object miss value used in IsIgnored.
        return 1.0f - (m_AIData.m_fRewardIgnoreProbability + m_fRewardIgnoreOffset) * m_AIData.m_RewardIgnoreVariation.Evaluate(m_PlayerCenter.z * m_fInverseTrackLength);
    }
}
