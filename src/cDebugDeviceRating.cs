using UnityEngine;

public class cDebugDeviceRating : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Deactivates the whole object and its children; Awake and OnEnable have already run.
        gameObject.SetActive(false);
    }
}
