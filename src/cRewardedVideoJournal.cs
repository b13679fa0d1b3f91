/*
 * Keeps a per-key history of rewarded-video shows, stored as one JSON object in PlayerPrefs. The
 * constructor loads it. IsCapReached tests a key against a cap definition that may hold a cooldown
 * in minutes and a daily cap. RecordShowSuccess counts a show for two keys and writes the whole
 * history back. Each Entry holds a UTC last-shown time plus day/count pairs, where days are
 * counted in local time.
 */
using System;
using System.Collections.Generic;

public class cRewardedVideoJournal
{
  private const string JOURNAL_KEY = "rewardedvideojournal";
  /// <summary>
  /// Keys read from the caller's cap definition: dC is the daily cap and c is the cooldown in
  /// minutes.
  /// </summary>
  private const string DAILY_CAP_KEY = "dC";
  private const string COOLDOWN_KEY = "c";

  private Dictionary<string, Entry> m_Entries;

  public cRewardedVideoJournal() {
    m_Entries = new Dictionary<string, Entry>();

    var json = UnityEngine.PlayerPrefs.GetString(JOURNAL_KEY);
    Dictionary<string, object> dictionary = null;
    try {
      // An empty stored string leaves the dictionary null, so the journal starts empty. Malformed
      // JSON is logged and has the same result.
      if (!String.IsNullOrEmpty(json)) {
        dictionary = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
      }
    }
    catch (Exception ex) {
      // Shouldn't happen.
      UnityEngine.Debug.LogException(ex);
    }
    if (dictionary != null) {
      foreach (var kv in dictionary) {
        // Values that are not nested objects are skipped. A nested object with bad fields still
        // yields an entry, with an empty history.
        var pairs = kv.Value as Dictionary<string, object>;
        if (pairs != null) {
          Entry entry;
          Entry.ReadFromDictionary(pairs, out entry);
          m_Entries[kv.Key] = entry;
        }
      }
    }
  }

  public bool IsCapReached(string key, Dictionary<string, object> capDefinition) {
    var dailyCap = lookupDailyCap(capDefinition);
    Entry entry;
    if (m_Entries.TryGetValue(key, out entry)) {

      // Check cool-down first as it's pretty quick.
      var cooldownTime = lookupCooldownTime(capDefinition);
      DateTime utcNow = DateTime.UtcNow;
      // The cooldown runs in UTC from the last recorded show; a cooldown of 30 with the last show
      // 10 minutes ago blocks for 20 more minutes.
      if (utcNow < entry.m_LastShown + cooldownTime) {
        return true;
      }

      DateTime localNow = DateTime.Now;
      // The day number uses local time, so counts roll over at local midnight; it must match the
      // numbering in RecordShowSuccess.
      int dayNumber = (localNow - DateTimeReference).Days;
      // A cap of 3 with 3 shows recorded for today returns true. Counts from other days are
      // ignored.
      if (dailyCap <= entry.GetShowsForDay(dayNumber)) {
        return true;
      }
    }
    else {

      // No entries exist, ensure our daily cap is above zero.
      if (dailyCap <= 0) {
        // A key that was never shown is blocked only by a cap of zero or less; an absent cap means
        // int.MaxValue.
        return true;
      }
    }
 
    return false;
  }

  public void RecordShowSuccess(string key1, string key2) {
    // NOTE: Always written to PlayerPrefs.

    DateTime utcNow = DateTime.UtcNow;
    DateTime localNow = DateTime.Now;
    int dayNumber = (localNow - DateTimeReference).Days;

    // Both keys get the same timestamp and day, and passing the same key twice counts two shows.
    updateWithShowSuccess(key1, ref utcNow, dayNumber);
    updateWithShowSuccess(key2, ref utcNow, dayNumber);

    save();
  }
  private void updateWithShowSuccess(string key, ref DateTime lastShown, int dayNumber) {
    Entry entry;
    if (m_Entries.TryGetValue(key, out entry)) {
      entry.IncrementShowsForDay(dayNumber);
    }
    else {
      entry.m_DaysAndShows = new[] { dayNumber, 1 };
    }
    entry.m_LastShown = lastShown;

    // Struct, so write it back
    m_Entries[key] = entry;
  }

  private static TimeSpan lookupCooldownTime(Dictionary<string, object> capDefinition) {
    object value;
    if (capDefinition.TryGetValue(COOLDOWN_KEY, out value)) {
      // The stored value must be a boxed long. A missing key means no cooldown.
      return convertMinutesToTimeSpan((long)value);
    }
    return new TimeSpan(0);
  }

  private static TimeSpan convertMinutesToTimeSpan(long inputMinutes) {
    // Splits minutes into days, hours and minutes so each part fits the int TimeSpan constructor;
    // 1500 minutes gives 1 day, 1 hour and 0 minutes.
    if (inputMinutes < (((long)int.MaxValue+1)*24*60)) {
      var minutes = inputMinutes % 60;
      var hourChunk = inputMinutes / 60;
      var hours = hourChunk % 24;
      var days = hourChunk / 24;
      return new TimeSpan((int)days, (int)hours, (int)minutes, 0);
    }
    else {
      return new TimeSpan(int.MaxValue, 23, 59, 0);
    }
  }

  private static int lookupDailyCap(Dictionary<string, object> capDefinition) {
    object value;
    if (capDefinition.TryGetValue(DAILY_CAP_KEY, out value)) {
      // Values at or above int.MaxValue clamp to int.MaxValue, which is also the result when no
      // cap is given.
      var intValue = (long)value;
      if(intValue < int.MaxValue) {
        return (int)intValue;
      }
      return int.MaxValue;
    }
    return int.MaxValue;
  }

  private void save() {

    var outputDictionary = new Dictionary<string, object>();
    foreach (var kv in m_Entries) {
      outputDictionary[kv.Key] = kv.Value.ToDictionary();
    }

    var json = MiniJSON.Json.Serialize(outputDictionary);
    UnityEngine.PlayerPrefs.SetString(JOURNAL_KEY, json);
  }

  /// <summary>
  /// Tick zero in local kind. Subtracting it from DateTime.Now gives the local day index used for
  /// daily counts.
  /// </summary>
  private static readonly DateTime DateTimeReference = new DateTime(0, DateTimeKind.Local);

  private struct Entry
  {
    public int[] m_DaysAndShows;
    public DateTime m_LastShown;

    private const string DAYS_AND_SHOWS_KEY = "das";
    private const string LAST_SHOWN_KEY = "ls";

    public int GetShowsForDay(int dayNumber) {
      var len = m_DaysAndShows.Length;
      for (int i = 0; i < len; i += 2) {
        if(m_DaysAndShows[i] == dayNumber) {
          return m_DaysAndShows[i+1];
        }
      }
      return 0;
    }

    public void IncrementShowsForDay(int dayNumber) {
      int successesToday = 1;
      {
        int oldLen = m_DaysAndShows.Length;
        int newLen = oldLen;

        // Walks the pairs from the end. Today's count is folded into successesToday, pairs for an
        // adjacent day are packed toward the array's end, and pairs for any other day are dropped.
        int ri = oldLen;
        while ((ri -= 2) >= 0) {
          switch (m_DaysAndShows[ri] - dayNumber) {
          case 0: // This is today
            successesToday += m_DaysAndShows[ri+1];
            break;

          case -1: // Yesterday
          case 1: // Tomorrow?!
            newLen -= 2;
            m_DaysAndShows[newLen] = m_DaysAndShows[ri];
            m_DaysAndShows[newLen + 1] = m_DaysAndShows[ri+1];
            break;

          default:
            // Discard old entries
            break;
          }
        }

        // Resizes so that exactly one pair is free at the front for today; toResize is negative
        // when pairs were dropped. With [d-1,2] and today d, the pair stays at 0..1, the array
        // grows to length 4, the pair is copied to 2..3, and the result is [d,1,d-1,2].
        var toResize = 2 - newLen;
        if (toResize != 0) {
          var finalLen = oldLen + toResize;
          var newShowsArray = new int[finalLen];
          for (; newLen < oldLen; ++newLen) {
            newShowsArray[newLen + toResize] = m_DaysAndShows[newLen];
          }
          m_DaysAndShows = newShowsArray;
        }
      }

      // Final update for the day
      m_DaysAndShows[0] = dayNumber;
      m_DaysAndShows[1] = successesToday;
    }

    public Dictionary<string, object> ToDictionary() {
      var newDictionary = new Dictionary<string, object>();
      newDictionary.Add(DAYS_AND_SHOWS_KEY, m_DaysAndShows);
      newDictionary.Add(LAST_SHOWN_KEY, m_LastShown.Ticks);
      return newDictionary;
    }

    public static void ReadFromDictionary(Dictionary<string,object> dictionary, out Entry entry) {

      object value;
      int[] daysAndShows;
      if (dictionary.TryGetValue(DAYS_AND_SHOWS_KEY, out value) && value is List<object>) {
        var objects = (List<object>)value;
        var len = objects.Count;
        // An odd count, or any element that is not a long, discards this entry's whole history.
        if ((len & 1) == 1) {
          // Input array is malformed, reset all entries
          daysAndShows = new int[0];
        }
        else {
          daysAndShows = new int[len];
          for (var i = 0; i < len; ++i) {
            if(!(objects[i] is long)) {
              daysAndShows = new int[0];
              break;
            }
            var longVal = (long)objects[i];
            daysAndShows[i] = (int)longVal;
          }
        }
      }
      else {
        daysAndShows = new int[0];
      }
      entry.m_DaysAndShows = daysAndShows;

      if (dictionary.TryGetValue(LAST_SHOWN_KEY, out value) && value is long) {
        long longVal = (long)value;
        entry.m_LastShown = new DateTime(longVal, DateTimeKind.Utc);
      }
      else {
        // With no stored time, MinValue leaves any ordinary cooldown already elapsed.
        entry.m_LastShown = DateTime.MinValue;
      }
    }
  }
}
