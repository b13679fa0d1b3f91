using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hook for removing optional objects in low graphics quality modes.
/// </summary>
public interface IDestructiveQualityListener
{
    //if certain graphics quality mode is chosen then destroy objects that implement this interface which are not needed, e.g. destroy particles
    void OnDestroyingObjectsForLowQuality(List<GameObject> gameObjects);
}
