// Stand-in for the Standard Assets water: WaterBase, told each time one of its tiles is rendered (no rendering).
using UnityEngine;

public class WaterBase : MonoBehaviour
{
	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
	}
}
