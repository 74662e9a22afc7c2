/*
 * Maps a configurable input to the cInput name "screenshot" at Start. Each time it is pressed, a
 * screenshot is captured at _superSize times resolution to a numbered path.
 */
using UnityEngine;

public class ScreenshotCreator : MonoBehaviour
{
    private int _count = 0;

    [SerializeField]
    private string _screenshotInput = Keys.Joystick1Button5;

    [SerializeField]
    private string _screenshotPath = @"C:\Screenshot_{0}.png";

    [Range(1,4)]
    [SerializeField]
    private int _superSize = 2;

    private void Start()
    {
        cInput.SetKey("screenshot", _screenshotInput);
    }

    private void Update()
    {
        if (cInput.GetKeyDown("screenshot"))
        {
            Application.CaptureScreenshot(GetScreenshotName(), _superSize);
        }
    }

    private string GetScreenshotName()
    {
        // Example: the first press with the default path gives C:\Screenshot_001.png. The counter
        // lives in this instance and starts from 1 on each run.
        return string.Format(_screenshotPath, (++_count).ToString().PadLeft(3,'0'));
    }
}
