using UnityEngine;
namespace QuadaVel
{
    public class CaptureButton : MonoBehaviour
    {
        public void StartCapture()
        {
            // The button is hidden first so that it does not appear in the screenshot.
            Hide();
            // Show is passed as the completion callback, so the button returns only once capture
            // has finished.
            ScreenshotsTool.Instance.Capture(Show);//This method calls Show after saving the screenshot
        }
        private void Hide() { gameObject.SetActive(false); }
        private void Show() { gameObject.SetActive(true); }
    }
}
