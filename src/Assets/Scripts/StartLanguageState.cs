/*
 * Runs the language picker. Enter hides the main and settings button groups and shows
 * languageSetting. Its four buttons set Controller.languageSelect to EN, CN, TC or JP, save
 * config, and refresh the menu text and logo at once. Leaving by the back button or a right click
 * saves config. It then goes to StartMainState if this visit turned Controller.checkLanguage on,
 * otherwise to StartOptionMainState.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StartLanguageState : StartState
{
	bool instate;
	/// <summary>
	/// True only when this visit switched Controller.checkLanguage from false to true. IBackButton
	/// uses it to pick the return target.
	/// </summary>
	bool checkLanguage;

	public override void Enter()
	{
		base.Enter();
		instate = true;
		owner.languageSetting.gameObject.SetActive(true);
		owner.mainButtons.SetActive(false);
		owner.settingButtons.SetActive(false);
		owner.languageSetting.Show();
	}

	protected override void AddListeners()
	{
		owner.languageSetting.backButton.onClick.AddListener(delegate { StartCoroutine(IBackButton()); });
		owner.languageSetting.languageButton[0].onClick.AddListener(SelectEN);
		owner.languageSetting.languageButton[1].onClick.AddListener(SelectCN);
		owner.languageSetting.languageButton[2].onClick.AddListener(SelectTC);
		owner.languageSetting.languageButton[3].onClick.AddListener(SelectJP);
	}

	protected override void RemoveListeners()
	{
		owner.languageSetting.backButton.onClick.RemoveAllListeners();
		owner.languageSetting.languageButton[0].onClick.RemoveAllListeners();
		owner.languageSetting.languageButton[1].onClick.RemoveAllListeners();
		owner.languageSetting.languageButton[2].onClick.RemoveAllListeners();
		owner.languageSetting.languageButton[3].onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		base.Exit();
		owner.languageSetting.gameObject.SetActive(false);
	}

	void Update()
	{
		if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && instate)
		{
			StartCoroutine(IBackButton());
			owner.languageSetting.backButton.GetComponent<CommonButton>().Click();
		}
	}

	void SelectEN()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		// Choosing the language already in use only plays the click sound; config is not
		// rewritten.
		if(Controller.languageSelect != "EN")
		{
			Controller.languageSelect = "EN";
			if(!Controller.checkLanguage)
			{
				checkLanguage = true;
				Controller.checkLanguage = true;
			}
			RecordController.SaveConfig();
			// SelectShow takes the same index as the languageButton entry, 0 to 3.
			owner.languageSetting.SelectShow(0);
			owner.GetComponent<StartUILanguage>().MainMenuShow();
			owner.CheckLogo();
		}
	}

	void SelectCN()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		if(Controller.languageSelect != "CN")
		{
			Controller.languageSelect = "CN";
			if(!Controller.checkLanguage)
			{
				checkLanguage = true;
				Controller.checkLanguage = true;
			}
			RecordController.SaveConfig();
			owner.languageSetting.SelectShow(1);
			owner.GetComponent<StartUILanguage>().MainMenuShow();
			owner.CheckLogo();
		}
	}

	void SelectTC()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		if(Controller.languageSelect != "TC")
		{
			Controller.languageSelect = "TC";
			if(!Controller.checkLanguage)
			{
				checkLanguage = true;
				Controller.checkLanguage = true;
			}
			RecordController.SaveConfig();
			owner.languageSetting.SelectShow(2);
			owner.GetComponent<StartUILanguage>().MainMenuShow();
			owner.CheckLogo();
		}
	}

	void SelectJP()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		if(Controller.languageSelect != "JP")
		{
			Controller.languageSelect = "JP";
			if(!Controller.checkLanguage)
			{
				checkLanguage = true;
				Controller.checkLanguage = true;
			}
			RecordController.SaveConfig();
			owner.languageSetting.SelectShow(3);
			owner.GetComponent<StartUILanguage>().MainMenuShow();
			owner.CheckLogo();
		}
	}

	IEnumerator IBackButton()
	{
		instate = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds(0.2f);
		// Leaving without picking also marks the language as checked, so StartInitState skips this
		// screen on later starts.
		if(!Controller.checkLanguage)
		{
			checkLanguage = true;
			Controller.checkLanguage = true;
		}
		RecordController.SaveConfig();
		if(checkLanguage)
		{
			// Cleared so a later visit starts from false.
			checkLanguage = false;
			owner.ChangeState<StartMainState>();
		}
		else
		{
			owner.ChangeState<StartOptionMainState>();
		}
	}
}
