/*
 * Spawns numFish fish under spawnPoint at random local positions within tankSize on each axis.
 * Their transforms and cFishFlock components are kept in parallel lists that the fish read each
 * frame. Every frame the shared goal moves to fishGoal's position, jittered by up to goalSize on
 * each axis. FishAway scares every spawned fish at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class cFishGlobalFlock : MonoBehaviour
{
    public GameObject spawnPoint;
    public GameObject fishPrefab;
    public GameObject fishGoal;

    public float tankSize = 1.0f;
    public float goalSize = 0.5f;

    public int numFish = 10;
    public List<Transform> allFish = new List<Transform>();
    public List<cFishFlock> allFishFlock = new List<cFishFlock>();

    public Vector3 goalPos = Vector3.zero;

    void Start()
    {
        cChestInstance chestInstance = null;
        if(transform.parent != null)
        {
            chestInstance = transform.parent.GetComponent<cChestInstance>();
        }

        // When parented to a chest instance, the flock only spawns while the celebration screen
        // page is active; otherwise the component is disabled and no fish are created.
        if(chestInstance != null && !Main.UIManager.IsPageActive(cPage.ePage.CELEBRATION_SCREEN))
        {
            this.enabled = false;
            return;
        }

        for (int i = 0; i < numFish; i++)
        {
            Vector3 pos = new Vector3(UnityEngine.Random.Range(-tankSize, tankSize),
                                      UnityEngine.Random.Range(-tankSize, tankSize),
                                      UnityEngine.Random.Range(-tankSize, tankSize));

            // Fish are parented to spawnPoint, so the random position is relative to it.
            GameObject ff = Instantiate(fishPrefab, spawnPoint.transform);
            ff.transform.localPosition = pos;
            allFish.Add(ff.transform);

            allFishFlock.Add(ff.GetComponent<cFishFlock>());

        }
    }

    public void FishAway()
    {
        int iFishListLength = allFishFlock.Count;
        for (int i = 0; i < iFishListLength; ++i)
        {
            allFishFlock[i].ScaredFish();
        }
    }

    void Update()
    {
        goalPos = fishGoal.transform.position - new Vector3(UnityEngine.Random.Range(-goalSize, goalSize), UnityEngine.Random.Range(-goalSize, goalSize), UnityEngine.Random.Range(-goalSize, goalSize));
    }
}
