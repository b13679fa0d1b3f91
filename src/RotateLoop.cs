using UnityEngine;

public class RotateLoop : MonoBehaviour {

    Vector3 rotation = new Vector3(2.0f, 8.0f, -1.0f);
    void Update()
    {
        // Scaling by deltaTime makes the vector a rate in degrees per second, regardless of frame
        // rate.
        transform.Rotate(rotation * Time.deltaTime);
    }
}
