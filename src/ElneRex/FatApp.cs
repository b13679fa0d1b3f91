using System;
using System.Security.Cryptography;

using UnityEngine;

namespace ElneRex
{
	/// <summary>
	/// The app's bridge to the device, on the GameObject named "FatApp" that the Java side sends
	/// its messages to. Storage paths, the per-install key and the iOS-only screen features.
	/// </summary>
	public class FatApp : MonoBehaviour
	{
		private const string UNIQUE_GAME_ID_KEY = "fatapp_unique_game_id";

		private bool m_bScreenEdgeProtection;

		/// <summary>
		/// The button pressed on an alert shown with FatApp_AndroidJava.ShowNativeAlert: 0 for the
		/// first button, 1 for the other one.
		/// </summary>
		public event Action<int> NativeAlertResult;

		/// <summary>
		/// Where the saves are written.
		/// </summary>
		public static string ReliablePersistentDataPath
		{
			get { return Application.persistentDataPath; }
		}

		/// <summary>
		/// Where older builds wrote their saves, still read when no save is found in the reliable
		/// path. This build keeps one data folder, so both paths are the same.
		/// </summary>
		public static string LegacyPersistentDataPath
		{
			get { return Application.persistentDataPath; }
		}

		public static string ReliableCachePath
		{
			get { return Application.temporaryCachePath; }
		}

		/// <summary>
		/// A 32-byte key, base-64 encoded, made from a cryptographic random source the first time it
		/// is asked for and kept in the game's preferences from then on. Save files encrypted with it
		/// can only be read on this install.
		/// </summary>
		public static string GetUniqueGameID()
		{
			if( !PlayerPrefs.HasKey( UNIQUE_GAME_ID_KEY ) )
			{
				PlayerPrefs.SetString( UNIQUE_GAME_ID_KEY, Convert.ToBase64String( RandomNumberGenerator.GetBytes( 32 ) ) );
				PlayerPrefs.Save();
			}
			return PlayerPrefs.GetString( UNIQUE_GAME_ID_KEY );
		}

		private void Awake()
		{
			Main.FatApp = this;
		}

		/// <summary>
		/// Sent by the Java alert listeners with the pressed button's code.
		/// </summary>
		private void onNativeAlertCallback( string code )
		{
			if( NativeAlertResult != null )
			{
				NativeAlertResult( int.Parse( code ) );
			}
		}

		/// <summary>
		/// Defers the system's edge gestures during a race. Android has no such setting, so only the
		/// request is kept.
		/// </summary>
		public void EnableScreenEdgeProtection( bool bEnabled )
		{
			m_bScreenEdgeProtection = bEnabled;
		}

		// ReplayKit is Apple's screen recorder: never available on Android.
		public bool IsReplayKitAvailable()
		{
			return false;
		}

		public bool IsReplayKitRecording()
		{
			return false;
		}

		public void ReplayKitStartRecording( bool bMicrophoneEnabled )
		{
		}

		public void ReplayKitStopRecording()
		{
		}
	}
}
