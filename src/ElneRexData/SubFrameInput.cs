using System.Collections.Generic;
using UnityEngine;
using ElneRex;

namespace ElneRexData
{
	/// <summary>
	/// Touches gathered per finger (the finger's index in this frame's touch list) since the last
	/// Update. A finger's latest touch is index 0 and GetBackTouchCount older ones follow, so a
	/// reader walks from GetBackTouchCount down to 0 to see them in order. Unity's Input reports
	/// one touch per finger a frame, so a finger holds one touch here.
	/// </summary>
	public static class SubFrameInput
	{
		private const int MAX_FINGERS = 10;

		private static readonly List<ConciseTouch>[] m_Touches = CreateBuffers();
		private static int m_nTouchCount;

		public static int touchCount
		{
			get { return m_nTouchCount; }
		}

		public static void Update()
		{
			m_nTouchCount = Mathf.Min( Input.touchCount, MAX_FINGERS );

			for( int finger = 0; finger < MAX_FINGERS; ++finger )
			{
				m_Touches[ finger ].Clear();
				if( finger < m_nTouchCount )
				{
					Touch touch = Input.GetTouch( finger );

					ConciseTouch conciseTouch = new ConciseTouch();
					conciseTouch.fingerId = touch.fingerId;
					conciseTouch.deltaTime = Time.unscaledDeltaTime;
					conciseTouch.position = touch.position;
					conciseTouch.phase = touch.phase;
					m_Touches[ finger ].Add( conciseTouch );
				}
			}
		}

		public static int GetBackTouchCount( int finger )
		{
			return Mathf.Max( m_Touches[ finger ].Count - 1, 0 );
		}

		public static ConciseTouch GetTouch( int finger, int index )
		{
			return m_Touches[ finger ][ index ];
		}

		private static List<ConciseTouch>[] CreateBuffers()
		{
			List<ConciseTouch>[] touches = new List<ConciseTouch>[ MAX_FINGERS ];
			for( int finger = 0; finger < MAX_FINGERS; ++finger )
			{
				touches[ finger ] = new List<ConciseTouch>( 4 );
			}
			return touches;
		}
	}
}
