using UnityEngine;

/// <summary>
/// Taps and swipes are told apart by the minimum swipe length.
/// </summary>
public interface IReceiveInput
{
    //return minimum distraction for swipes to be recognized
    float GetMinimumSwipeLength();

    //process tap down event
    void ProcessTapDown(Vector2 position);

    //process tap up event - tap
    void ProcessTapUp(Vector2 start, Vector2 end);

    //process swipe
    void ProcessSwipe(Vector2 start, Vector2 end);
}
