/*
 * Rotates a holder about its local X axis, one full turn every m_fAnimationTime seconds, and sets
 * each wagon to the opposite angle. Awake disables the component if the holder or wagon array is
 * missing or empty, so Update never runs without them. When low-quality cleanup destroys objects,
 * the wagon array is rebuilt without them, so Update touches no destroyed transforms.
 */
using System.Collections.Generic;
using UnityEngine;

public class cFerrisWheel : MonoBehaviour, IDestructiveQualityListener
{
    public Transform m_MainHolder;
    public Transform[] m_AnimatedObjects; //wagons inside the holders
    public float m_fAnimationTime = 10.0f;

    Vector3 m_LocalRotation = new Vector3(360, 0, 0);
    void Awake()
    {
        if (m_MainHolder == null || m_AnimatedObjects == null || m_AnimatedObjects.Length == 0)
        {
            Debug.LogError("Ferris wheel -> animations list is empty...", this);
            this.enabled = false;
        }
    }

    void Update()
    {
        // The angle drops by 360/m_fAnimationTime degrees per second. With 10 seconds and a 0.02 s
        // frame that is 0.72 degrees, and adding 360 below zero keeps the angle within 0..360.
        float fRotationHolder = m_LocalRotation.x - (360 / m_fAnimationTime) * Time.deltaTime;
        if (fRotationHolder < 0)
        {
            fRotationHolder += 360;
        }

        // Wagons get 360 minus the holder's angle. The field is then set back to the holder's
        // angle, which is applied to the holder and carried into the next frame.
        m_LocalRotation.x = 360 - fRotationHolder;

        int iAnimationsLength = m_AnimatedObjects.Length;
        for (int i = 0; i < iAnimationsLength; i++)
        {
            m_AnimatedObjects[i].localEulerAngles = m_LocalRotation;
        }

        m_LocalRotation.x = fRotationHolder;
        m_MainHolder.localEulerAngles = m_LocalRotation;
    }

    public void OnDestroyingObjectsForLowQuality(List<GameObject> gameObjects)
    {
        int nLength = m_AnimatedObjects.Length;
        int nLengthAfterDestroy = 0;

        for (int i = 0; i < nLength; i++)
        {
            if (gameObjects.Contains(m_AnimatedObjects[i].gameObject))
            {
                // Matching entries are nulled and the survivors counted first, so the compacting
                // pass below keeps the remaining wagons in order.
                m_AnimatedObjects[i] = null;
            }
            else
            {
                nLengthAfterDestroy++;
            }
        }

        if (nLengthAfterDestroy != nLength)
        {
            Transform[] oldArray = m_AnimatedObjects;

            m_AnimatedObjects = new Transform[nLengthAfterDestroy];

            int j = 0;
            int k = 0;
            for (; j < nLength; j++)
            {
                if (oldArray[j] != null)
                {
                    m_AnimatedObjects[k++] = oldArray[j];
                }
            }
        }
    }
}
