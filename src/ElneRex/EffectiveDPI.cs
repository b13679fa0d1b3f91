using UnityEngine;

namespace ElneRex
{
	/// <summary>
	/// The screen density that input thresholds scale by. Screen.dpi is 0 when the device does not
	/// report it; 212 DPI, the density the thresholds are tuned for, is used then.
	/// </summary>
	public static class EffectiveDPI
	{
		public const float DEFAULT_DPI = 212.0f;

		public static float Value
		{
			get
			{
				float dpi = Screen.dpi;
				return dpi > 0.0f ? dpi : DEFAULT_DPI;
			}
		}
	}
}
