/*
 * Packs a touch's finger id, time delta, screen position and phase into fixed, non-overlapping
 * byte offsets, 20 bytes in all.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace ElneRex
{
    [StructLayout(LayoutKind.Explicit)]
    public struct ConciseTouch
    {
        [FieldOffset(0)]
        public int fingerId;
        [FieldOffset(4)]
        public float deltaTime;
        [FieldOffset(8)]
        public Vector2 position;
        [FieldOffset(16)]
        public TouchPhase phase;
    }
}
