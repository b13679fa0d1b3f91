using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Sits on the UI camera. Captures the screen and opens the share sheet with the image, for the
/// results and character share buttons.
/// </summary>
public class cScreenShotHelper : MonoBehaviour
{
	public void TakeScreenshot(cButton.eButton button)
	{
		StartCoroutine(ScreenshotRoutine(button));
	}

	IEnumerator ScreenshotRoutine(cButton.eButton button)
	{
		// On the device ScreenCapture writes a relative file name under the persistent data path.
		string fileName = "share_" + button + ".png";
		string path = Path.Combine(Application.persistentDataPath, fileName);
		if (File.Exists(path))
			File.Delete(path);

		// The capture is taken once the frame has rendered and written a frame later.
		yield return new WaitForEndOfFrame();
		ScreenCapture.CaptureScreenshot(fileName, 1);
		yield return null;
		yield return new WaitForEndOfFrame();

		// Without an image the sheet shares text only; this configuration has no share URL.
		byte[] image = File.Exists(path) ? File.ReadAllBytes(path) : null;
		ElneRex.FatApp_AndroidJava.ShowShareSheet(null, null, image, null);
	}
}
