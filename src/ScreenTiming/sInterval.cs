/*
 * Accumulates unscaled elapsed time and a frame count: update() adds one frame's unscaled delta
 * and one frame, and add() sums another interval in.
 */
using UnityEngine;

namespace ScreenTiming {
  public struct sInterval {

    public float time;
    public int frameCount;

    public static readonly sInterval ZERO = new sInterval { time = 0f, frameCount = 0 };

    public void add(ref sInterval other) {
      time += other.time;
      frameCount += other.frameCount;
    }

    public void update() {
      time += Time.unscaledDeltaTime;
      ++frameCount;
    }
  }
}
