using System;
using UnityEngine;

namespace GlobalData
{
	/// <summary>
	/// 
	/// Utility struct used to store the number of cards left each an existing deck in the Jetski mini-game.
	/// An struct is used instead of a simple List<int> so we can use the editor to view the contents.
	/// 
	/// </summary>
	[Serializable]
	public struct sJetskiCardsDeck
	{
		public int duplicateCommon;
		public int duplicateRare;
		public int duplicateEpic;

		public int newCommon;
		public int newRare;
		public int newEpic;

		// since this struct resides in a list, we have to keep track
		// of which deck it represents
		[HideInInspector]
		public int m_DeckNumber;

		/// <summary>
		/// Sums all six counts; negative counts lower the total rather than being ignored.
		/// </summary>
		public int CardsLeft()
		{
			return this.duplicateCommon + this.duplicateRare + this.duplicateEpic + this.newCommon + this.newRare + this.newEpic;
		}

		public bool IsEmpty()
		{
			// A deck counts as empty when no cards remain or when its deck number is -1, even if
			// counts are positive.
			return CardsLeft() <= 0 || m_DeckNumber == -1;
		}
	}
}
