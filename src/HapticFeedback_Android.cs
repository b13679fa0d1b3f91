/*
 * Wraps the Android vibrator service, which is looked up once when the class loads, and plays
 * fixed vibration effects picked by a numeric id; CanVibrate reports whether a vibrator was found.
 */
using UnityEngine;
using ElneRex;

static public class HapticFeedback_Android {
	static private readonly AndroidJavaObject g_VibratorService;

	static HapticFeedback_Android() {
		AndroidJavaObject activity = FatApp_AndroidJava.GetCurrentActivity();
		AndroidJavaObject vibratorService = FatApp_AndroidJava.CallNullableMethod(activity, "getSystemService", "vibrator");
		if (vibratorService != null && vibratorService.Call<bool>("hasVibrator")) {
			g_VibratorService = vibratorService;
		}
	}

	/// <summary>
	/// Ids 0–3 vibrate once for 10, 25, 50 or 80 ms, ids 4–6 play a wait/on/off pattern once
	/// (repeat index -1), and other ids do nothing; check CanVibrate first, because the service may
	/// be null.
	/// </summary>
	static public void _triggerFeedbackGenerator(int id, bool advanced) {
		switch (id) {
		case 0:
			g_VibratorService.Call("vibrate", (long)10);
			break;

		case 1:
			g_VibratorService.Call("vibrate", (long)25);
			break;

		case 2:
			g_VibratorService.Call("vibrate", (long)50);
			break;

		case 3:
			g_VibratorService.Call("vibrate", (long)80);
			break;

		case 4: {
			long[] pattern = new long[] {
				0,
				30,
				30,
				30,
				30,
				30,
				30,
				20
			};
			g_VibratorService.Call("vibrate", pattern, -1);
			}
			break;

		case 5: {
			long[] pattern = new long[] {
				0,
				50,
				60,
				40,
			};
			g_VibratorService.Call("vibrate", pattern, -1);
			}
			break;

		case 6: {
			long[] pattern = new long[] {
				0,
				40,
				50,
				50,
			};
			g_VibratorService.Call("vibrate", pattern, -1);
			}
			break;
		}
	}

	static public bool CanVibrate {
		get {
			return g_VibratorService != null;
		}
	}
}
