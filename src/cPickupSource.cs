/*
 * Registers itself with Main.PickupManager as the spawn point for its m_PickupSource value.
 */
using UnityEngine;

public class cPickupSource : MonoBehaviour
{
    [HideInInspector]
    public Transform m_Transform;
    public cPickupManager.ePickupSource m_PickupSource = cPickupManager.ePickupSource.NOT_SET;

    void Awake()
    {
        Main.PickupManager.RegisterPickupSource(this);

        m_Transform = transform;
    }
}
