/*
 * Runs the campaign setup screen that follows faction selection, then builds the new game's state
 * and hands over to the Story scene. Enter resets the invasion, direction and both economics
 * settings to defaults and shows the panel. Each option button plays a sound, waits 0.1 seconds,
 * writes its value to the static Controller fields and redraws that part of the panel.
 * IStartButton reads the faction picked on the previous screen, resets campaign, tutorial and
 * event flags, and grants starting unit collections. When active commanders exist, it also copies
 * custom faction and commander data into the shared Informations tables and links active factions.
 * Back returns to SelectFactionState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 玩家选择出现势力阶段
/// </summary>
public class StartCampaignSetState : StartState
{
	/// <summary>
	/// 类内属性
	/// </summary>
	private bool instate;

	/// <summary>
	/// 进入该状态时调用执行
	/// </summary>
	public override void Enter ()
	{
		//顶层执行
		base.Enter ();

		// These defaults are applied on every entry, so coming back from the faction screen
		// discards earlier choices: invasion on, direction 1 (the east button), and economics
		// level 1 for both player and AI.
		Controller.isAlienInvasion = true;
		Controller.alienDirection = 1;
		Controller.playerEconomicsLevel = 1;
		Controller.AIEconomicsLevel = 1;

		// 打开界面
		owner.campaignSetting.gameObject.SetActive (true);
		owner.campaignSetting.InitShow ();
		
		instate = true;
	}
	
	/// <summary>
	/// 按钮事件添加函数
	/// </summary>
	protected override void AddListeners ()
	{
		owner.campaignSetting.okButton.onClick.AddListener (() => {
			StartCoroutine (IStartButton ());
		});
		owner.campaignSetting.backButton.onClick.AddListener (() => {
			StartCoroutine (IBackButton ());
		});
		// Buttons map to values: invasion buttons 0 and 1 give on and off; each economics button
		// passes its index 0 to 2 as the level; direction buttons pass south 0, east 1, north 2,
		// west 3.
		owner.campaignSetting.invasionButtons [0].onClick.AddListener (() => {
			StartCoroutine (IInvasionButton (true));
		});
		owner.campaignSetting.invasionButtons [1].onClick.AddListener (() => {
			StartCoroutine (IInvasionButton (false));
		});

		owner.campaignSetting.playerEBButtons [0].onClick.AddListener (() => {
			StartCoroutine (IPlayerEBButton (0));
		});
		owner.campaignSetting.playerEBButtons [1].onClick.AddListener (() => {
			StartCoroutine (IPlayerEBButton (1));
		});
		owner.campaignSetting.playerEBButtons [2].onClick.AddListener (() => {
			StartCoroutine (IPlayerEBButton (2));
		});

		owner.campaignSetting.aiEBButtons [0].onClick.AddListener (() => {
			StartCoroutine (IAIEBButton (0));
		});
		owner.campaignSetting.aiEBButtons [1].onClick.AddListener (() => {
			StartCoroutine (IAIEBButton (1));
		});
		owner.campaignSetting.aiEBButtons [2].onClick.AddListener (() => {
			StartCoroutine (IAIEBButton (2));
		});

		owner.campaignSetting.southButton.onClick.AddListener (() => {
			StartCoroutine (IDirectionButton (0));
		});
		owner.campaignSetting.eastButton.onClick.AddListener (() => {
			StartCoroutine (IDirectionButton (1));
		});
		owner.campaignSetting.northButton.onClick.AddListener (() => {
			StartCoroutine (IDirectionButton (2));
		});
		owner.campaignSetting.westButton.onClick.AddListener (() => {
			StartCoroutine (IDirectionButton (3));
		});
	}
	
	/// <summary>
	/// 按钮事件移除函数
	/// </summary>
	protected override void RemoveListeners ()
	{
		owner.campaignSetting.okButton.onClick.RemoveAllListeners ();
		owner.campaignSetting.backButton.onClick.RemoveAllListeners ();

		owner.campaignSetting.invasionButtons [0].onClick.RemoveAllListeners ();
		owner.campaignSetting.invasionButtons [1].onClick.RemoveAllListeners ();

		owner.campaignSetting.playerEBButtons [0].onClick.RemoveAllListeners ();
		owner.campaignSetting.playerEBButtons [1].onClick.RemoveAllListeners ();
		owner.campaignSetting.playerEBButtons [2].onClick.RemoveAllListeners ();

		owner.campaignSetting.aiEBButtons [0].onClick.RemoveAllListeners ();
		owner.campaignSetting.aiEBButtons [1].onClick.RemoveAllListeners ();
		owner.campaignSetting.aiEBButtons [2].onClick.RemoveAllListeners ();

		owner.campaignSetting.southButton.onClick.RemoveAllListeners ();
		owner.campaignSetting.eastButton.onClick.RemoveAllListeners ();
		owner.campaignSetting.northButton.onClick.RemoveAllListeners ();
		owner.campaignSetting.westButton.onClick.RemoveAllListeners ();
	}
	
	/// <summary>
	/// 退出该状态时调用执行
	/// </summary>
	public override void Exit ()
	{
		//顶层执行
		base.Exit ();

		// 关闭界面		
		owner.campaignSetting.gameObject.SetActive (false);
	}

	/// <summary>
	/// 更新函数
	/// </summary>
	private void Update ()
	{
		// Right mouse runs the same back coroutine as the back button; it clears instate before
		// its first yield, so only one press counts.
		if (Rewired.ReInput.players.GetPlayer (0).GetButtonDown ("MouseRightButton") && instate) {
			StartCoroutine (IBackButton ());
			owner.campaignSetting.backButton.GetComponent<CommonButton> ().Click ();
		}
	}

	/// <summary>
	/// 协程
	/// </summary>
	private IEnumerator IInvasionButton (bool isON)
	{
		SoundController.Instance.PlaySound ("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.1f);
		
		// The value is written only after the wait; every click starts its own coroutine with the
		// same delay, so the last click's value is the one kept.
		Controller.isAlienInvasion = isON;
		owner.campaignSetting.ShowAlienInvasion ();
	}

	private IEnumerator IPlayerEBButton (int num)
	{
		SoundController.Instance.PlaySound ("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.1f);
		
		Controller.playerEconomicsLevel = num;
		owner.campaignSetting.ShowPlayerEconBonus ();
	}

	private IEnumerator IAIEBButton (int num)
	{
		SoundController.Instance.PlaySound ("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.1f);
		
		Controller.AIEconomicsLevel = num;
		owner.campaignSetting.ShowAIEconBonus ();
	}

	private IEnumerator IDirectionButton (int num)
	{
		SoundController.Instance.PlaySound ("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.1f);
		
		Controller.alienDirection = num;
		owner.campaignSetting.ShowDirection ();
	}

	private IEnumerator IBackButton ()
	{
		// Clearing instate and the listeners before the wait stops another click or right press
		// from starting a second transition.
		instate = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");
		yield return new WaitForSeconds (0.2f);
		owner.ChangeState<SelectFactionState> ();
	}

	private IEnumerator IStartButton ()
	{	
		instate = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound ("Effect/UI/buttonH");
		
		yield return new WaitForSeconds (0.2f);
		// The fade object is activated first, while the scene name is set only at the end, after
		// all state below is written.
		owner.fadeOut.gameObject.SetActive (true);

		//采集故事信息
		Controller.playFaction = owner.selectCtrl.selectFaction;
		// playFaction on the line above comes from owner.selectCtrl, whose selectFaction still
		// holds the previous screen's choice after that panel is hidden.
		Controller.month = 25;
		Controller.isBeginning = true;

		//初始化教程标识
		Controller.teaching = true;
		Controller.teachStep = 0;
		Controller.teachStepSuccess = false;
		Controller.missionSuccess = false;
		Controller.missionCount = 0;

		// New 128-entry arrays drop conversation records left in the static Controller by any
		// earlier campaign.
		Controller.battleConversationFriendRecord = new bool[128];
		Controller.battleConversationEnemyRecord = new bool[128];

		// The int overload of Random.Range excludes its upper bound, so the rate is 60 to 164.
		Controller.suppliesSellingRate = Random.Range (60, 165);
		
		Faction playFaction = Informations.Instance.GetFaction (Controller.playFaction);
		// Each collection unit not yet owned and with need 1 is granted. It goes to every player
		// when needFaction is 0, and otherwise only when the played faction's factionSide equals
		// needFaction. Example: needFaction 2 is granted to a side 2 faction but not to a side 3
		// faction.
		for (int i=0; i<Informations.unitCollectionCount; i++) {
			CollectionUnit collection = Informations.Instance.GetCollectionUnit (i);
			if (!Controller.unitCollections [i] && collection.need == 1) {
				int capId = i;
				if (collection.needFaction == 0) {
					RecordController.GainUnitCollection (capId);
				} else {
					if (playFaction.factionSide == collection.needFaction) {
						RecordController.GainUnitCollection (capId);
					}
				}
			}
		}
		
		Faction alien = Informations.Instance.GetFaction (7);
		alien.alienUnlocked = true;
		
		//初始化事件标识
		Controller.historyEvents = new bool[128];
		Controller.imperialFoe = 0;
		Controller.arkPlanet = 0;
		Controller.arkLeavingMonth = 0;
		Controller.arkKnowledge = 0;
		Controller.isArkKnowledgeSellOut = false;
		Controller.arkBlueprint = 0;
		Controller.isArkBlueprintSellOut = false;
		Controller.arkSkillchip = 0;
		Controller.isArkSkillchipSellOut = false;
		Controller.isPrincessWandering = false;
		Controller.blackDragonDead = false;
		Controller.isAutoUpgrate = false;
		
		// War counters restart as new 80-entry arrays and the alien rogue list is emptied.
		Informations.Instance.spaceWarCount = new int[80];
		Informations.Instance.planetWarCount = new int[80];
		Informations.Instance.alienRogueList.Clear ();
		
		//采集自定义势力和角色信息
		int num = owner.activeCommanders.Count;
		// Custom data is applied only when owner.activeCommanders is non-empty; otherwise the
		// faction and commander tables are used as they are.
		if (num > 0) {
			//采集势力信息，顺便改变文字信息
			List<CustomFaction> customFactions = owner.GetCustomFactionList ();
			if (customFactions.Count > 0) {
				// Each custom faction overwrites the stock faction that has the same id.
				for (int i=0; i<customFactions.Count; i++) {
					CustomFaction faction = customFactions [i];
					int factionId = faction.id;
					Faction factionItem = Informations.Instance.GetFaction (factionId);
				
					//改变名称
					string customName = faction.name;
					// The same custom text fills all four language slots, so the name shows
					// unchanged in any language setting.
					LanguageData customNameData = new LanguageData () {
						EN = customName,
						CN = customName,
						TC = customName,
						JP = customName

					};
					// The faction's name field is treated as one-based while SetMenuName takes a
					// zero-based order: a name value of 40 writes menu entry 39.
					int orderName = factionItem.name - 1;
					LanguageCollect.Instance.SetMenuName (orderName, customNameData);
				
					//采集所在阵营的三个信息
					//势力类型
					CustomSide customSide = Informations.Instance.GetCustomSide (faction.side);
					// Side, room style and fleet model come from the chosen CustomSide, flag and
					// colour from the CustomFlag. factionStatus 1 marks the faction for the
					// relation loop at the end.
					factionItem.factionSide = customSide.side;
					factionItem.factionStatus = 1;
					//标志和配色
					CustomFlag customFlag = Informations.Instance.GetCustomFlag (faction.flag);
					factionItem.factionFlag = customFlag.flag;
					factionItem.colorStyle = customFlag.color;
					factionItem.roomStyle = customSide.roomStyle;
					factionItem.fleetModel = customSide.fleetModel;

					//防御思想
					CustomPolicy customPolicy = Informations.Instance.GetCustomPolicy (faction.policy);
					factionItem.policyId = customPolicy.policy;
				
					//采集领袖信息
					//领袖编号总是从220开始
					factionItem.leader = (faction.leader + 220);
					//改变领袖头衔
					string leaderTitle = faction.leaderTitle;
					LanguageData customLeaderTitleData = new LanguageData () {
						EN = leaderTitle,
						CN = leaderTitle,
						TC = leaderTitle,
						JP = leaderTitle
					};
					int orderLeaderTitle = factionItem.leaderTitle - 1;
					LanguageCollect.Instance.SetMenuName (orderLeaderTitle, customLeaderTitleData);
				
					//采集各项势力信息
					//人工建设物可建设信息，用作和平时期的重建
					factionItem.buildableForts.Add (customSide.baseFort);
					int unitCount = customSide.baseUnits.Count;
					for (int k=0; k<unitCount; k++) {
						// Only positive ids are made buildable; zero entries in baseUnits are
						// skipped.
						if (customSide.baseUnits [k] > 0) {
							factionItem.buildableUnits.Add (customSide.baseUnits [k]);
						}
					}
				
					//四项变量
					factionItem.prestige = owner.prestiges [faction.prestige];
					factionItem.gold = owner.golds [faction.gold];
					factionItem.supply = owner.supplies [faction.supply];
					factionItem.learningPoint = owner.lPs [faction.learningPoint];
				
					//自有行星
					factionItem.planets.Add (faction.planet);
					//这里也要添加行星的mother信息
					Planet planet = Informations.Instance.GetPlanet (faction.planet);
					planet.faction = factionId;
					
					//初始化长官势力的官僚参数
					factionItem.officer = customSide.officer;
					factionItem.customPlanet = faction.planet;
					
					// Only factions on side 1 start with influence 200; others keep their stored
					// value.
					if (factionItem.factionSide == 1) {
						factionItem.influence = 200;
					}
				}
			}
			
			//采集角色信息
			for (int i=0; i<num; i++) {
				ActiveCommander activeEmperor = owner.activeCommanders [i];
				// Inactive entries are skipped and keep their stock commander data.
				if (activeEmperor.isActived) {
					//采集总统信息
					//编号总是某一数目起始
					int emperorId = (activeEmperor.ccId + 220);
					
					//下面是采集角色头像、模型、名、介绍以及个人资料信息
					CustomCommander customEmperor = Informations.Instance.customCommanderTable [activeEmperor.ccId];
					CustomFigure cFigure = Informations.Instance.GetCustomFigure (customEmperor.figure);
					Commander emperor = Informations.Instance.GetCommander (emperorId);
					
					emperor.portrait = cFigure.portrait;
					emperor.npc = cFigure.model;
					emperor.species = cFigure.sex;
					emperor.personality = customEmperor.personality;
					emperor.needPrestige = customEmperor.NeedPrestige;
					emperor.military = customEmperor.military;
					emperor.intellect = customEmperor.intellect;
					emperor.admin = customEmperor.admin;
					emperor.talent = customEmperor.talent;
					emperor.strategy = customEmperor.strategy;
					emperor.tactics = customEmperor.tactics;
					emperor.levelUpType = customEmperor.levelUpType;
					emperor.flagUnit = customEmperor.flagUnit;
					emperor.favourUnits = customEmperor.FavourUnits ();
					
					//姓名自定义
					string customName = customEmperor.name;
					LanguageData customNameData = new LanguageData () {
						EN = customName,
						CN = customName,
						TC = customName,
						JP = customName
					};
					// Each text field uses the same minus-one conversion as the faction name
					// before the custom string is written.
					int nameorder = emperor.name - 1;
					LanguageCollect.Instance.SetMenuName (nameorder, customNameData);
					
					string customInfo = customEmperor.info;
					LanguageData customInfoData = new LanguageData () {
						EN = customInfo,
						CN = customInfo,
						TC = customInfo,
						JP = customInfo
					};
					int infoorder = emperor.info - 1;
					LanguageCollect.Instance.SetMenuName (infoorder, customInfoData);
					
					string customSpeeking = customEmperor.stratgeySpeeking;
					LanguageData customSpeekingData = new LanguageData () {
						EN = customSpeeking,
						CN = customSpeeking,
						TC = customSpeeking,
						JP = customSpeeking
					};
					int strategyorder = emperor.strategySpeeking - 1;
					LanguageCollect.Instance.SetMenuName (strategyorder, customSpeekingData);
					
					string customTactics = customEmperor.tacticsSpeaking;
					LanguageData customTacticsData = new LanguageData () {
						EN = customTactics,
						CN = customTactics,
						TC = customTactics,
						JP = customTactics
					};
					int tacticsorder = emperor.tacticsSpeaking - 1;
					LanguageCollect.Instance.SetMenuName (tacticsorder, customTacticsData);
					
					//采集势力信息
					//如果在势力内，增加领袖到势力列表中去
					if (activeEmperor.status > 0) {
						Faction emperorFaction = Informations.Instance.GetFaction (activeEmperor.status);
						Fleet emperorFleet = new Fleet (emperorFaction.id, emperor.id, new BiasPoint (-1, -1), 0, false);
						emperorFleet.lost = 1;
						emperorFaction.AddSortFleet (emperorFleet);
					} else {
						Informations.Instance.rogueList.Add (new Rogue (emperor.id, 30));
					}
				}
			}
			
			//如果使用自定义势力，和相应的势力建交
			if (customFactions.Count > 0) {
				// Index 0 is skipped in both loops. For each ordered pair of distinct factions
				// with factionStatus 1, the first faction's relationTable gets InitRelation for
				// the second, replacing any existing entry. With active factions 2 and 5, faction
				// 2 gets key 5 and faction 5 gets key 2.
				for (int i=1; i<Informations.factionNum; i++) {
					Faction item = Informations.Instance.GetFaction (i);
					if (item.factionStatus == 1) {
						for (int j=1; j<Informations.factionNum; j++) {
							if (j != i && Informations.Instance.GetFaction (j).factionStatus == 1) {
								int capId = j;
								if (item.relationTable.ContainsKey (capId)) {
									item.relationTable [capId] = item.InitRelation (capId);
								} else {
									item.relationTable.Add (capId, item.InitRelation (capId));
								}
							}
						}
					}
				}
			}
		}

		// This is the last step, after all static and table state above has been written.
		owner.fadeOut.SetLevelName ("Story");
	}
}
