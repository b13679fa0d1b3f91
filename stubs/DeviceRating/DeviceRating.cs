// Stand-in for the DeviceRating asset: the device's performance score. There is no device to measure,
// so the answer is a fixed mid score of 15 (at or above 13, where the game picks its high quality level).
using UnityEngine;

namespace eageramoeba.DeviceRating
{
	public class DeviceRating : MonoBehaviour
	{
		const float kScore = 15f;

		public static float TotalScore;

		public float totalScore;

		public void DetectScore()
		{
			totalScore = kScore;
			TotalScore = kScore;
		}
	}
}
