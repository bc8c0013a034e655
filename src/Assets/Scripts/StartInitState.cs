/*
 * Boot state of the start menu. Enter hides every menu panel and starts Init. Init resets game
 * information, loads config, custom commanders, language and game data in turn, and applies the
 * saved resolution and audio settings. After half a second it goes to StartLanguageState if no
 * language has been confirmed yet, otherwise to StartMainState.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StartInitState : StartState
{
	public override void Enter()
	{
		base.Enter();
		owner.mainButtons.SetActive(false);
		owner.settingButtons.SetActive(false);
		owner.developer.gameObject.SetActive(false);
		owner.optionUIController.gameObject.SetActive(false);
		owner.languageSetting.gameObject.SetActive(false);
		owner.selectCtrl.gameObject.SetActive(false);
		owner.loadCtrl.gameObject.SetActive(false);
		owner.startCheckCtrl.gameObject.SetActive(false);
		StartCoroutine(Init());
	}

	IEnumerator Init()
	{
		owner.fadeIn.SetActive(true);
		Informations.Reset();
		// LoadConfig must come before SetResolution and the volume calls, which read Controller
		// values such as videoResolutionX and musicVolumn.
		RecordController.LoadConfig();
		RecordController.LoadCustomCommander();
		DataLoader.Instance.LoadLanguageData();
		owner.CheckLogo();
		owner.UILanguage.MainMenuShow();
		SetResolution();
		DataLoader.Instance.LoadSnr(1);
		DataLoader.Instance.LoadPlanetBuildingPosData();
		DataLoader.Instance.LoadTroopAnimData();
		DataLoader.Instance.LoadBattleConversationEnemyData();
		DataLoader.Instance.LoadBattleConversationFriendData();
		SoundController.Instance.SetBackgroundMusicVolume(Controller.musicVolumn);
		SoundController.Instance.SetEffectVolume(Controller.soundVolumn);
		SoundController.Instance.PlayBackgroundMusic("Music/Theme");
		yield return new WaitForSeconds(0.5f);
		// checkLanguage stays false until StartLanguageState sets it, so the language screen is
		// forced until then.
		if(!Controller.checkLanguage)
		{
			owner.ChangeState<StartLanguageState>();
		}
		else
		{
			owner.ChangeState<StartMainState>();
		}
	}

	/// <summary>
	/// Applies the saved resolution only if the display lists that exact size. For example, a saved
	/// 2560x1440 on a display offering at most 1920x1080 falls back to the current desktop
	/// resolution in full screen, and that fallback is written back to config.
	/// </summary>
	void SetResolution()
	{
		Resolution[] resolutions = Screen.resolutions;
		bool exist = false;
		for(int i = 0; i < resolutions.Length; i++)
		{
			if(resolutions[i].width == Controller.videoResolutionX && resolutions[i].height == Controller.videoResolutionY)
			{
				Screen.SetResolution(Controller.videoResolutionX, Controller.videoResolutionY, Controller.isfullScreen);
				exist = true;
				break;
			}
		}
		if(!exist)
		{
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
			Controller.videoResolutionX = Screen.currentResolution.width;
			Controller.videoResolutionY = Screen.currentResolution.height;
			RecordController.SaveConfig();
		}
	}
}
