/*
 * Pairs an axis-aligned box with the spawnable object it came from and its place among that
 * object's boxes, for labels and AI type lookups.
 */
using UnityEngine;

public struct sFastBounds
{
    public Vector3 min;
    public Vector3 max;
    
    public cSpawnableObject owner;
    public int siblingIndex;
    public int siblingTotal;

    public sFastBounds(Vector3 min, Vector3 max, cSpawnableObject owner, int siblingIndex, int siblingTotal)
    {
        this.min = min;
        this.max = max;
        this.owner = owner;
        this.siblingIndex = siblingIndex;
        this.siblingTotal = siblingTotal;
    }
    
    /// <summary>
    /// Owners with a single box show only the name; otherwise the label uses a 1-based index, so
    /// siblingIndex 0 of 3 prints "Name #1/3".
    /// </summary>
    public override string ToString()
    {
        if (siblingTotal == 1)
        {
            return owner.gameObject.name;
        }
        else
        {
            return string.Format("{0} #{1}/{2}", owner.gameObject.name, siblingIndex + 1, siblingTotal);
        }
    }

    public cSpawnableObject.eAINav GetNavType()
    {
        if (owner == null)
        {
            return cSpawnableObject.eAINav.NONE;
        }
        return owner.m_AiNavType;
    }

    /// <summary>
    /// A miss-chance type set at spawn wins over the owner's nav type; with no owner the result is
    /// NONE.
    /// </summary>
    public cSpawnableObject.eAINav GetMissChanceType()
    {
        if (owner == null)
        {
            return cSpawnableObject.eAINav.NONE;
        }
        if (owner.m_AiMissChanceType != cSpawnableObject.eAINav.NONE)
        {
            return owner.m_AiMissChanceType;
        }
        return owner.m_AiNavType;
    }
}
