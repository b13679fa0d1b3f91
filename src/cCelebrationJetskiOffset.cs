/*
 * Positions a celebration object for each jetski type. Awake records the local transform as a
 * base. Each OnEnable then applies the base plus the cJetskiOffset entry for the stored type, so
 * ChangeType only takes effect the next time the object is enabled.
 */
using UnityEngine;

public class cCelebrationJetskiOffset : MonoBehaviour
{
    public cJetskiOffset m_JetskiOffsets;

    private Vector3           m_BasePosition;
    private Vector3           m_BaseRotation;
    private Vector3           m_BaseScale;
    
    private Enums.eJetski     m_Type;

    private void Awake()
    {
        m_BasePosition = transform.localPosition;
        m_BaseRotation = transform.localEulerAngles;
        m_BaseScale    = transform.localScale;
    }

    public void ChangeType(Enums.eJetski type)
    {
        m_Type = type;
    }

    private void Refresh()
    {
        cJetskiOffset.sOffset offset = m_JetskiOffsets.GetOffset(m_Type);

        transform.localPosition = m_BasePosition + offset.position;
        transform.localEulerAngles = m_BaseRotation + offset.rotation;
        // The scale offset is a single number added to every axis, so 0.2 on a base of (1,1,1)
        // gives (1.2,1.2,1.2).
        transform.localScale = m_BaseScale + new Vector3(offset.scale, offset.scale, offset.scale);
    }

    private void OnEnable()
    {
        Refresh();
    }
}
