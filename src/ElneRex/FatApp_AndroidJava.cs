using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

namespace ElneRex {

	/// <summary>
	/// Wrappers around native interactions in Java for Android.
	/// </summary>
	public class FatApp_AndroidJava {
		/// <summary>
		/// Gets the "UnityPlayer" class in Java.
		/// </summary>
		/// <returns>The unity player class.</returns>
		public static AndroidJavaClass GetUnityPlayerClass () {
			AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

			return unityPlayerClass;
		}

		/// <summary>
		/// Gets the current major "Activity" instance for the application.
		/// </summary>
		/// <returns>The current activity.</returns>
		public static AndroidJavaObject GetCurrentActivity () {
			AndroidJavaClass unityPlayerClass = GetUnityPlayerClass ();
			AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

			return currentActivity;
		}

		/// <summary>
		/// Gets the applications context object.
		/// </summary>
		/// <returns>The application context.</returns>
		public static AndroidJavaObject GetApplicationContext () {
			AndroidJavaObject activity = GetCurrentActivity ();
			AndroidJavaObject context = activity.Call<AndroidJavaObject> ("getApplicationContext");

			return context;
		}

		/// <summary>
		/// Calls a method that might return NULL and handles the case where JNI
		/// throws an exception due to native NULL.
		/// </summary>
		public static AndroidJavaObject CallNullableMethod (AndroidJavaObject obj, string methodName, params object[] args) {
			// Returns null instead of throwing when the Java method returns null, because JNI then
			// fails to wrap a null pointer. Any other exception is rethrown unchanged.
			AndroidJavaObject value = null;
			try {
				value = obj.Call<AndroidJavaObject> (methodName, args);
			}
			catch (Exception e) {
				if (!isAndroidJavaObjectNullPtrException(e)) {
					throw;
				}
			}

			return value;
		}

		/// <summary>
		/// Calls a static method that might return NULL and handles the case
		/// where JNI throws an exception due to native NULL.
		/// </summary>
		public static AndroidJavaObject CallNullableStaticMethod (AndroidJavaObject obj, string methodName, params object[] args) {
			// Same null handling as CallNullableMethod, but for static methods on the given
			// object.
			AndroidJavaObject value = null;
			try {
				value = obj.CallStatic<AndroidJavaObject> (methodName, args);
			}
			catch (Exception e) {
				if (!isAndroidJavaObjectNullPtrException(e)) {
					throw;
				}
			}

			return value;
		}

        /// <summary>
        /// Java proxy that forwards an alert button press to the Unity object "FatApp" through
        /// UnitySendMessage. The integer code goes as a string because UnitySendMessage carries
        /// only a string.
        /// </summary>
        private class NativeAlertCallback : AndroidJavaProxy {
			private readonly string data;

			protected NativeAlertCallback (string javaInterface, int code)
				: base (javaInterface) {

					data = string.Format ("{0}", code);
			}

			/// <summary>
			/// The lowercase name is invoked by the subclasses' Java-side listener methods, not
			/// from C#.
			/// </summary>
			protected void call () {
				AndroidJavaClass unityPlayerClass = GetUnityPlayerClass ();
				unityPlayerClass.CallStatic ("UnitySendMessage", "FatApp", "onNativeAlertCallback", data);
			}
		}

		private class NativeAlertClickCallback : NativeAlertCallback {
			public NativeAlertClickCallback (int code)
				: base ("android.content.DialogInterface$OnClickListener", code) {
			}

			/// <summary>
			/// This name and signature must match DialogInterface.OnClickListener.onClick, or the
			/// proxy never receives the click.
			/// </summary>
			void onClick (AndroidJavaObject dialog, int which) {
				call ();
			}
		}

		private class NativeAlertCancelCallback : NativeAlertCallback {
			public NativeAlertCancelCallback (int code)
				: base ("android.content.DialogInterface$OnCancelListener", code) {
			}

			/// <summary>
			/// This name and signature must match DialogInterface.OnCancelListener.onCancel. It
			/// reports code 0, the same as the first button.
			/// </summary>
			void onCancel (AndroidJavaObject dialog) {
				call ();
			}
		}

		/// <summary>
		/// Gets the applications internal "files" folder path.
		/// </summary>
		/// <returns>The internal files dir.</returns>
		public static string GetInternalFilesDir () {
			AndroidJavaObject context = GetApplicationContext ();
			string path = context.Call<AndroidJavaObject> ("getFilesDir").Call<string> ("getAbsolutePath");

			return path;
		}

		/// <summary>
		/// Gets the applications "cache" folder path.
		/// </summary>
		/// <returns>The internal cache dir.</returns>
		public static string GetInternalCacheDir () {
			AndroidJavaObject context = GetApplicationContext ();
			string path = context.Call<AndroidJavaObject> ("getCacheDir").Call<string> ("getAbsolutePath");

			return path;
		}

		// Shared references to frequently-used Java classes:
		private static AndroidJavaClass gLogClass = new AndroidJavaClass ("android.util.Log");
		/// <summary>
		/// Alert arguments wait here until the UI thread runnable picks them up. The lock is needed
		/// because Unity's thread enqueues and Android's UI thread dequeues.
		/// </summary>
		private static Queue<string[]> m_NativeAlertQueue = new Queue<string[]>();

		/// <summary>
		/// Native logging method that writes an info-level entry to the Android log.
		/// </summary>
		/// <param name="tag">Tag.</param>
		/// <param name="message">Message.</param>
		public static void TimestampLog (string tag, string message) {
			gLogClass.CallStatic<int> ("i", tag, message);
		}

		/// <summary>
		/// Shows a native alert. The option to show two buttons is optional. If the other
		/// button isn't assigned the native alert box will only show a single button.
		/// </summary>
		/// <param name="title"> The alert title. </param>
		/// <param name="message"> The alert message, one-two sentence only. </param>
		/// <param name="cancelButton"> Text on first button. </param>
		/// <param name="otherButton"> Optional text on second button. </param>
		public static void ShowNativeAlert (string title, string message, string cancelButton, string otherButton) {
			AndroidJavaObject currentActivity = GetCurrentActivity ();
			string[] param = new string[] {
				title, message, cancelButton, otherButton
			};

			// Enqueue before posting the runnable, so every runnable finds exactly one entry to
			// dequeue.
			lock (m_NativeAlertQueue) {
				m_NativeAlertQueue.Enqueue (param);
			}
			
			// Dialogs have to be built on Android's UI thread, not on Unity's main thread.
			currentActivity.Call ("runOnUiThread", new AndroidJavaRunnable (showNativeAlertOnUiThread));
		}

		/// <summary>
		/// Shares something to anywhere possible, either third-party or native apps.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="subject">Subject.</param>
		/// <param name="encodedImage">Encoded image.</param>
		/// <param name="url">URI.</param>
		public static void ShowShareSheet(string title, string subject, byte[] encodedImage, string url) {
			AndroidJavaObject currentActivity = GetCurrentActivity ();
			bool saveSucceeded = false;
			// The image is written under the cache dir's "images" folder. A FileProvider paths XML
			// presumably exposes that folder.
			AndroidJavaObject cacheDir = currentActivity.Call<AndroidJavaObject> ("getCacheDir");
			string saveDir = Path.Combine (cacheDir.Call<string> ("getPath"), "images");
			string savePath = Path.Combine (saveDir, "screenshot_image.png");

			// A null image or a failed write leaves saveSucceeded false. The sheet then shares
			// text only.
			if (encodedImage != null) {
				try {
					System.IO.Directory.CreateDirectory(saveDir);
					// The file name is fixed, so each share overwrites the previous image.
					File.WriteAllBytes(savePath, encodedImage);
					saveSucceeded = true;
				}
				catch (SystemException) {
				}
			}

			// Combines title and url into one text, e.g. "Hi" and "x.io" give "Hi x.io". The text
			// stays null when both are null.
			string shareText = null;
			if (title != null) {
				if (url == null) {
					shareText = title;
				}
				else {
					shareText = title + " " + url;
				}
			}
			else if (url != null) {
				shareText = url;
			}

			// Chooser titles come in order: other, image, text. The UI thread method picks among
			// them by index.
			object[] param = new object[] {
				shareText, 
				subject, 
				saveSucceeded ? savePath : null, 
				new string[] {
					I2.Loc.ScriptLocalization.System.SYS_SHARE_OTHER,
					I2.Loc.ScriptLocalization.System.SYS_SHARE_IMAGE,
					I2.Loc.ScriptLocalization.System.SYS_SHARE_TEXT
				}
			};

			lock (m_ShareSheetQueue) {
				m_ShareSheetQueue.Enqueue (param);
			}

			currentActivity.Call ("runOnUiThread", new AndroidJavaRunnable (showShareSheetOnUiThread));
		}

		// NullPtrException handling
		private static bool isAndroidJavaObjectNullPtrException (Exception e) {
			// This matches the exact message text of Unity's null-pointer exception. If that
			// wording changes, null results will throw instead.
			return e.Message == "JNI: Init'd AndroidJavaObject with null ptr!";
		}

		/// <summary>
		/// Runs on the UI thread and consumes one queued alert per call, in FIFO order.
		/// </summary>
		private static void showNativeAlertOnUiThread() {
			string[] attributeParams;

			lock (m_NativeAlertQueue) {
				attributeParams = m_NativeAlertQueue.Dequeue();
			}

			string title = attributeParams[0];
			string message = attributeParams[1];
			string cancelButton = attributeParams[2];
			string otherButton = attributeParams[3];

			// Create native objects:
			AndroidJavaObject alertBuilder = new AndroidJavaObject ("android.app.AlertDialog$Builder", GetCurrentActivity());
			AndroidJavaObject alert = alertBuilder.Call<AndroidJavaObject> ("create");

			// Set properties for the alert window:
			alert.Call ("setTitle", title);
			alert.Call ("setMessage", message);

			// Check if we should show the alert with an optional "other" button, or not:
			if (otherButton != null) {
				// -2 is BUTTON_NEGATIVE and -1 is BUTTON_POSITIVE. The cancel button reports 0 and
				// the other button reports 1.
				alert.Call ("setButton", -2, cancelButton, new NativeAlertClickCallback (0));
				alert.Call ("setButton", -1, otherButton, new NativeAlertClickCallback (1));
			}
			else {
				// With a single button, that button takes the positive slot but still reports code
				// 0.
				alert.Call ("setButton", -1, cancelButton, new NativeAlertClickCallback (0));
			}

			// Disable back-button and tap-outside-window-to-close behaviors:
			alert.Call ("setCancelable", false);
			// Not cancelable, so this listener should not normally fire. If it does, it reports 0,
			// the same as the cancel button.
			alert.Call ("setOnCancelListener", new NativeAlertCancelCallback (0));

			// Show the native alert:
			alert.Call ("show");
		}

		private static Queue<object[]> m_ShareSheetQueue = new Queue<object[]>();

		/// <summary>
		/// Consumes one queued share request per call, on the UI thread.
		/// </summary>
		private static void showShareSheetOnUiThread() {
			object[] attributeParams;
			AndroidJavaObject currentActivity = GetCurrentActivity ();

			lock (m_ShareSheetQueue) {
				attributeParams = m_ShareSheetQueue.Dequeue();
			}
			
			string shareText = (string)attributeParams[0];
			string subject = (string)attributeParams[1];
			string imagePath = (string)attributeParams[2];
			string[] chooserTitles = (string[])attributeParams[3];
			
			// Check for a FileProvider class (see: https://developer.android.com/reference/android/support/v4/content/FileProvider.html):
			string fileProviderAuthority = null;
			// The image is only attached when a FileProvider with the expected paths resource is
			// declared. Otherwise it is silently dropped.
			if (imagePath != null) {
				AndroidJavaObject fileProviderInfo = getFileProviderInfo();
				if (fileProviderInfo != null) {
					fileProviderAuthority = fileProviderInfo.Get<string>("authority");
				}
			}
			
			// The title defaults to "other". The image branch and the text branch below overwrite
			// it.
			string chooserTitle = chooserTitles[0];

			// Create the intent:
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject shareIntent = new AndroidJavaObject("android.content.Intent");
			
			// ACTION_SEND (this is a reference string):
			string actionSend = intentClass.GetStatic <string> ("ACTION_SEND");
			shareIntent.Call<AndroidJavaObject> ("setAction", actionSend);
			
			// Check if we successfully wrote out a local PNG file, and we have a FileProvider to use:
			if (fileProviderAuthority != null) {
				AndroidJavaObject imageFile = new AndroidJavaObject("java.io.File", imagePath);
				AndroidJavaClass fileProvider = new AndroidJavaClass("android.support.v4.content.FileProvider");
				// A content URI together with FLAG_GRANT_READ_URI_PERMISSION lets the receiving
				// app read the private cache file.
				AndroidJavaObject imageFileContentUri = fileProvider.CallStatic<AndroidJavaObject> ("getUriForFile", currentActivity, fileProviderAuthority, imageFile);
				AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject> ("getContentResolver");
				string contentType = contentResolver.Call<string> ("getType", imageFileContentUri);
				string extraStream = intentClass.GetStatic <string> ("EXTRA_STREAM");
				int intentFlagGrantReadUriPermission = intentClass.GetStatic <int> ("FLAG_GRANT_READ_URI_PERMISSION");
				
				shareIntent.Call<AndroidJavaObject>("setType", contentType);
				shareIntent.Call<AndroidJavaObject>("putExtra", extraStream, imageFileContentUri);
				shareIntent.Call<AndroidJavaObject>("addFlags", intentFlagGrantReadUriPermission);
				
				// Set the chooser title: IMAGE
				chooserTitle = chooserTitles[1];
			}
			
			// Check if the app has URL text to share:
			if (shareText != null) {
				string extraText = intentClass.GetStatic <string> ("EXTRA_TEXT");
				shareIntent.Call<AndroidJavaObject>("putExtra", extraText, shareText);
				if (fileProviderAuthority == null) {
					shareIntent.Call<AndroidJavaObject>("setType", "text/plain");
				}
				
				// Set the chooser title: TEXT
				if (chooserTitle == chooserTitles[0]) {
					chooserTitle = chooserTitles[2];
				}
			}
			
			// Check if the app has "subject" text to share:
			if (subject != null) {
				string extraSubject = intentClass.GetStatic <string> ("EXTRA_SUBJECT");
				shareIntent.Call<AndroidJavaObject>("putExtra", extraSubject, subject);
			}

			// Create the title for the "Open With:" dialog
			AndroidJavaObject shareIntentChooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", shareIntent, chooserTitle);
			
			// Start our share intent:
			currentActivity.Call("startActivity", shareIntentChooser);
		}

		/// <summary>
		/// Looks for a declared provider whose FILE_PROVIDER_PATHS resource name equals the
		/// configured name. It returns null if none matches or if the package query throws.
		/// </summary>
		private static AndroidJavaObject getFileProviderInfo() {
			AndroidJavaObject fileProviderInfo = null;

			AndroidJavaObject currentActivity = GetCurrentActivity ();
			AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject> ("getPackageManager");
			AndroidJavaObject packageName = currentActivity.Call<AndroidJavaObject> ("getPackageName");
			AndroidJavaObject resources = currentActivity.Call<AndroidJavaObject> ("getResources");
			AndroidJavaClass packageManagerClass = new AndroidJavaClass("android.content.pm.PackageManager");
			
			// GET_META_DATA is required for provider.metaData to be filled in.
			int packageFlags = packageManagerClass.GetStatic <int> ("GET_PROVIDERS") | packageManagerClass.GetStatic <int> ("GET_META_DATA");
			
			try {
				AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, packageFlags);
				AndroidJavaObject[] providers = packageInfo.Get <AndroidJavaObject[]>("providers");
				
				foreach (AndroidJavaObject provider in providers) {
					AndroidJavaObject metaData = provider.Get<AndroidJavaObject>("metaData");
					if (metaData == null) {
						continue;
					}
					
					int fileProviderPathsXML = metaData.Call <int> ("getInt", "android.support.FILE_PROVIDER_PATHS");
					// getInt returns 0 when the key is absent, so 0 means the provider has no
					// paths resource.
					if (fileProviderPathsXML == 0) {
						continue;
					}
					
					string name = resources.Call <string> ("getResourceEntryName", fileProviderPathsXML);
					
					if (name == FatApp_AndroidConfig.ShareSheetProviderPathsXML) {
						fileProviderInfo = provider;
						break;
					}
				}
			}
			catch (AndroidJavaException) { }
			
			return (fileProviderInfo);
		}
	}
}
