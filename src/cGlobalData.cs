using UnityEngine;

public static class cGlobalData
{
    public const string PREF_KEY_QUALITY_LEVEL = "prefs_key_quality_level";
    /// <summary>
    /// We count how many times the player plays, in case we want to show different kinds of call to action during a play session
    /// </summary>
    public const string PREFS_KEY_RUNS_PER_SESSION = "prefs_key_runs_per_session";

    /// <summary>
    /// Sets the layer on the object and on all of its descendants, depth-first.
    /// </summary>
    public static void SetLayerRecursively(Transform objectTransform, int newLayer)
    {
        objectTransform.gameObject.layer = newLayer;

        Transform child = null;
        for (int i = 0, imax = objectTransform.childCount; i < imax; i++)
        {
            child = objectTransform.GetChild(i);
            if (child != null)
                SetLayerRecursively(child, newLayer);
        }
    }

    /// <summary>
    /// Special string that will display this float with as few decimal places as possible while still using TMPro.
    /// </summary>
    /// <param name="number">The value to show, e.g. for 55.99 it returns {0:2}, for 56.00 it returns {0} and for 55.50 it returns {0:1}</param>
    /// <returns></returns>
    public static string GetDecimalPlacesForTMPro (float number)
    {
        // Rounds to cents first, e.g. 55.5 gives 5550 cents, which is divisible by 10, so one
        // decimal is used.
        int intNumber = Mathf.RoundToInt(number * 100);

        if (intNumber % 100 == 0)
            return "{0}"; // 44.00

        if (intNumber % 10 == 0)
            return "{0:1}"; // 44.40

        return "{0:2}"; // 44.44 or 44.45 -> 44.44
    }

    /// <summary>
    /// Sets displayed text to a number string with comma's where appropriate.
    /// </summary>
    /// <param name="textObject"> The TMPro objet. </param>
    /// <param name="number"> Number compatible with an int value (maximum supported value is approximately two billion) </param>
    public static void SetFormattedNumber(TMPro.TMP_Text textObject, int number) {
        // "N0" uses the current localization culture's group separator and has no decimals, e.g.
        // 1234567 becomes "1,234,567" in English.
        string formatted = number.ToString("N0", I2.Loc.LocalizationManager.CurrentCulture);
        textObject.SetText(formatted);
    }

    static private void FormatTime(float seconds, Enums.eTimeFormat format)
    {
        // Rounds up, so 0.2 s shows as 1 s and a countdown never shows 0 while time remains.
        int _seconds = Mathf.CeilToInt(seconds);

        int _minutes = _seconds / 60;
        int _hours = _minutes / 60;

        // Keeps the original format, because FREE_CHEST_TIMER is rewritten below and still has to be
        // recognized at the end.
        Enums.eTimeFormat _format = format;

        // Uses a shared buffer, so the result is only valid until the next call. This is not
        // thread-safe.
        m_SpeedString.Clear();

        if (format == Enums.eTimeFormat.FREE_CHEST_TIMER)
        {
			// For left-to-right languages the cooldown label goes before the time. For
			// right-to-left languages it is appended after.
			if (!I2.Loc.LocalizationManager.IsRight2Left)
			{
				m_SpeedString.Append(I2.Loc.ScriptLocalization.UI_CHESTS.cooldown);
				m_SpeedString.Append(" ");
			}
            format = Enums.eTimeFormat.HOURS_AND_MINUTES_AND_SECONDS;
        }

        if (format == Enums.eTimeFormat.HOURS_OR_MINUTES_OR_SECONDS)
        {
			string numberText = "{0}{1}";
			// Right-to-left languages put the unit before the number.
			if (I2.Loc.LocalizationManager.IsRight2Left)
			{
				numberText = "{1}{0}";
			}

			// Shows only the largest unit, e.g. 3700 s gives 1 hour. Zero seconds produces an
			// empty string.
			if (_hours > 0)
            {
				m_SpeedString.Append(string.Format(numberText, _hours, I2.Loc.ScriptLocalization.UI_FORMATTIME.number_of_hours));
            }
            else if (_minutes > 0)
            {
				m_SpeedString.Append(string.Format(numberText, _minutes, I2.Loc.ScriptLocalization.UI_FORMATTIME.number_of_minutes));
            }
            else if (_seconds > 0)
            {
				m_SpeedString.Append(string.Format(numberText, _seconds, I2.Loc.ScriptLocalization.UI_FORMATTIME.number_of_seconds));
            }
        }
        else if (format == Enums.eTimeFormat.HOURS_AND_MINUTES_AND_SECONDS)
        {
            // Example: 3725 s gives 01:02:05. Hours are not capped, so 100 h or more prints three
            // digits.
            if (_minutes >= 60)
            {
                _seconds = _seconds - (_minutes * 60);
                _minutes = _minutes - (_hours * 60);

                if (_hours < 10) { m_SpeedString.Append("0"); }
                m_SpeedString.Append(_hours);
                m_SpeedString.Append(":");

                if (_minutes < 10) { m_SpeedString.Append("0"); }
                m_SpeedString.Append(_minutes);
                m_SpeedString.Append(":");

                if (_seconds < 10) { m_SpeedString.Append("0"); }
                m_SpeedString.Append(_seconds);
            }
            else if (_seconds >= 60)
            {
                _seconds = _seconds - (_minutes * 60);

                m_SpeedString.Append("00:");

                if (_minutes < 10) { m_SpeedString.Append("0"); }
                m_SpeedString.Append(_minutes);
                m_SpeedString.Append(":");

                if (_seconds < 10) { m_SpeedString.Append("0"); }
                m_SpeedString.Append(_seconds);
            }
            else
            {
                m_SpeedString.Append("00:00:");

                if (_seconds < 10) { m_SpeedString.Append("0"); }
                m_SpeedString.Append(_seconds);
            }
        }

        if (_format == Enums.eTimeFormat.FREE_CHEST_TIMER && I2.Loc.LocalizationManager.IsRight2Left)
        {
			m_SpeedString.Append(" ");
			m_SpeedString.Append(I2.Loc.ScriptLocalization.UI_CHESTS.cooldown);
        }
    }

    /// <summary>
    /// Changes a number of seconds into a nice formatted time.  Will use hours or minutes if required. e.g. 10:10:10 or 1 hour
    /// </summary>
    /// <param name="textObject"></param>
    /// <param name="seconds"></param>
    /// <param name="format"></param>
    static public void SetFormattedTime(TMPro.TMP_Text textObject, float seconds, Enums.eTimeFormat format)
    {
        FormatTime(seconds, format);
        textObject.SetText(m_SpeedString.string_base);
    }

    /// <summary>
    /// Changes a number of seconds into a nice formatted time.  Will use hours or minutes if required. e.g. 10:10:10 or 1 hour
    /// </summary>
    /// <param name="seconds"></param>
    /// <param name="format"></param>
    /// <returns></returns>
    static public string GetFormattedTime(float seconds, Enums.eTimeFormat format)
    {
        FormatTime(seconds, format);
        return m_SpeedString.string_base;
    }

    /// <summary>
    /// "$" and "£" go before the amount and other symbols after. "#.00" drops a leading zero, so
    /// 0.5 shows as ".50".
    /// </summary>
    public static string FormatMoney(float amount, string symbol)
    {
        switch (symbol)
        {
            case "$":
			case "£":
                return string.Format("{0}{1:#.00}", symbol, amount);
            default:
                return string.Format("{0:#.00}{1}", amount, symbol); 
        }
    }

    // Used as layers
    public static int Layer_UI = LayerMask.NameToLayer("UI");
    public static int Layer_Coins = LayerMask.NameToLayer("Coins");
    public static int Layer_Coins_Player = LayerMask.NameToLayer("Coins_Magnet_Player");
    public static int Layer_Coins_AI_1 = LayerMask.NameToLayer("Coins_Magnet_AI_1");
    public static int Layer_Coins_AI_2 = LayerMask.NameToLayer("Coins_Magnet_AI_2");
    public static int Layer_Player = LayerMask.NameToLayer("Player");
    public static int Layer_Reward = LayerMask.NameToLayer("Rewards");
    public static int Layer_AIPlayer = LayerMask.NameToLayer("AI_Player");
    public static int Layer_MovingEnvironment = LayerMask.NameToLayer("MovingEnvironment");

	/// <summary>
	/// Shared formatting buffer with a capacity of 64, reused by FormatTime.
	/// </summary>
	public static cSpeedString m_SpeedString = new cSpeedString(64);
}
