/*
 * Abstract component notified with each size the screenshot tool applies.
 */
using UnityEngine;

namespace QuadaVel
{
    public abstract class ResolutionAdapter : MonoBehaviour
    {
        public abstract void OnResolutionChanged(Resolution resolution);
    }
}
