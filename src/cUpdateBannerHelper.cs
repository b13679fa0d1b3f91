/*
 * Shows a rotating sequence of server-defined update banners, one at a time, through a state
 * machine held in m_State. Definitions arrive as a JSON list in UpdateAvailable. WakeUp or the
 * arrival of definitions picks the first unexpired banner. Its preview image comes from a disk
 * cache or from a download coroutine. The UI page then reports its progress through BannerIsOn,
 * BannerIsLeaving and BannerIsOff. A journal of each ad's first-shown time and impression count is
 * saved to PlayerPrefs and used to expire banners by age or by count. UpdateScreen has to run
 * every frame so that on-screen time is counted and auto-hide works.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class cUpdateBannerHelper {
	enum eState {DORMANT, WAITING_FOR_DEFINITIONS, WAITING_FOR_PREVIEW, TRANSITION_IN, STATIC_ON, TRANSITION_OUT};

	eState										m_State;
	/// <summary>
	/// State to enter once the out transition finishes: TRANSITION_IN means advance to the next
	/// banner, DORMANT means stop.
	/// </summary>
	eState										m_StateWhenOut;

	Dictionary<string,object>[]					m_Definitions = null;
	/// <summary>
	/// Position of the current banner in m_Definitions, or -1 when none is selected; every Get*
	/// accessor reads through it.
	/// </summary>
	int											m_Index;

	/// <summary>
	/// Seconds the current banner has been fully on screen; reset in BannerIsOn.
	/// </summary>
	float										m_TimeOn;

	cImageCache									m_ImageCache = new cImageCache();

	//

	const string								JOURNAL_KEY = "updatebannerjournal";

	struct Entry
	{
		const string							AD_ID_KEY = "adId";
		const string							START_TIME_KEY = "st";
		const string							IMPRESSION_COUNT_KEY = "ic";

		public System.DateTime					m_StartTime;
		public int								m_ImpCount;

		public Dictionary<string,object> ToDictionary()
		{
			Dictionary<string,object> dic = new Dictionary<string,object>();
			dic.Add(START_TIME_KEY, m_StartTime.Ticks);
			dic.Add(IMPRESSION_COUNT_KEY, m_ImpCount);
			return dic;
		}

		/// <summary>
		/// A missing or non-long start time becomes DateTime.MaxValue, and a missing count becomes
		/// 0; the count is truncated to int.
		/// </summary>
		public static void ReadFromDictionary(Dictionary<string,object> dictionary, out Entry entry)
		{
			object value;

			if (dictionary.TryGetValue(START_TIME_KEY, out value) && value is long) {
				long ticks = (long)value;
				entry.m_StartTime = new System.DateTime(ticks, System.DateTimeKind.Utc);
			} else {
				entry.m_StartTime = System.DateTime.MaxValue;
			}

			if (dictionary.TryGetValue(IMPRESSION_COUNT_KEY, out value) && value is long) {
				long impCount = (long)value;
				entry.m_ImpCount = (int)impCount;
			} else {
				entry.m_ImpCount = 0;
			}
		}
	}

	Dictionary<string,Entry>					m_Entries;

	//

	public cUpdateBannerHelper()
	{
		m_Entries = new Dictionary<string,Entry>();

		string json = PlayerPrefs.GetString(JOURNAL_KEY);
		Dictionary<string,object> journal = null;

		// Malformed JSON is logged and the journal starts empty.
		try {
			if (!string.IsNullOrEmpty(json)) {
				journal = Json.Deserialize(json) as Dictionary<string,object>;
			}
		} catch (Exception e) {
			Debug.LogException(e);
		}

		if (journal != null) {
			foreach (KeyValuePair<string,object> mapEntry in journal) {
				Dictionary<string,object> dic = mapEntry.Value as Dictionary<string,object>;

				if (dic != null) {
					Entry entry;
					Entry.ReadFromDictionary(dic, out entry);
					// A MaxValue fallback start time also fails this test, so entries without a
					// readable start time are dropped.
					if (entry.m_StartTime <= System.DateTime.UtcNow) {	// throw out entries with future start time, just in case
						m_Entries[mapEntry.Key] = entry;
					}
				}
			}
		}
	}

	//

	public void WakeUp()
	{
		if (m_State == eState.DORMANT) {
			TryFirstBanner();
		}
	}

	/// <summary>
	/// A visible banner is hidden and told to end dormant instead of advancing. Waiting states drop
	/// straight to dormant, so a pending download finishing later will only fill the cache.
	/// </summary>
	public void Sleep()
	{
		switch (m_State) {
			case eState.TRANSITION_IN:
			case eState.STATIC_ON:
				Main.UIManager.HidePage(cPage.ePage.UPDATE_BANNER_SCREEN);
				m_State = eState.TRANSITION_OUT;
				m_StateWhenOut = eState.DORMANT;
				break;
			case eState.TRANSITION_OUT:
				m_StateWhenOut = eState.DORMANT;
				break;
			default:
				m_State = eState.DORMANT;
				break;
		}
	}

	public void GameWillBeWiped()
	{
		m_State = eState.DORMANT;
	}

	//

	public void UpdateAvailable(bool downloadError)
	{
		string json = VALVATOR.getUpdateBanner();
		if (!string.IsNullOrEmpty(json)) {
			List<object> list = Json.Deserialize(json) as List<object>;
			List<Dictionary<string,object>> definitions = new List<Dictionary<string,object>>(list.Count);

			foreach (Dictionary<string,object> dic in list) {
				definitions.Add(dic);
			}

			int index = -1;
			bool needToFetch = false;

			// Only states past the waiting ones have a valid m_Index whose ad id can be looked up
			// in the new list.
			if (m_State != eState.DORMANT && m_State != eState.WAITING_FOR_DEFINITIONS) {
				string activeAdId = GetAdId();
				string oldURL = GetPreviewURL();

				for (int i = 0; i < definitions.Count; ++ i) {
					Dictionary<string,object> dic = definitions[i];

					if (dic["adId"] as string == activeAdId) {
						index = i;
						if (dic["previewUrl"] as string != oldURL) {
							needToFetch = true;
						}
						break;
					}
				}

				// The active ad is gone from the new list, so it is put to sleep; m_Index then
				// becomes -1.
				if (index < 0) {
					Sleep();
				}
			}

			m_Definitions = definitions.ToArray();
			m_Index = index;

			if (needToFetch) {
				// Runs after m_Definitions and m_Index are replaced, so GetPreviewURL returns the
				// new URL.
				RefreshBanner();
			}

			// WakeUp came before any definitions; now that they exist, start showing.
			if (m_State == eState.WAITING_FOR_DEFINITIONS) {
				TryFirstBanner();
			}
		}
	}

	//

	public void BannerIsOn()
	{
		// Counts one impression per show. A first show creates the entry with the expiry clock
		// starting now and count 1.
		if (m_State == eState.TRANSITION_IN) {
			m_TimeOn = 0.0f;

			string adId = GetAdId();

			Entry entry;
			if (m_Entries.TryGetValue(adId, out entry)) {
				++ entry.m_ImpCount;
			} else {
				entry.m_StartTime = System.DateTime.UtcNow;
				entry.m_ImpCount = 1;
			}

			m_Entries[adId] = entry;

			save();

			m_State = eState.STATIC_ON;
		}
	}

	public void BannerIsLeaving()
	{
		if (m_State == eState.STATIC_ON) {
			m_State = eState.TRANSITION_OUT;
		}
	}

	public void BannerIsOff()
	{
		if (m_State == eState.TRANSITION_OUT) {
			Main.UpdateBannerScreen.SetImage(null);

			if (m_StateWhenOut == eState.TRANSITION_IN) {
				// out/in
				TryNextBanner();
			} else {
				// out/dormant
				m_State = m_StateWhenOut;
			}
		}
	}

	public void UpdateScreen()
	{
		// The current show is already counted, so the count check here uses >. With impCount 3,
		// the third show (count 3) stays up, while selection later treats count 3 as expired.
		if (m_State == eState.STATIC_ON) {
			bool close = HasBannerExpired(true);

			if (!close) {
				float timeLimit = GetAutoHideTime();
				// A missing auto-hide time yields float.MaxValue, so the banner never auto-hides.
				m_TimeOn += Time.deltaTime;

				if (m_TimeOn >= timeLimit) {
					close = true;
				}
			}

			if (close) {
				Main.UIManager.HidePage(cPage.ePage.UPDATE_BANNER_SCREEN);
				m_State = eState.TRANSITION_OUT;
				m_StateWhenOut = eState.TRANSITION_IN;
			}
		}
	}

	public void Close()
	{
		Main.UIManager.HidePage(cPage.ePage.UPDATE_BANNER_SCREEN);
	}

	/// <summary>
	/// Resetting the count lets the banner be shown again up to its full impression limit. The
	/// start time is kept, so age expiry still applies.
	/// </summary>
	public void PerformAction()
	{
		Application.OpenURL(GetActionURL());
		string adId = GetAdId();
		Entry entry;
		if (m_Entries.TryGetValue(adId, out entry)) {
			entry.m_ImpCount = 0;
			m_Entries[adId] = entry;
			save();
		}
		Main.UIManager.HidePage(cPage.ePage.UPDATE_BANNER_SCREEN);
	}

	void TryFirstBanner()
	{
		if (m_Definitions == null) {
			// dormant -> waiting
			m_State = eState.WAITING_FOR_DEFINITIONS;
		} else if (VALVATOR.isOnline() && ProgressToNextUnexpiredBanner(0)) {
			// dormant -> in
			ShowBanner();
		}	// else stay dormant
	}

	/// <summary>
	/// Set to dormant first, so it stays dormant when nothing else qualifies; from -1 the scan
	/// starts at 0.
	/// </summary>
	void TryNextBanner()
	{
		m_State = eState.DORMANT;

		if (VALVATOR.isOnline() && ProgressToNextUnexpiredBanner(m_Index + 1)) {
			// dormant -> in
			ShowBanner();
		}	// else stay dormant
	}

	/// <summary>
	/// HasBannerExpired reads through m_Index, so the loop advances m_Index itself. Example: three
	/// definitions, start 1, index 1 expired, index 2 not: returns true with m_Index 2.
	/// </summary>
	bool ProgressToNextUnexpiredBanner(int startIndex)
	{
		m_Index = startIndex;

		while (m_Index < m_Definitions.Length) {
			if (!HasBannerExpired(false)) {
				return true;
			}
			++ m_Index;
		}

		m_Index = -1;

		return false;
	}

	// preview

	void ShowBanner()
	{
		// A cached image shows at once; otherwise the state waits while the preview downloads.
		string previewURL = GetPreviewURL();
		byte[] bytes = m_ImageCache.Read(previewURL);

		if (bytes == null) {
			// dormant -> waiting
			m_State = eState.WAITING_FOR_PREVIEW;
			Main.AdvertsManager.StartCoroutine(downloadBannerPreview(previewURL));
		} else {
			ShowBanner(bytes);
			// dormant -> in
		}
	}

	/// <summary>
	/// Swaps the image of a banner already on screen without touching the state.
	/// </summary>
	void RefreshBanner()
	{
		string previewURL = GetPreviewURL();
		byte[] bytes = m_ImageCache.Read(previewURL);

		if (bytes == null) {
			Main.AdvertsManager.StartCoroutine(downloadBannerPreview(previewURL));
		} else {
			RefreshBanner(bytes);
		}
	}

	// definition

	bool HasBannerExpired(bool impressionInProgress)
	{
		// An ad never shown has no entry and never counts as expired.
		string adId = GetAdId();
		Entry entry;
		if (m_Entries.TryGetValue(adId, out entry)) {
			float secondsEn = GetExpirationTime();
			double secondsLeft = (System.DateTime.MaxValue - entry.m_StartTime).TotalSeconds;

			// The secondsLeft guard keeps the addition from passing DateTime.MaxValue, which would
			// throw. A missing expiration time (float.MaxValue) exceeds it, so age is ignored.
			// Example: expirationTime 86400 with a start over a day ago means expired.
			if (secondsEn < secondsLeft && entry.m_StartTime + System.TimeSpan.FromSeconds(secondsEn) <= System.DateTime.UtcNow) {
				return true;
			}

			if (impressionInProgress) {
				if (entry.m_ImpCount > GetImpressionCount()) {
					return true;
				}
			} else {
				if (entry.m_ImpCount >= GetImpressionCount()) {
					return true;
				}
			}
		}

		return false;
	}

	//

	IEnumerator downloadBannerPreview(string previewURL)
	{
		// The state may have changed during the download, so what happens next depends on the
		// state at completion.
		byte[] bytes = null;

		using (UnityWebRequest www = UnityWebRequest.Get(previewURL)) {
			yield return www.Send();

			if (www.isNetworkError || www.isHttpError) {
			} else {
				bytes = www.downloadHandler.data;
			}
		}

		if (bytes != null) {
			m_ImageCache.Write(previewURL, bytes);

			// In DORMANT or WAITING_FOR_DEFINITIONS the image is only cached.
			switch (m_State) {
				case eState.WAITING_FOR_PREVIEW:
					ShowBanner(bytes);
					// waiting -> in
					break;
				case eState.TRANSITION_IN:
				case eState.STATIC_ON:
				case eState.TRANSITION_OUT:
					RefreshBanner(bytes);
					break;
			}
		} else {
			// On failure the cache slot is dropped, and a banner still waiting is skipped for the
			// next one.
			m_ImageCache.Remove(previewURL);

			if (m_State == eState.WAITING_FOR_PREVIEW) {
				TryNextBanner();
				// waiting -> dormant
			}
		}
	}

	/// <summary>
	/// The image is set before the page is shown.
	/// </summary>
	void ShowBanner(byte[] bytes)
	{
		RefreshBanner(bytes);
		m_State = eState.TRANSITION_IN;
		Main.UIManager.ShowPage(cPage.ePage.UPDATE_BANNER_SCREEN);
	}

	void RefreshBanner(byte[] bytes)
	{
		Main.UpdateBannerScreen.SetImage(bytes);
	}

	// definition

	string GetAdId()
	{
		return m_Definitions[m_Index]["adId"] as string;
	}

	/// <summary>
	/// A missing, non-integer or too-large value gives int.MaxValue, which effectively disables the
	/// count limit.
	/// </summary>
	int GetImpressionCount()
	{
		object value;
		if (m_Definitions[m_Index].TryGetValue("impCount", out value) && value is long) {
			long lValue = (long)value;

			if (lValue < int.MaxValue) {
				return (int)lValue;
			}
		}

		// something went wrong
		return int.MaxValue;
	}

	string GetPreviewURL()
	{
		return m_Definitions[m_Index]["previewUrl"] as string;
	}

	string GetActionURL()
	{
		return m_Definitions[m_Index]["actionUrl"] as string;
	}

	float GetExpirationTime()
	{
		return GetTimeFloat("expirationTime");
	}

	float GetAutoHideTime()
	{
		return GetTimeFloat("aHT");
	}

	/// <summary>
	/// Accepts integer or fractional JSON numbers; a missing or oversized value gives
	/// float.MaxValue, which callers treat as no limit.
	/// </summary>
	float GetTimeFloat(string key)
	{
		object value;
		if (m_Definitions[m_Index].TryGetValue(key, out value)) {
			if (value is long) {
				long lValue = (long)value;

				if (lValue < float.MaxValue) {
					return lValue;
				}
			} else if (value is double) {
				double dValue = (double)value;

				if (dValue < float.MaxValue) {
					return (float)dValue;
				}
			}
		}

		// something went wrong
		return float.MaxValue;
	}

	//

	void save()
	{
		// Rewrites the whole journal on every change.
		Dictionary<string,object> journal = new Dictionary<string,object>();

		foreach (KeyValuePair<string,Entry> mapEntry in m_Entries) {
			journal[mapEntry.Key] = mapEntry.Value.ToDictionary();
		}

		string json = Json.Serialize(journal);
		PlayerPrefs.SetString(JOURNAL_KEY, json);
	}

	//

	class cImageCache {
		/// <summary>
		/// The slot number is padded to two digits, so slot 7 becomes "07.bin" in the cache
		/// directory.
		/// </summary>
		static string							FilePathFormat = "{0}/{1:D2}.bin";

		/// <summary>
		/// The last slot used, cycling through 1..99.
		/// </summary>
		int										m_SRN = 0;
		/// <summary>
		/// Maps a URL to its slot in memory only, which is why the constructor deletes files left
		/// from earlier runs.
		/// </summary>
		Dictionary<string,int>					m_Slots = new Dictionary<string,int>();

		//

		public cImageCache()
		{
			RemoveFiles();
		}

		//

		public void Write(string url, byte[] bytes)
		{
			// The URL's old mapping is dropped before a new slot is searched from the one after
			// m_SRN, wrapping 99 to 1. After a full circle with every slot taken, nothing is
			// written.
			string path = GetCachePath();

			int previousSRN = m_SRN;
			m_Slots.Remove(url);

			int index;
			string filePath;

			for (; ; ) {
				if (++ m_SRN > 99) {
					m_SRN = 1;
				}
				index = m_SRN;
				filePath = string.Format(FilePathFormat, path, index);
				if (!File.Exists(filePath)) {
					break;
				}

				if (previousSRN == m_SRN) {
					// shouldn't happen
					// just give up
					return;
				}
			}

			// On an IO error the slot is still recorded; a later failed Read drops it and returns
			// null.
			try {
				Directory.CreateDirectory(path);
				File.WriteAllBytes(filePath, bytes);
			} catch (IOException e) {
				Debug.LogError(e.Message);
			}

			m_Slots.Add(url, index);
		}

		/// <summary>
		/// Returns null when the URL has no slot or its file can't be read, which leads callers to
		/// download.
		/// </summary>
		public byte[] Read(string url)
		{
			int index;
			if (m_Slots.TryGetValue(url, out index)) {
				string filePath = string.Format(FilePathFormat, GetCachePath(), index);
				try {
					return File.ReadAllBytes(filePath);
				} catch (IOException e) {
					Debug.LogError(e.Message);
				}

				m_Slots.Remove(url);
			}

			return null;
		}

		public void Remove(string url)
		{
			int index;
			if (m_Slots.TryGetValue(url, out index)) {
				string filePath = string.Format(FilePathFormat, GetCachePath(), index);

				try {
					File.Delete(filePath);
				} catch (SystemException e) {
					Debug.LogError(e.Message);
				}

				m_Slots.Remove(url);
			}
		}

		//

		void RemoveFiles()
		{
			string path = GetCachePath();
			if (Directory.Exists(path)) {
				string[] fileNames = Directory.GetFiles(path, "*.bin");
				foreach (string fileName in fileNames) {
					string filePath = Path.Combine(path, fileName);
					try {
						File.Delete(filePath);
					} catch (SystemException e) {
						Debug.LogError(e.Message);
					}
				}
			}
		}

		string GetCachePath()
		{
			return Path.Combine(ElneRex.FatApp.ReliableCachePath, "updatebannerimage");
		}
	}
}
