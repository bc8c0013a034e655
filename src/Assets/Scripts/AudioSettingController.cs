/*
 * Runs the audio settings panel. Show labels it, wires the four step buttons and draws the
 * volumes. Each step changes Controller.musicVolumn or soundVolumn, applies it to SoundController,
 * plays a click, saves the config and redraws, so Controller's two fields are what the panel, the
 * sound and the saved config all read.
 */
using UnityEngine;
using UnityEngine.UI;

// Music and sound-effect volumes, in steps of a tenth; each change is heard at once and saved in the config.
public class AudioSettingController : MonoBehaviour
{
	public Button musicDownButton;
	public Button musicUpButton;
	public Button soundDownButton;
	public Button soundUpButton;
	public Button backButton;

	public Text musicTitle;
	public Text musicCount;
	public Text soundTitle;
	public Text soundCount;
	public Text backText;

	public void Show()
	{
		musicTitle.text = LanguageCollect.Instance.GetMenuName(66);
		soundTitle.text = LanguageCollect.Instance.GetMenuName(67);
		backText.text = LanguageCollect.Instance.GetMenuName(11);

		// All listeners are removed before the new ones are added, so calling Show again does not
		// make one click step twice.
		musicDownButton.onClick.RemoveAllListeners();
		musicUpButton.onClick.RemoveAllListeners();
		soundDownButton.onClick.RemoveAllListeners();
		soundUpButton.onClick.RemoveAllListeners();
		musicDownButton.onClick.AddListener(delegate { ChangeMusic(-1); });
		musicUpButton.onClick.AddListener(delegate { ChangeMusic(1); });
		soundDownButton.onClick.AddListener(delegate { ChangeSound(-1); });
		soundUpButton.onClick.AddListener(delegate { ChangeSound(1); });

		ShowVolumes();
	}

	void ChangeMusic(int step)
	{
		Controller.musicVolumn = Step(Controller.musicVolumn, step);
		SoundController.Instance.SetBackgroundMusicVolume(Controller.musicVolumn);
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		RecordController.SaveConfig();
		ShowVolumes();
	}

	void ChangeSound(int step)
	{
		Controller.soundVolumn = Step(Controller.soundVolumn, step);
		SoundController.Instance.SetEffectVolume(Controller.soundVolumn);
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		RecordController.SaveConfig();
		ShowVolumes();
	}

	/// <summary>
	/// Works in whole tenths: 0.73 rounds to 7, plus 1 is 8, giving 0.8; at 1.0 another up step
	/// gives 11, clamped to 10, so the volume stays 1.0.
	/// </summary>
	static float Step(float volume, int step)
	{
		int tenths = Mathf.RoundToInt(volume * 10f) + step;
		return Mathf.Clamp(tenths, 0, 10) / 10f;
	}

	void ShowVolumes()
	{
		musicCount.text = Mathf.RoundToInt(Controller.musicVolumn * 100f) + "%";
		soundCount.text = Mathf.RoundToInt(Controller.soundVolumn * 100f) + "%";
		// A down button is off at 0% and an up button at 100%, the two ends Step clamps to.
		musicDownButton.GetComponent<NumberButton>().Enable(Controller.musicVolumn > 0f);
		musicUpButton.GetComponent<NumberButton>().Enable(Controller.musicVolumn < 1f);
		soundDownButton.GetComponent<NumberButton>().Enable(Controller.soundVolumn > 0f);
		soundUpButton.GetComponent<NumberButton>().Enable(Controller.soundVolumn < 1f);
	}
}
