/*
 * Saves a PNG screenshot to the persistent data folder, upscaled by superSizeFactor, whenever the
 * configured key is pressed or CaptureScreen is called.
 */
using UnityEngine;

public class ScreenshotTaker : SingletonMonobehaviour<ScreenshotTaker> {
    
    [Tooltip("The factor to scale the screenshot up by")]
    public int superSizeFactor = 1;
    [Tooltip("The key to press to capture the screen")]
    public KeyCode inputKey = KeyCode.Period;
    
    private void Update () {
        if (Input.GetKeyDown(inputKey))
        {
            CaptureScreen();
        }
    }

    public void CaptureScreen() {
        StartCoroutine(TakeScreenshot());
    }

    private System.Collections.IEnumerator TakeScreenshot()
    {
        // Wait for the end of the frame
        yield return new WaitForEndOfFrame();
 
        // Capture waits for the end of the frame so the image holds the finished frame. The
        // timestamp is to the second, so two captures within one second get the same path.
        string filename = Application.persistentDataPath + string.Format("/screenshot_ {0}x{1}_{2}.png", Screen.width * superSizeFactor, Screen.height * superSizeFactor, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
        Debug.Log(filename);
        ScreenCapture.CaptureScreenshot(filename, superSizeFactor);
    }

    protected override string ManagerName => "Screenshot Taker";
}
