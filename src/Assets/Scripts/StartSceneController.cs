/*
 * Runs the start menu scene as a StateMachine: Start hides the side panels, tip and fade, hooks
 * the custom commander input fields and then enters StartInitState. The public fields are the menu
 * buttons and panel controllers that the states use. The helpers choose the logo by language, show
 * a help tip and list the filled custom faction slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StartSceneController : StateMachine
{
	public GameObject mainButtons;
	public Button tutorialButton;
	public Button startButton;
	public Button continueButton;
	public Button configButton;
	public Button customButton;
	public Button collectionButton;
	public Button exitButton;

	public GameObject settingButtons;
	public Button optionButton;
	public Button controlButton;
	public Button languageButton;
	public Button developerButton;
	public Button backButton;

	public GameObject logoEN;
	public GameObject logoCN;
	public GameObject fadeIn;
	public FadeOut fadeOut;
	public GameObject tipBack;
	public Text tipText;

	public StartUILanguage UILanguage;
	public LanguageSetting languageSetting;
	public OptionUIController optionUIController;
	public ControlUIController controlCtrl;
	public DeveloperUIController developer;
	public SelectFactionController selectCtrl;
	public CampaignSettingController campaignSetting;
	public SaveLoadUIController loadCtrl;
	public StartCheckController startCheckCtrl;
	public CustomCommanderController customCoCtrl;
	public EditScenarioController editSnrCtrl;

	public List<ActiveCommander> activeCommanders = new List<ActiveCommander>();
	public int editFactionOrder;

	// The four starting values a custom faction chooses from (CustomFaction.prestige/gold/supply/learningPoint are indexes).
	public int[] prestiges = { 50, 100, 200 };
	public int[] golds = { 3000, 6000, 10000 };
	public int[] supplies = { 3000, 6000, 10000 };
	public int[] lPs = { 0, 100, 300 };

	void Start()
	{
		// Panels the scene keeps hidden until their state opens them.
		campaignSetting.gameObject.SetActive(false);
		controlCtrl.gameObject.SetActive(false);
		editSnrCtrl.gameObject.SetActive(false);
		customCoCtrl.gameObject.SetActive(false);
		tipBack.SetActive(false);
		fadeOut.gameObject.SetActive(false);
		// What the scene wires to the custom commander's input fields.
		customCoCtrl.nameInputFiled.onValueChanged.AddListener(text => customCoCtrl.OnChangeNameInput());
		customCoCtrl.storyInputField.onValueChanged.AddListener(text => customCoCtrl.OnChangeStoryInput());
		customCoCtrl.strategyInputField.onValueChanged.AddListener(text => customCoCtrl.OnChangeStrategySpeakInput());
		customCoCtrl.tacticsInputField.onValueChanged.AddListener(text => customCoCtrl.OnChangeTacticSpeakInput());
		// Entered last, so the panels are hidden and the input listeners attached before the first
		// state runs.
		ChangeState<StartInitState>();
	}

	public void CheckLogo()
	{
		// CN and TC both show the Chinese logo; any other language shows the English one.
		bool chinese = Controller.languageSelect == "CN" || Controller.languageSelect == "TC";
		logoCN.SetActive(chinese);
		logoEN.SetActive(!chinese);
	}

	public void ShowTip(int textId)
	{
		// With Controller.needHelp off, the tip back stays as it was.
		if (Controller.needHelp)
		{
			tipBack.SetActive(true);
			tipText.text = LanguageCollect.Instance.GetMenuName(textId);
		}
	}

	public List<CustomFaction> GetCustomFactionList()
	{
		List<CustomFaction> list = new List<CustomFaction>();
		// Exactly three custom faction slots are read, so customFactions must hold at least three
		// entries.
		for (int i = 0; i < 3; i++)
		{
			CustomFaction faction = Informations.Instance.customFactions[i];
			if (faction != null && faction.planet > 0)
			{
				// Slot i gets id StartEditFaction1 + i on the stored object itself, e.g. slot 2
				// gets StartEditFaction1 + 2; slots that are null or have planet 0 are skipped.
				faction.id = (int)GameConst.CCStatus.StartEditFaction1 + i;
				list.Add(faction);
			}
		}
		return list;
	}
}
