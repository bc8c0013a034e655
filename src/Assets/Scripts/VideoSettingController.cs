/*
 * Lets the player step through the display modes in Screen.resolutions and toggle fullscreen, then
 * commit both with Screen.SetResolution. Show must run first, because it sets the labels and seeds
 * resolutionNum and full from Controller's static settings. The arrow methods only move an index
 * and relabel, and nothing changes on screen until Apply.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoSettingController : MonoBehaviour {
    public Button leftButton;
    public Button rightButton;
    public Button screenLeftButton;
    public Button screenRightButton;
    public Button applyButton;
    public Button backButton;
    public int resolutionNum;
    public Text resolutionText;
    public bool full;
    public Text fullscreenStatus;
	public Text resolutionTitle;
	public Text fullscreenTitle;
	public Text applyText;
	public Text backText;

	public void Show() {
		resolutionTitle.text = LanguageCollect.Instance.GetMenuName(62);
		fullscreenTitle.text = LanguageCollect.Instance.GetMenuName(63);
		applyText.text = LanguageCollect.Instance.GetMenuName(15);
		backText.text = LanguageCollect.Instance.GetMenuName(11);

        Resolution[] resolution = Screen.resolutions;
        // Looks for an exact width and height match. If none is found, resolutionNum keeps the
        // value it already held, such as 0 on first use.
        for (int i = 0; i < resolution.Length; i++) {
            if (resolution[i].width == Controller.videoResolutionX && resolution[i].height == Controller.videoResolutionY) {
                resolutionNum = i;
                break;
            }
        }
        resolutionText.text = resolution[resolutionNum].width + "x" + resolution[resolutionNum].height;
        if (Controller.isfullScreen) {
            fullscreenStatus.text = LanguageCollect.Instance.GetMenuName(13);
            full = true;
        } 
        else {
            fullscreenStatus.text = LanguageCollect.Instance.GetMenuName(14);
            full = false;
        }
    }

    public void ReduceResolution() {
        Resolution[] resolution = Screen.resolutions;
        resolutionNum -= 1;
        // The index is clamped rather than wrapped, so pressing left at index 0 stays on 0.
        if (resolutionNum < 0) {
            resolutionNum = 0;
        }
        resolutionText.text = resolution[resolutionNum].width + "x" + resolution[resolutionNum].height;
    }

    public void AddResolution() {
        Resolution[] resolution = Screen.resolutions;
        resolutionNum += 1;
        // With 5 modes, index 4 plus one becomes 5, which is clamped back to 4.
        if (resolutionNum >= resolution.Length) {
            resolutionNum = resolution.Length - 1;
        }
        resolutionText.text = resolution[resolutionNum].width + "x" + resolution[resolutionNum].height;
    }

    /// <summary>
    /// Id 13 labels fullscreen as on and 14 as off, the same ids Show uses.
    /// </summary>
    public void ChangeFullScreen() {
        full = !full;
        if (full) {
            fullscreenStatus.text = LanguageCollect.Instance.GetMenuName(13);
            full = true;
        } 
        else {
            fullscreenStatus.text = LanguageCollect.Instance.GetMenuName(14);
            full = false;
        }
    }

    /// <summary>
    /// Applies the mode at resolutionNum together with the pending full flag in a single call.
    /// </summary>
    public void Apply() {
        Resolution[] resolution = Screen.resolutions;
        Screen.SetResolution(resolution[resolutionNum].width, resolution[resolutionNum].height, full);
    }
}
