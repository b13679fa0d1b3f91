/*
 * Contract for a tween target, driven by a progress value with duration and validity checks.
 */
using UnityEngine;


namespace TMPro
{
    internal interface ITweenValue
    {
        void TweenValue(float floatPercentage);

        bool ignoreTimeScale { get; }

        float duration { get; }

        bool ValidTarget();
    }
}
