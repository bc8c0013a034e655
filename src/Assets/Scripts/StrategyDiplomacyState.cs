/*
 * Runs the diplomacy screen of the strategy map as one state. Buttons are wired to coroutines that
 * show a counsellor prompt, wait for the player's yes or no, and then apply the deal through the
 * player's Faction methods before redrawing flags, fleets and planets. Progress is held in boolean
 * flags: a base view, a selected-faction view whose action buttons depend on the relationship, and
 * target-picking views for planets, factions or fleets. The shared answer field carries each
 * dialogue choice from the OK and Cancel listeners back to the waiting coroutine. A confirmed
 * outcome marks the faction in diplomacyOver and returns to the base view. An accepted annexation
 * also walks the player's prisoners through a hire-or-release panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Most action handlers follow one frame. They check and clear their state flag, play a click sound
/// and wait 0.2 seconds. They then build localized text from menu ids, run a two-button dialogue,
/// and either commit the result and return to the base view, or restore the view they came from
/// when the player cancels.
/// </summary>
public class StrategyDiplomacyState : StrategyState {
	/// <summary>
	/// Each handler checks its flag and clears it before its first wait. A second click during the
	/// 0.2-second delay therefore finds the flag false and does nothing. Handlers set the next flag
	/// only once their UI step is finished.
	/// </summary>
	private bool onBaseState;											//Base State
	private bool onSelectFaction;										//State On Select Faction
	private bool onAskPlanet;											//State On Ask Planet
	private bool onOfferPlanet;											//State On Offer Planet
	private bool onAskForAssist;										//State On Ask For Assist
	private bool onWarProposal;											//State On War Proposal
	private bool onAlienate;											//State On Alienate
	private bool onMercenaryTask;										//State On Mercenary Task
	private bool onAssassinationTask;									//State On Assassination Task
	/// <summary>
	/// -1 while a two-button dialogue is waiting, 1 after OK and 0 after Cancel. Update also reads
	/// -1 to turn a right click into a Cancel press.
	/// </summary>
	private int answer;													//Dialogue Answer
	/// <summary>
	/// The panel is built in a coroutine because InitShow has to finish before the flags and the
	/// preselected faction can be set up.
	/// </summary>
	public override void Enter(){
		base.Enter();
		StartCoroutine(Init());
	}

	/// <summary>
	/// Opens the diplomacy panel, waits for InitShow, locks the camera and wires the flag buttons.
	/// It then enters the base view, or goes straight to a faction if one was preselected.
	/// </summary>
	private IEnumerator Init(){
		owner.diplomacyCtrl.gameObject.SetActive(true);
		yield return StartCoroutine(owner.diplomacyCtrl.InitShow());													//Init Show

		owner.isCamControll = false;																					//Camera can not move

		// The flag buttons have to exist after InitShow before listeners can be attached, which is
		// why this call comes after the yield.
		InitFlagButtons();

		onBaseState = true;
		// Clears the prisoner handshake so a value left from an earlier visit cannot hold
		// PrisonerDeal.
		prisonerDeal = false;
		// A positive selectFactionOrder, for example 3, opens the screen with that faction already
		// selected and its action buttons wired. Zero or -1, which Exit writes, starts in the base
		// view.
		if(owner.diplomacyCtrl.selectFactionOrder > 0){
			onBaseState = false;
			owner.diplomacyCtrl.SelectFaction(owner.diplomacyCtrl.selectFactionOrder);
			InitActionButtons();
			onSelectFaction = true;
		}
	}

	/// <summary>
	/// The numbers 0 to 3 passed to the tag handlers follow the button order here: suzerain,
	/// vassal, ally, enemy. The same numbers are used for the player's tags and for the selected
	/// faction's tags.
	/// </summary>
	protected override void AddListeners(){	
		owner.diplomacyCtrl.backButton.onClick.AddListener (() => StartCoroutine(IBackButton()));						//Click on Back Button
		owner.diplomacyCtrl.playerTagSuzerainButton.onClick.AddListener(() => StartCoroutine(IPlayerRelationTagButton(0)));		//Click on PlayerTag Suzerain Button
		owner.diplomacyCtrl.playerTagVassalButton.onClick.AddListener(() => StartCoroutine(IPlayerRelationTagButton(1)));		//Click on PlayerTag Vassal Button
		owner.diplomacyCtrl.playerTagAllyButton.onClick.AddListener(() => StartCoroutine(IPlayerRelationTagButton(2)));		//Click on PlayerTag Ally Button
		owner.diplomacyCtrl.playerTagEnemyButton.onClick.AddListener(() => StartCoroutine(IPlayerRelationTagButton(3)));		//Click on PlayerTag Enemy Button
		owner.diplomacyCtrl.factionTagSuzerainButton.onClick.AddListener(() => StartCoroutine(IFactionRelationTagButton(0)));	//Click on FactionTag Suzerain Button
		owner.diplomacyCtrl.factionTagVassalButton.onClick.AddListener(() => StartCoroutine(IFactionRelationTagButton(1)));	//Click on FactionTag Vassal Button
		owner.diplomacyCtrl.factionTagAllyButton.onClick.AddListener(() => StartCoroutine(IFactionRelationTagButton(2)));		//Click on FactionTag Ally Button
		owner.diplomacyCtrl.factionTagEnemyButton.onClick.AddListener(() => StartCoroutine(IFactionRelationTagButton(3)));		//Click on FactionTag Enemy Button
	}

	/// <summary>
	/// Clears every listener added in AddListeners. IBackButton calls this before changing state,
	/// so these buttons keep no handlers into this object once it has left.
	/// </summary>
	protected override void RemoveListeners(){
		owner.diplomacyCtrl.backButton.onClick.RemoveAllListeners();													//Remove All Listeners
		owner.diplomacyCtrl.playerTagSuzerainButton.onClick.RemoveAllListeners();										//Remove All Listeners
		owner.diplomacyCtrl.playerTagVassalButton.onClick.RemoveAllListeners();											//Remove All Listeners
		owner.diplomacyCtrl.playerTagAllyButton.onClick.RemoveAllListeners();											//Remove All Listeners
		owner.diplomacyCtrl.playerTagEnemyButton.onClick.RemoveAllListeners();											//Remove All Listeners
		owner.diplomacyCtrl.factionTagSuzerainButton.onClick.RemoveAllListeners();										//Remove All Listeners
		owner.diplomacyCtrl.factionTagVassalButton.onClick.RemoveAllListeners();										//Remove All Listeners
		owner.diplomacyCtrl.factionTagAllyButton.onClick.RemoveAllListeners();											//Remove All Listeners
		owner.diplomacyCtrl.factionTagEnemyButton.onClick.RemoveAllListeners();											//Remove All Listeners
	}

	/// <summary>
	/// The dialogue's OK and Cancel buttons are shared across every prompt. Each prompt adds fresh
	/// answer setters, and this clears them after the answer arrives so the next prompt does not
	/// fire old handlers as well.
	/// </summary>
	private void RemoveTalkListener(){
		owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();														//Remove All Listeners
		owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();													//Remove All Listeners
	}

	/// <summary>
	/// Resetting selectFactionOrder to -1 makes the next Enter start in the base view unless some
	/// other code sets an order before entering.
	/// </summary>
	public override void Exit(){
		owner.tipBack.SetActive(false);

		owner.diplomacyCtrl.selectFactionOrder = -1;
		owner.diplomacyCtrl.gameObject.SetActive(false);

		base.Exit();
	}

	/// <summary>
	/// Maps a right mouse click, read through Rewired player 0, onto the current view's way back.
	/// An open two-button dialogue goes first, then target picking, then a selected faction, then
	/// the base view.
	/// </summary>
	private void Update(){
		if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton")){
			// The Cancel button is clicked directly, and answer is set to 0 so the waiting loop in
			// the active handler ends on the cancel path.
			if(answer == -1){
				owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
				answer  = 0;
			}else if(onAskPlanet || onAskForAssist || onOfferPlanet || onMercenaryTask || onAssassinationTask || onWarProposal || onAlienate){
				StartCoroutine(ISelectNoTarget());
			}else if(onSelectFaction){
				StartCoroutine(ISelectNoFaction());
			}else if(onBaseState){
				owner.diplomacyCtrl.backButton.GetComponent<CommonButton>().Click();
				StartCoroutine(IBackButton());
			}
		}
	}
	/// <summary>
	/// Adds a click handler to every flag button currently listed. It runs after every ShowFlags,
	/// so the flag buttons present at that moment get handlers.
	/// </summary>
	private void InitFlagButtons(){
		int factionCount = owner.diplomacyCtrl.factionButtons.Count;															//Get Faction Button Count
		if(factionCount > 0){
			for(int i = 0; i < factionCount; i ++){
				// The local copy matters. A C# for-loop shares one variable across iterations, so
				// a lambda that captured i would see the final count for every button.
				int order = i;
				owner.diplomacyCtrl.factionButtons[i].onClick.AddListener(() => StartCoroutine(ISelectFaction(order)));			//Click on Faction Button
			}
		}
	}
		
	/// <summary>
	/// Selecting works from the base view or from another selected faction, so clicking a different
	/// flag switches targets. SelectFaction runs before InitActionButtons because InitActionButtons
	/// reads selectFactionOrder.
	/// </summary>
	private IEnumerator ISelectFaction(int order){																				//With faction order select this faction
		if(onBaseState || onSelectFaction){
			onBaseState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.SelectFaction(order);
			InitActionButtons();
			onSelectFaction = true;
		}
	}	

	/// <summary>
	/// Deselects the current faction and returns to the base view after 0.2 seconds. The base flag
	/// stays false during that wait, so the back button and flag clicks are ignored until it ends.
	/// </summary>
	private IEnumerator ISelectNoFaction(){																						//Select No Faction Star
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			owner.diplomacyCtrl.SelectNoFaction();
			yield return new WaitForSeconds(0.2f);
			onBaseState = true;
		}
	}

	/// <summary>
	/// Wires the action buttons for the selected faction according to how it stands with the
	/// player. Buttons left without a listener do nothing when clicked. With no faction selected
	/// (an order below zero), every action button is left unwired.
	/// </summary>
	private void InitActionButtons(){
		// Removing first means the previous faction's handlers, which captured its id, never stay
		// attached when the selection changes or a cancelled action re-runs this method.
		RemoveActionListener();
		int order = owner.diplomacyCtrl.selectFactionOrder;
		if(order >= 0){
			// selectFactionOrder is a position in GetDiplomacyFactionList, not a faction id. The
			// id read here is what every action lambda captures.
			int fId = owner.diplomacyCtrl.GetDiplomacyFactionList()[order];	//tagert faction id
			Faction tarFaction = Informations.Instance.GetFaction(fId);												//Select Target Faction
			string tarName = LanguageCollect.Instance.GetMenuName(tarFaction.name);									//Target Faction Name
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);								//Player

			// The player has a suzerain. In this case actions are wired only when the selected
			// faction is that suzerain; any other faction gets no action buttons.
			if(player.suzerain > 0){
				if(fId == player.suzerain){
					owner.diplomacyCtrl.offerGoldButton.onClick.AddListener(() => StartCoroutine(IOfferGold(fId)));
					owner.diplomacyCtrl.offerSupplyButton.onClick.AddListener(() => StartCoroutine(IOfferSupply(fId)));
					owner.diplomacyCtrl.askGoldButton.onClick.AddListener(() => StartCoroutine(IAskGold(fId)));		//Click on Ask Gold Button
					owner.diplomacyCtrl.askSupplyButton.onClick.AddListener(() => StartCoroutine(IAskSupply(fId)));
					owner.diplomacyCtrl.independenceButton.onClick.AddListener(() => StartCoroutine(IIndependence(fId)));//Click on Independence Button
					owner.diplomacyCtrl.offerPlanetButton.onClick.AddListener(() => StartCoroutine(IOfferPlanet(fId))); //Click on Offer Planet Button
					owner.diplomacyCtrl.warProposalButton.onClick.AddListener(() => StartCoroutine(IWarProposal(fId))); //Click on War Proposal Button
					owner.diplomacyCtrl.alienateButton.onClick.AddListener(() => StartCoroutine(IAlienate(fId)));		//Click on Alienate Button

					// Mercenary and assassination tasks are offered only to factions whose
					// factionSide is 4 or 5 respectively. This gate repeats in every branch that
					// offers them.
					if(tarFaction.factionSide == 4){
						owner.diplomacyCtrl.mercenaryTaskButton.onClick.AddListener(() => StartCoroutine(IMercenaryTask(fId)));         //Click on mercenaryTask Button
					}
					if(tarFaction.factionSide == 5){
						owner.diplomacyCtrl.assassinationTaskButton.onClick.AddListener(() => StartCoroutine(IAssassinationTask(fId)));	//Click on assassinationTask Button
					}
				}
			}else if(tarFaction.suzerain > 0){
				if(tarFaction.suzerain == Controller.playFaction){
					owner.diplomacyCtrl.offerGoldButton.onClick.AddListener(() => StartCoroutine(IOfferGold(fId)));
					owner.diplomacyCtrl.offerSupplyButton.onClick.AddListener(() => StartCoroutine(IOfferSupply(fId)));
					owner.diplomacyCtrl.askGoldButton.onClick.AddListener(() => StartCoroutine(IAskGold(fId)));		//Click on Ask Gold Button
					owner.diplomacyCtrl.askSupplyButton.onClick.AddListener(() => StartCoroutine(IAskSupply(fId)));
					owner.diplomacyCtrl.annexButton.onClick.AddListener(() => StartCoroutine(IAnnex(fId)));			//Click on Annex Button
					owner.diplomacyCtrl.liberateButton.onClick.AddListener(() => StartCoroutine(ILiberate(fId)));		//Click on Liberate Button
					owner.diplomacyCtrl.askPlanetButton.onClick.AddListener(() => StartCoroutine(IAskPlanet(fId)));		//Click on Ask Planet Button
					owner.diplomacyCtrl.alienateButton.onClick.AddListener(() => StartCoroutine(IAlienate(fId)));		//Click on Alienate Button

					if(tarFaction.factionSide == 4){
						owner.diplomacyCtrl.mercenaryTaskButton.onClick.AddListener(() => StartCoroutine(IMercenaryTask(fId)));         //Click on mercenaryTask Button
					}
					if(tarFaction.factionSide == 5){
						owner.diplomacyCtrl.assassinationTaskButton.onClick.AddListener(() => StartCoroutine(IAssassinationTask(fId)));	//Click on assassinationTask Button
					}
				}else{
					// For another faction's vassal, only the side-specific tasks are offered, and
					// only when the player's Enemies collection does not contain it.
					if(!player.Enemies.Contains(tarFaction.id)){
						if(tarFaction.factionSide == 4){
							owner.diplomacyCtrl.mercenaryTaskButton.onClick.AddListener(() => StartCoroutine(IMercenaryTask(fId)));         //Click on mercenaryTask Button
						}
						if(tarFaction.factionSide == 5){
							owner.diplomacyCtrl.assassinationTaskButton.onClick.AddListener(() => StartCoroutine(IAssassinationTask(fId)));	//Click on assassinationTask Button
						}
					}
				}
			}else if(player.allies.Contains(fId)){
				owner.diplomacyCtrl.offerGoldButton.onClick.AddListener(() => StartCoroutine(IOfferGold(fId)));
				owner.diplomacyCtrl.offerSupplyButton.onClick.AddListener(() => StartCoroutine(IOfferSupply(fId)));
				owner.diplomacyCtrl.askGoldButton.onClick.AddListener(() => StartCoroutine(IAskGold(fId)));		//Click on Ask Gold Button
				owner.diplomacyCtrl.askSupplyButton.onClick.AddListener(() => StartCoroutine(IAskSupply(fId)));
				owner.diplomacyCtrl.subjugateButton.onClick.AddListener(() => StartCoroutine(ISubjugate(fId)));		//Click on Subjugate Button
				owner.diplomacyCtrl.bowDownButton.onClick.AddListener(() => StartCoroutine(IBowDown(fId)));			//Click on Bow Down Button
				owner.diplomacyCtrl.breakButton.onClick.AddListener(() => StartCoroutine(IBreak(fId)));				//Click on Break Button
				owner.diplomacyCtrl.askForAssistButton.onClick.AddListener(() => StartCoroutine(IAskForAssist(fId)));//Click on Ask For Assist Button
				owner.diplomacyCtrl.alienateButton.onClick.AddListener(() => StartCoroutine(IAlienate(fId)));		//Click on Alienate Button

				if(tarFaction.factionSide == 4){
					owner.diplomacyCtrl.mercenaryTaskButton.onClick.AddListener(() => StartCoroutine(IMercenaryTask(fId)));         //Click on mercenaryTask Button
				}
				if(tarFaction.factionSide == 5){
					owner.diplomacyCtrl.assassinationTaskButton.onClick.AddListener(() => StartCoroutine(IAssassinationTask(fId)));	//Click on assassinationTask Button
				}
			}else{
				// Enemies get only subjugate, bow down and truce.
				if(player.enemies.Contains(fId)){
					owner.diplomacyCtrl.subjugateButton.onClick.AddListener(() => StartCoroutine(ISubjugate(fId)));			//Click on Subjugate Button
					owner.diplomacyCtrl.bowDownButton.onClick.AddListener(() => StartCoroutine(IBowDown(fId)));				//Click on Bow Down Button
					owner.diplomacyCtrl.truceButton.onClick.AddListener(() => StartCoroutine(ITruce(fId)));					//Click on Truce Button
				}else{
					// Neutral factions get the widest set, including alliance and declaring war.
					owner.diplomacyCtrl.offerGoldButton.onClick.AddListener(() => StartCoroutine(IOfferGold(fId)));
					owner.diplomacyCtrl.offerSupplyButton.onClick.AddListener(() => StartCoroutine(IOfferSupply(fId)));
					owner.diplomacyCtrl.askGoldButton.onClick.AddListener(() => StartCoroutine(IAskGold(fId)));
					owner.diplomacyCtrl.askSupplyButton.onClick.AddListener(() => StartCoroutine(IAskSupply(fId)));
					owner.diplomacyCtrl.subjugateButton.onClick.AddListener(() => StartCoroutine(ISubjugate(fId)));			//Click on Subjugate Button
					owner.diplomacyCtrl.bowDownButton.onClick.AddListener(() => StartCoroutine(IBowDown(fId)));				//Click on Bow Down Button
					owner.diplomacyCtrl.allianceButton.onClick.AddListener(() => StartCoroutine(IAlliance(fId)));			//Click on Alliance Button
					owner.diplomacyCtrl.alienateButton.onClick.AddListener(() => StartCoroutine(IAlienate(fId)));			//Click on Alienate Button

					if(tarFaction.factionSide == 4){
						owner.diplomacyCtrl.mercenaryTaskButton.onClick.AddListener(() => StartCoroutine(IMercenaryTask(fId)));         //Click on mercenaryTask Button
					}
					if(tarFaction.factionSide == 5){
						owner.diplomacyCtrl.assassinationTaskButton.onClick.AddListener(() => StartCoroutine(IAssassinationTask(fId)));	//Click on assassinationTask Button
					}

					// Declaring war is wired only in this neutral branch, so allies, vassals and
					// overlords first need another action to change the relation.
					owner.diplomacyCtrl.declareWarButton.onClick.AddListener(() => StartCoroutine(IDeclareWar(fId)));		//Click on Declare War Button
				}
			}
		}
	}

	/// <summary>
	/// Clears every action button that InitActionButtons may wire. The set here has to cover each
	/// button added there, or old handlers would stay attached.
	/// </summary>
	private void RemoveActionListener(){
		owner.diplomacyCtrl.offerGoldButton.onClick.RemoveAllListeners();				//Remove All Listeners
		owner.diplomacyCtrl.offerSupplyButton.onClick.RemoveAllListeners();				//Remove All Listeners
		owner.diplomacyCtrl.askGoldButton.onClick.RemoveAllListeners();					//Remove All Listeners
		owner.diplomacyCtrl.askSupplyButton.onClick.RemoveAllListeners();				//Remove All Listeners
		owner.diplomacyCtrl.independenceButton.onClick.RemoveAllListeners();			//Remove All Listeners
		owner.diplomacyCtrl.annexButton.onClick.RemoveAllListeners();					//Remove All Listeners
		owner.diplomacyCtrl.liberateButton.onClick.RemoveAllListeners();				//Remove All Listeners
		owner.diplomacyCtrl.subjugateButton.onClick.RemoveAllListeners();				//Remove All Listeners
		owner.diplomacyCtrl.bowDownButton.onClick.RemoveAllListeners();					//Remove All Listeners
		owner.diplomacyCtrl.breakButton.onClick.RemoveAllListeners();					//Remove All Listeners
		owner.diplomacyCtrl.truceButton.onClick.RemoveAllListeners();					//Remove All Listeners
		owner.diplomacyCtrl.allianceButton.onClick.RemoveAllListeners();				//Remove All Listeners
		owner.diplomacyCtrl.askPlanetButton.onClick.RemoveAllListeners();				//Remove All Listeners
		owner.diplomacyCtrl.askForAssistButton.onClick.RemoveAllListeners();			//Remove All Listeners
		owner.diplomacyCtrl.offerPlanetButton.onClick.RemoveAllListeners();				//Remove All Listeners
		owner.diplomacyCtrl.warProposalButton.onClick.RemoveAllListeners();				//Remove All Listeners
		owner.diplomacyCtrl.alienateButton.onClick.RemoveAllListeners();				//Remove All Listeners
		owner.diplomacyCtrl.mercenaryTaskButton.onClick.RemoveAllListeners();           //Remove All Listeners
		owner.diplomacyCtrl.assassinationTaskButton.onClick.RemoveAllListeners();		//Remove All Listeners
		owner.diplomacyCtrl.declareWarButton.onClick.RemoveAllListeners();				//Remove All Listeners
	}

	/// <summary>
	/// Offers gold to the faction. After confirmation the player's OfferGoldModifyRelation applies
	/// the trade and returns a relation change, which is shown in the event text.
	/// </summary>
	private IEnumerator IOfferGold(int factionId){																//Offer Gold
		// Runs only from the selected-faction view, so a click arriving mid-dialogue or during the
		// delay is ignored.
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			// Hides the action buttons while the dialogue runs. The cancel path brings them back
			// with ShowButtons.
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			// The amount comes from the player's Faction and is used only for the prompt text
			// here. The transfer itself happens inside OfferGoldModifyRelation.
			int offer = player.GetOfferGold();
			string a = LanguageCollect.Instance.GetMenuName(4080, leaderTitle, factionName, offer.ToString());
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));

			// Listeners are added after TalkTwoButton completes, when the dialogue buttons are
			// shown and ready.
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			// The loop yields once per frame until a listener, or Update's right-click path,
			// writes 0 or 1.
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			// Cleared before any branch runs so the later dialogues in this handler start with the
			// shared buttons empty.
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				// The returned number is the relation change from the offer. It goes into text
				// 4076 next to the faction name.
				int random = player.OfferGoldModifyRelation(factionId);
				string speak = LanguageCollect.Instance.GetMenuName(4094, leaderTitle);
				string speak2 = LanguageCollect.Instance.GetMenuName(4076, factionName, random.ToString());
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
				// Marks this faction as dealt with for the current use of diplomacyOver, which
				// other code reads.
				player.diplomacyOver[factionId] = true;
				// Redraws the player panel, clears the selection, refreshes resources and rebuilds
				// the flags, then wires those flags again before reopening the base view.
				owner.diplomacyCtrl.ShowPlayer();
				owner.diplomacyCtrl.SelectNoFaction();
				owner.mainCtrl.ShowResource();
				yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
				InitFlagButtons();
				onBaseState = true;
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				owner.diplomacyCtrl.ShowButtons();
				yield return new WaitForSeconds(0.2f);
				onSelectFaction = true;
				InitActionButtons();
			}
		}
	}

	/// <summary>
	/// The same flow as IOfferGold, for supply. OfferSupplyModifyRelation returns the relation
	/// change shown with text 4076.
	/// </summary>
	private IEnumerator IOfferSupply(int factionId){															//Offer Supply
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			int offer = player.GetOfferSupply();
			string a = LanguageCollect.Instance.GetMenuName(4081, leaderTitle, factionName, offer.ToString());
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));

			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
				
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				int random = player.OfferSupplyModifyRelation(factionId);
				string speak = LanguageCollect.Instance.GetMenuName(4095, leaderTitle);
				string speak2 = LanguageCollect.Instance.GetMenuName(4076, factionName, random.ToString());
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
				player.diplomacyOver[factionId] = true;
				owner.mainCtrl.ShowResource();
				owner.diplomacyCtrl.ShowPlayer();
				owner.diplomacyCtrl.SelectNoFaction();
				yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
				InitFlagButtons();
				onBaseState = true;
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				owner.diplomacyCtrl.ShowButtons();
				yield return new WaitForSeconds(0.2f);
				onSelectFaction = true;
				InitActionButtons();
			}
		}
	}

	/// <summary>
	/// Asks the faction for gold. CheckAskGold decides the outcome up front: 1 accepts, 2 and 3
	/// refuse with different wording. The counsellor's prompt already hints at that answer before
	/// the player confirms.
	/// </summary>
	private IEnumerator IAskGold(int factionId){//Ask Gold
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			// Any result other than 1, 2 or 3 leaves txt empty, so the prompt has no hint.
			int result = player.CheckAskGold(factionId);
			string txt = "";
			switch(result){
			case 1:
				txt = LanguageCollect.Instance.GetMenuName(4096);
				break;
			case 2:
				txt = LanguageCollect.Instance.GetMenuName(4099);
				break;
			case 3:
				txt = LanguageCollect.Instance.GetMenuName(4102);
				break;
			default:
				break;
			}
			string a = LanguageCollect.Instance.GetMenuName(4082, leaderTitle, factionName, txt);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				// On acceptance AskGoldModifyRelation applies the request and returns the relation
				// change. The literal "10" is only a value filled into text 4098.
				if(result == 1){
					int random = player.AskGoldModifyRelation(factionId);
					string speak = LanguageCollect.Instance.GetMenuName(4097, playerName);
					string speak2 = LanguageCollect.Instance.GetMenuName(4098, factionName, random.ToString(), factionName, "10");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					owner.mainCtrl.ShowResource();
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.ShowPlayer();
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}else{
					string speak = LanguageCollect.Instance.GetMenuName(4100);
					if(result == 3){
						speak = LanguageCollect.Instance.GetMenuName(4103);
					}
					string speak2 = LanguageCollect.Instance.GetMenuName(4101, factionName);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				owner.diplomacyCtrl.ShowButtons();
				yield return new WaitForSeconds(0.2f);
				onSelectFaction = true;
				InitActionButtons();
			}
		}
	}

	/// <summary>
	/// The same flow as IAskGold for supply. CheckAskSupply's 1, 2 and 3 choose the hint and the
	/// reply, with supply-specific text ids.
	/// </summary>
	private IEnumerator IAskSupply(int factionId){																//Ask Supply
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			int result = player.CheckAskSupply(factionId);
			string txt = "";
			switch(result){
			case 1:
				txt = LanguageCollect.Instance.GetMenuName(4096);
				break;
			case 2:
				txt = LanguageCollect.Instance.GetMenuName(4105);
				break;
			case 3:
				txt = LanguageCollect.Instance.GetMenuName(4102);
				break;
			default:
				break;
			}
			string a = LanguageCollect.Instance.GetMenuName(4083, leaderTitle, factionName, txt);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				if(result == 1){
					// The method name is used exactly as it is spelled on Faction.
					int random = player.AskSupplModifyRelation(factionId);
					string speak = LanguageCollect.Instance.GetMenuName(4097, playerName);
					string speak2 = LanguageCollect.Instance.GetMenuName(4104, factionName, random.ToString(), factionName, "10");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					owner.mainCtrl.ShowResource();
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.ShowPlayer();
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}else{
					string speak = LanguageCollect.Instance.GetMenuName(4106);
					if(result == 3){
						speak = LanguageCollect.Instance.GetMenuName(4103);
					}
					string speak2 = LanguageCollect.Instance.GetMenuName(4107, factionName);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				owner.diplomacyCtrl.ShowButtons();
				yield return new WaitForSeconds(0.2f);
				onSelectFaction = true;
				InitActionButtons();
			}
		}
	}

	/// <summary>
	/// Asks the overlord for independence. CheckIndependence decides between a peaceful split and a
	/// war of independence, and the prompt names which will follow.
	/// </summary>
	private IEnumerator IIndependence(int factionId){															//Independence
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			// The check does not depend on factionId. It reads only the player's own state.
			bool result = player.CheckIndependence();
			string txt = "";
			if(result){
				txt = LanguageCollect.Instance.GetMenuName(4108);
			}else{
				txt = LanguageCollect.Instance.GetMenuName(4111);
			}
			string a = LanguageCollect.Instance.GetMenuName(4084, leaderTitle, factionName, txt);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				if(result){
					string speak = LanguageCollect.Instance.GetMenuName(4109, playerName, playerName);
					string speak2 = LanguageCollect.Instance.GetMenuName(4110, factionName, factionName, "20", "50");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					// The relation change comes before the refresh. The fleets of both factions
					// are taken off the map and rebuilt, along with the planets, so ownership and
					// colours follow the new relation.
					player.IndependencePeace();
					owner.ClearFocusFleet();
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(Controller.playFaction);
					owner.CreateFleets();
					owner.CreatePlanets();
					owner.mainCtrl.ShowResource();
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.ShowPlayer();
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}else{
					string speak = LanguageCollect.Instance.GetMenuName(4112, playerName);
					string speak2 = LanguageCollect.Instance.GetMenuName(4113, factionName, factionName, "50", "100");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					// On a refusal, confirming still goes ahead: IndependenceWar starts the
					// conflict and the map is rebuilt the same way.
					player.IndependenceWar();
					owner.ClearFocusFleet();
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(Controller.playFaction);
					owner.CreateFleets();
					owner.CreatePlanets();
					owner.mainCtrl.ShowResource();
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.ShowPlayer();
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				owner.diplomacyCtrl.ShowButtons();
				yield return new WaitForSeconds(0.2f);
				onSelectFaction = true;
				InitActionButtons();
			}
		}
	}

	/// <summary>
	/// Annexes a vassal. Result 1 folds the faction into the player through IFactionFallResult and
	/// then deals with prisoners. Other results refuse, with a 10-point relation loss.
	/// </summary>
	private IEnumerator IAnnex(int factionId){																	//Annex
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			// 1 leads to annexation. 2 has its own hint, and every other value shares hint 4119
			// and, when it is 3, reply 4120.
			int result = player.CheckAnnex (factionId);
			string txt = "";
			if(result == 1){
				txt = LanguageCollect.Instance.GetMenuName(4096);
			}else if(result == 2){
				txt = LanguageCollect.Instance.GetMenuName(4116);
			}else{
				txt = LanguageCollect.Instance.GetMenuName(4119);
			}
			string a = LanguageCollect.Instance.GetMenuName(4085, leaderTitle, factionName, txt);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				if(result == 1){
					string speak = LanguageCollect.Instance.GetMenuName(4114, leaderTitle, factionName, playerName);
					string speak2 = LanguageCollect.Instance.GetMenuName(4115, factionName, "50");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					// The faction's fall has to finish first so the prisoner list holds whatever
					// the fall added. PrisonerDeal then walks each prisoner before the screen is
					// redrawn.
					yield return StartCoroutine(owner.IFactionFallResult(Controller.playFaction, factionId, true));

					yield return StartCoroutine(PrisonerDeal());
					owner.mainCtrl.ShowResource();
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.ShowPlayer();
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					// ShowStars is called because annexation changes whose planets appear on the
					// map.
					owner.diplomacyCtrl.ShowStars();
					onBaseState = true;
				}else{
					string speak = LanguageCollect.Instance.GetMenuName(4117, leaderTitle, playerName);
					if(result == 3){
						speak = LanguageCollect.Instance.GetMenuName(4120, leaderTitle, playerName);
					}
					string speak2 = LanguageCollect.Instance.GetMenuName(4118, factionName, factionName, "10");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					// The "10" in text 4118 matches the -10 passed here.
					player.ModifyRelation(factionId, -10);
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				owner.diplomacyCtrl.ShowButtons();
				yield return new WaitForSeconds(0.2f);
				onSelectFaction = true;
				InitActionButtons();
			}
		}
	}

	/// <summary>
	/// Frees a vassal. No check runs: confirming always calls Release, and the map is rebuilt for
	/// both factions.
	/// </summary>
	private IEnumerator ILiberate(int factionId){																//Liberate
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string a = LanguageCollect.Instance.GetMenuName(4086, leaderTitle, factionName);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				string speak = LanguageCollect.Instance.GetMenuName(4121, leaderTitle, playerName);
				string speak2 = LanguageCollect.Instance.GetMenuName(4122, factionName, factionName, "50", "20");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
				// Release comes before the fleet rebuild, so the fleets created afterwards reflect
				// the freed faction.
				player.Release(factionId);
				owner.ClearFocusFleet();
				owner.FactionFleetOut(factionId);
				owner.FactionFleetOut(Controller.playFaction);
				owner.CreateFleets();
				owner.CreatePlanets();
				owner.mainCtrl.ShowResource();
				player.diplomacyOver[factionId] = true;
				owner.diplomacyCtrl.ShowPlayer();
				owner.diplomacyCtrl.SelectNoFaction();
				yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
				InitFlagButtons();
				onBaseState = true;
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				owner.diplomacyCtrl.ShowButtons();
				yield return new WaitForSeconds(0.2f);
				onSelectFaction = true;
				InitActionButtons();
			}
		}
	}

	/// <summary>
	/// Demands submission. Which check runs, and later which action runs, depends on whether the
	/// target is in the player's enemies list at that moment.
	/// </summary>
	private IEnumerator ISubjugate(int factionId){																//Subjugate
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			// Both checks share result 1 for acceptance and 3 for a distinct refusal. Results 4
			// and 5 only change the hint text.
			int result = 0;
			if(player.enemies.Contains(factionId)){
				result = player.CheckAskSubmitWar(factionId);
			}else{
				result = player.CheckAskSubmitPeace(factionId);
			}
			string txt = "";
			// The hint order matters: 1, 2, 4 and 5 are checked first, then any other value falls
			// back by war or peace, for example 3 against an enemy gives 4132.
			if(result == 1){
				if(player.enemies.Contains(factionId)){
					txt = LanguageCollect.Instance.GetMenuName(4128);
				}else{
					txt = LanguageCollect.Instance.GetMenuName(4134);
				}
			}else if(result == 2){
				txt = LanguageCollect.Instance.GetMenuName(4116);
			}else if(result == 4){
				txt = LanguageCollect.Instance.GetMenuName(5817);
			}else if(result == 5){
				txt = LanguageCollect.Instance.GetMenuName(5818);
			}else if(player.enemies.Contains(factionId)){
				txt = LanguageCollect.Instance.GetMenuName(4132);
			}else{
				txt = LanguageCollect.Instance.GetMenuName(4119);
			}
			string a =  LanguageCollect.Instance.GetMenuName(4087, leaderTitle, factionName, txt);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);

				if(result == 1){
					string speak = LanguageCollect.Instance.GetMenuName(4123, leaderTitle, playerName);
					string speak2 = LanguageCollect.Instance.GetMenuName(4124, factionName, factionName, "50", "20");
					// War and peace acceptance use different lines. The literal "50" and "20"
					// apply only to the peace text 4124.
					if(player.enemies.Contains(factionId)){
						speak = LanguageCollect.Instance.GetMenuName(4129, playerName);
						speak2 = LanguageCollect.Instance.GetMenuName(4130, factionName);
					}
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					// The enemies test repeats the one made before the dialogue, so the action
					// matches the check that produced the result.
					if(player.enemies.Contains(factionId)){
						player.AskSubmitWar(factionId);
					}else{
						player.AskSubmitPeace(factionId);
					}
					owner.mainCtrl.ShowResource();
					player.diplomacyOver[factionId] = true;
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(Controller.playFaction);
					owner.ClearFocusFleet();
					owner.CreateFleets();
					owner.CreatePlanets();
					owner.diplomacyCtrl.ShowPlayer();
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}else{
					string speak = LanguageCollect.Instance.GetMenuName(4125, playerName);
					if(result == 3){
						speak = LanguageCollect.Instance.GetMenuName(4127, playerName);
					}
					// Speech picks one of four lines by war or peace and by whether result is 3.
					// For instance, an enemy with result 3 gets 4133.
					if(player.enemies.Contains(factionId)){
						speak = LanguageCollect.Instance.GetMenuName(4131);
						if(result == 3){
							speak = LanguageCollect.Instance.GetMenuName(4133, playerName);
						}
					}
					string speak2 = LanguageCollect.Instance.GetMenuName(4126, factionName, factionName, "10");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					player.ModifyRelation(factionId, -10);
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				owner.diplomacyCtrl.ShowButtons();
				yield return new WaitForSeconds(0.2f);
				onSelectFaction = true;
				InitActionButtons();
			}
		}
	}

	/// <summary>
	/// Offers to bow down to the faction. CheckBowDown's boolean decides acceptance. Accepting
	/// against an enemy also ends that war on the target's side.
	/// </summary>
	private IEnumerator IBowDown(int factionId){																//Bow Down
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			bool result = player.CheckBowDown(factionId);
			string txt = "";
			if(result){
				txt = LanguageCollect.Instance.GetMenuName(4134);
			}else{
				txt = LanguageCollect.Instance.GetMenuName(4132);
			}
			string a =  LanguageCollect.Instance.GetMenuName(4088, leaderTitle, factionName, txt);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				if(result){
					string speak = LanguageCollect.Instance.GetMenuName(4135, leaderTitle, playerName);
					string speak2 = LanguageCollect.Instance.GetMenuName(4136, factionName, "50");
					// Against a current enemy, both the speech and the event use the war versions
					// of the text.
					if(player.enemies.Contains(factionId)){
						speak = LanguageCollect.Instance.GetMenuName(4137, playerName);
						speak2 = LanguageCollect.Instance.GetMenuName(4138, factionName, "50");
					}
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					player.BowDown(factionId);
					// After BowDown, if the target still lists the player as an enemy, this
					// removes the entry and sets a peace time of 6 in both factions' tables.
					// IDeclareWar later compares against that same 6.
					if(targetFaction.enemies.Contains(Controller.playFaction)){
						targetFaction.enemies.Remove(Controller.playFaction);
						targetFaction.peaceTime[Controller.playFaction] = 6;
						player.peaceTime[factionId] = 6;
					}
					owner.mainCtrl.ShowResource();
					player.diplomacyOver[factionId] = true;
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(Controller.playFaction);
					owner.ClearFocusFleet();
					owner.CreateFleets();
					owner.CreatePlanets();
					owner.diplomacyCtrl.ShowPlayer();
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}else{
					string speak = LanguageCollect.Instance.GetMenuName(4139, factionName, leaderTitle, playerName);
					string speak2 = LanguageCollect.Instance.GetMenuName(4140, factionName);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				owner.diplomacyCtrl.ShowButtons();
				yield return new WaitForSeconds(0.2f);
				onSelectFaction = true;
				InitActionButtons();
			}
		}
	}

	/// <summary>
	/// Leaves an alliance. There is no acceptance check: confirming always calls BreakUp and
	/// rebuilds both factions' fleets and planets.
	/// </summary>
	private IEnumerator IBreak(int factionId){																	//Break Up
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string a =  LanguageCollect.Instance.GetMenuName(4089, leaderTitle, factionName);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				string speak = LanguageCollect.Instance.GetMenuName(4141, leaderTitle);
				string speak2 = LanguageCollect.Instance.GetMenuName(4142, factionName, factionName, "30", "20");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
				player.BreakUp(factionId);
				owner.FactionFleetOut(factionId);
				owner.FactionFleetOut(Controller.playFaction);
				owner.ClearFocusFleet();
				owner.CreateFleets();
				owner.CreatePlanets();
				owner.mainCtrl.ShowResource();
				player.diplomacyOver[factionId] = true;
				owner.diplomacyCtrl.ShowPlayer();
				owner.diplomacyCtrl.SelectNoFaction();
				yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
				InitFlagButtons();
				onBaseState = true;
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				owner.diplomacyCtrl.ShowButtons();
				yield return new WaitForSeconds(0.2f);
				onSelectFaction = true;
				InitActionButtons();
			}
		}
	}

	/// <summary>
	/// Proposes a truce. CheckMakePeace returns 1 for unconditional peace, 2 to 4 for a
	/// counter-demand of gold, supply or a planet, and 5 to 7 for a refusal. A counter-demand opens
	/// a second yes or no dialogue voiced by the target's leader.
	/// </summary>
	private IEnumerator ITruce(int factionId){																	//Truce
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			int result = player.CheckMakePeace(factionId);
			string txt = "";
			// Results 2, 3 and 4 share one hint because the exact demand is only revealed after
			// confirming. Values outside 1 to 7 leave the hint empty.
			switch(result){
			case 1:
				txt = LanguageCollect.Instance.GetMenuName(4143);
				break;
			case 2:
			case 3:
			case 4:
				txt = LanguageCollect.Instance.GetMenuName(4146);
				break;
			case 5:
				txt = LanguageCollect.Instance.GetMenuName(4158);
				break;
			case 6:
				txt = LanguageCollect.Instance.GetMenuName(4132);
				break;
			case 7:
				txt = LanguageCollect.Instance.GetMenuName(4155);
				break;
			}
			string a =  LanguageCollect.Instance.GetMenuName(4090, leaderTitle, factionName, txt);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				if(result == 1){
					string speak = LanguageCollect.Instance.GetMenuName(4144);
					string speak2 = LanguageCollect.Instance.GetMenuName(4145, factionName);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					// Passes 1 as the peace type and 0 as the planet, the same numbers used for
					// result 1 in the check.
					player.MakePeace(factionId, 1, 0);
					owner.ClearFocusFleet();
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(Controller.playFaction);
					owner.CreateFleets();
					owner.CreatePlanets();
					owner.diplomacyCtrl.ShowPlayer();
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}else if(result == 2 || result == 3 || result == 4){
					string speak = "";
					string speak2 = "";
					string speak3 = "";
					int planetId = 0;
					switch(result){
					case 2:{
							// The price is half the player's gold, kept between 3000 and 20000.
							// For example, 10000 gold gives 5000, 2000 gold gives 1000 and rises
							// to 3000, and 50000 gold gives 25000 and falls to 20000.
							int cost = Mathf.Clamp(((int)(player.gold * 0.5)), 3000, 20000);
							string goldStr = cost.ToString();
							speak = LanguageCollect.Instance.GetMenuName(4147, playerName, goldStr);
							speak2 = LanguageCollect.Instance.GetMenuName(4151, factionName, goldStr);
							speak3 = LanguageCollect.Instance.GetMenuName(4148, factionName);
							break;
						}
					case 3:{
							// The same rule applied to supply: 7000 supply gives 3500, within the
							// bounds.
							int cost = Mathf.Clamp(((int)(player.supply * 0.5)), 3000, 20000);
							string supplStr = cost.ToString();
							speak = LanguageCollect.Instance.GetMenuName(4149, playerName, supplStr);
							speak2 = LanguageCollect.Instance.GetMenuName(4152, factionName, supplStr);
							speak3 = LanguageCollect.Instance.GetMenuName(4148, factionName);
							break;
						}
					case 4:{
							// The demanded planet is chosen by the state owner as a neighbouring
							// one between the two factions, and its name fills all three texts.
							planetId = owner.GetNeighborPlanetToAsk(factionId, Controller.playFaction);
							Planet planet = Informations.Instance.GetPlanet(planetId);
							string planetStr = LanguageCollect.Instance.GetMenuName(planet.name);
							speak = LanguageCollect.Instance.GetMenuName(4150, playerName, planetStr);
							speak2 = LanguageCollect.Instance.GetMenuName(4153, factionName, planetStr);
							speak3 = LanguageCollect.Instance.GetMenuName(4154, factionName, planetStr);
							break;
						}
					}
					// This prompt is voiced by the target's leader rather than the counsellor, and
					// it reuses the shared answer field and dialogue buttons.
					yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(targetFaction.leader, speak, 10, 12));
					owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
					owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
					answer = -1;
					while(answer == -1){
						yield return 0;
					}
					RemoveTalkListener();

					if(answer == 1){
						SoundController.Instance.PlaySound("Effect/UI/buttonH");
						yield return new WaitForSeconds(0.2f);
						yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
						// result is passed as the peace type along with planetId, so MakePeace can
						// charge the same demand the text described.
						player.MakePeace(factionId, result, planetId);
						owner.mainCtrl.ShowResource();
						owner.ClearFocusFleet();
						owner.FactionFleetOut(factionId);
						owner.FactionFleetOut(Controller.playFaction);
						owner.CreateFleets();
						owner.CreatePlanets();						
						player.diplomacyOver[factionId] = true;
						owner.diplomacyCtrl.ShowPlayer();
						owner.diplomacyCtrl.SelectNoFaction();
						yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
						InitFlagButtons();
						onBaseState = true;
						// Runs only after the base view has been restored. The planet mission
						// check therefore acts on the redrawn screen.
						if(result == 4){
							yield return StartCoroutine(owner.ICheckPlanetMission(planetId));
						}
					}else{
						SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
						yield return new WaitForSeconds(0.2f);
						yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak3, true));
						owner.diplomacyCtrl.ShowButtons();
						yield return new WaitForSeconds(0.2f);
						onSelectFaction = true;
						InitActionButtons();
					}
				}else if(result == 5 || result == 6 || result == 7){
					string speak = "";
					switch(result){
					case 5:
						speak = LanguageCollect.Instance.GetMenuName(4159, leaderTitle);
						break;
					case 6:
						speak = LanguageCollect.Instance.GetMenuName(4157);
						break;
					case 7:
						speak = LanguageCollect.Instance.GetMenuName(4131);
						break;
					}
					SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
					yield return new WaitForSeconds(0.2f);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4156, factionName), true));
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.ShowPlayer();
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				owner.diplomacyCtrl.ShowButtons();
				yield return new WaitForSeconds(0.2f);
				onSelectFaction = true;
				InitActionButtons();
			}
		}
	}

	/// <summary>
	/// Proposes an alliance. CheckAlliance returns 1 to accept. Codes 2, 4 and 5 give specific
	/// hints, and 3 has its own refusal line.
	/// </summary>
	private IEnumerator IAlliance(int factionId){																//Alliance
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			int result = player.CheckAlliance (factionId);
			string txt = "";
			if(result == 1){
				txt = LanguageCollect.Instance.GetMenuName(4096);
			}else if(result == 2){
				txt = LanguageCollect.Instance.GetMenuName(4162);
			}else if(result == 4){
				txt = LanguageCollect.Instance.GetMenuName(5817);
			}else if(result == 5){
				txt = LanguageCollect.Instance.GetMenuName(5818);
			}else{
				txt = LanguageCollect.Instance.GetMenuName(4119);
			}
			string a =  LanguageCollect.Instance.GetMenuName(4091, leaderTitle, factionName, txt);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				if(result == 1){
					string speak = LanguageCollect.Instance.GetMenuName(4160, playerName);
					string speak2 = LanguageCollect.Instance.GetMenuName(4161, factionName, factionName, "20");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					// Alliance comes before the fleet rebuild so the recreated map objects show
					// the new relation.
					player.Alliance(factionId);
					owner.ClearFocusFleet();
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(Controller.playFaction);
					owner.CreateFleets();
					owner.CreatePlanets();
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.ShowPlayer();
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}else{
					string speak = LanguageCollect.Instance.GetMenuName(4163, leaderTitle, playerName);
					if(result == 3){
						speak = LanguageCollect.Instance.GetMenuName(4165);
					}
					string speak2 = LanguageCollect.Instance.GetMenuName(4164, factionName);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				owner.diplomacyCtrl.ShowButtons();
				yield return new WaitForSeconds(0.2f);
				onSelectFaction = true;
				InitActionButtons();
			}
		}
	}

	/// <summary>
	/// Starts the planet request. After the counsellor's line, ShowAskPlanet builds the target
	/// list, and only then are the flag and click handlers set so a planet can be picked.
	/// </summary>
	private IEnumerator IAskPlanet(int factionId){																//Ask Planet Button
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string a =  LanguageCollect.Instance.GetMenuName(4169, leaderTitle, factionName);
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), a, true));
			yield return StartCoroutine(owner.diplomacyCtrl.ShowAskPlanet());
			onAskPlanet = true;
			InitAskPlanetButtons(factionId);
		}
	}

	/// <summary>
	/// Each target button gets the faction id and its own position. The same local-copy rule as the
	/// flag buttons applies.
	/// </summary>
	private void InitAskPlanetButtons(int factionId){
		int targetCount = owner.diplomacyCtrl.targetButtons.Count;
		if(targetCount > 0){
			for(int i = 0; i < targetCount; i ++){
				int order = i;
				owner.diplomacyCtrl.targetButtons[i].onClick.AddListener(() => StartCoroutine(ISelectPlanet(factionId, order)));	//Click on Target Button
			}
		}
	}

	/// <summary>
	/// Handles the planet picked for a request. It collapses and empties the target list, then runs
	/// the check and the confirmation dialogue.
	/// </summary>
	private IEnumerator ISelectPlanet(int factionId, int order){												//Select Planet
		if(onAskPlanet){
			// Setting the list's height to 0 hides it, keeping its width, before the buttons are
			// destroyed.
			owner.diplomacyCtrl.targetButtonBack.sizeDelta = new Vector2(owner.diplomacyCtrl.targetButtonBack.sizeDelta.x, 0.0f);
			onAskPlanet = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.SelectTargetPlanet(order);
			// Every child of the target list is destroyed, working from the last index to the
			// first.
			for(int i = owner.diplomacyCtrl.targetButtonBack.childCount - 1; i >= 0; i --){
				Destroy(owner.diplomacyCtrl.targetButtonBack.GetChild(i).gameObject);
			}
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			// The button's position is used as an index into the target faction's planets list.
			// ShowAskPlanet therefore has to list the planets in that same order.
			int planetId = targetFaction.planets[order];
			Planet targetPlanet = Informations.Instance.GetPlanet(planetId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string planetName = LanguageCollect.Instance.GetMenuName(targetPlanet.name);
			int result = player.CheckAskPlanet(planetId, factionId);
			string txt = "";
			if(result == 1){
				txt = LanguageCollect.Instance.GetMenuName(4096);
			}else if(result == 2){
				txt = LanguageCollect.Instance.GetMenuName(4116);
			}else{
				txt = LanguageCollect.Instance.GetMenuName(4119);
			}
			string a =  LanguageCollect.Instance.GetMenuName(4170, leaderTitle, factionName, planetName, txt);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				if(result == 1){
					string speak = LanguageCollect.Instance.GetMenuName(4171, leaderTitle, planetName);
					string speak2 = LanguageCollect.Instance.GetMenuName(4172, factionName, planetName, factionName, "30", "20");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					// The planet changes hands first, then its mission check runs. The relation
					// drops by 30 and prestige by 20, the figures shown in text 4172.
					targetFaction.GiveUpPlanet(planetId, Controller.playFaction);
					yield return StartCoroutine(owner.ICheckPlanetMission(planetId));
					player.ModifyRelation(factionId, -30);
					player.ModifyPrestige(-20);
					owner.ClearFocusFleet();
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(Controller.playFaction);
					owner.CreateFleets();
					owner.CreatePlanets();
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.ShowPlayer();
					owner.diplomacyCtrl.ShowStars();
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}else{
					string speak = LanguageCollect.Instance.GetMenuName(4173, leaderTitle);
					if(result == 3){
						speak = LanguageCollect.Instance.GetMenuName(4175, leaderTitle);
					}
					string speak2 = LanguageCollect.Instance.GetMenuName(4174, factionName, planetName, factionName, "10");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					player.ModifyRelation(factionId, -10);
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				yield return StartCoroutine(owner.diplomacyCtrl.ShowAskPlanet());
				onAskPlanet = true;
				InitAskPlanetButtons(factionId);
			}
		}
	}

	/// <summary>
	/// Leaves any target-picking view. Every picking flag is cleared, the panel goes back to the
	/// faction through BackToFaction, and the flags are wired again.
	/// </summary>
	private IEnumerator ISelectNoTarget(){															//Select No Target
		if(onAskPlanet || onAskForAssist || onOfferPlanet || onMercenaryTask || onAssassinationTask || onWarProposal || onAlienate){
			onAskPlanet = false;
			onAskForAssist = false;
			onOfferPlanet = false;
			onMercenaryTask = false;
			onAssassinationTask = false;
			onWarProposal = false;
			onAlienate = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return StartCoroutine(owner.diplomacyCtrl.BackToFaction());
			InitFlagButtons();
			onSelectFaction = true;
			// onSelectFaction is set true just before, so ISelectFaction's guard passes and it
			// re-selects the same order and rewires the action buttons.
			yield return StartCoroutine(ISelectFaction(owner.diplomacyCtrl.selectFactionOrder));
		}
	}

	/// <summary>
	/// Asks an ally to join a war. It shows the faction-target list through ShowAskForAssist, and
	/// ISelectTargetFaction handles the pick.
	/// </summary>
	private IEnumerator IAskForAssist(int factionId){												//Ask For Assist
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string a =  LanguageCollect.Instance.GetMenuName(4176, leaderTitle, factionName);
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), a, true));
			yield return StartCoroutine(owner.diplomacyCtrl.ShowAskForAssist());
			onAskForAssist = true;
			InitAskForAssistButtons(factionId);
		}
	}

	private void InitAskForAssistButtons(int factionId){
		int targetCount = owner.diplomacyCtrl.targetButtons.Count;
		if(targetCount > 0){
			for(int i = 0; i < targetCount; i ++){
				int order = i;
				owner.diplomacyCtrl.targetButtons[i].onClick.AddListener(() => StartCoroutine(ISelectTargetFaction(factionId, order)));	//Click on Target Button
			}
		}
	}

	/// <summary>
	/// Handles the faction picked as the war target. The faction id is read from the button's
	/// TargetFlactionButton component before the list is destroyed.
	/// </summary>
	private IEnumerator ISelectTargetFaction(int factionId, int order){												//Select Target Faction
		if(onAskForAssist){
			owner.diplomacyCtrl.targetButtonBack.sizeDelta = new Vector2(owner.diplomacyCtrl.targetButtonBack.sizeDelta.x, 0.0f);
			onAskForAssist = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.SelectTargetFaction(order);
			// It has to be read here, because the loop below destroys these button objects.
			int targetFactionId = owner.diplomacyCtrl.targetButtons[order].GetComponent<TargetFlactionButton>().faId;
			for(int i = owner.diplomacyCtrl.targetButtonBack.childCount - 1; i >= 0; i --){
				Destroy(owner.diplomacyCtrl.targetButtonBack.GetChild(i).gameObject);
			}
			owner.tipBack.SetActive(false);
			Faction faction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			Faction targetFaction = Informations.Instance.GetFaction (targetFactionId);
			string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string targetFactionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);


			// CheckAskForWar weighs the ally and the chosen target. 1 accepts, and 2 to 6 each
			// have their own hint and refusal line.
			int result = player.CheckAskForWar(factionId, targetFactionId);
			string txt = "";
			switch(result){
			case 1:
				txt = LanguageCollect.Instance.GetMenuName(4178);
				break;
			case 2:
				txt = LanguageCollect.Instance.GetMenuName(4188);
				break;
			case 3:
				txt = LanguageCollect.Instance.GetMenuName(4119);
				break;
			case 4:
				txt = LanguageCollect.Instance.GetMenuName(4181);
				break;
			case 5:
				txt = LanguageCollect.Instance.GetMenuName(4184);
				break;
			case 6:
				txt = LanguageCollect.Instance.GetMenuName(4186);
				break;
			default:
				break;
			}
			string a =  LanguageCollect.Instance.GetMenuName(4177, leaderTitle, factionName, targetFactionName, txt);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				if(result == 1){
					string speak = LanguageCollect.Instance.GetMenuName(4179, leaderTitle, targetFactionName);
					string speak2 = LanguageCollect.Instance.GetMenuName(4180, factionName, targetFactionName, factionName, "30");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					// The asked faction, not the player, declares war on the target, and the
					// player gains 30 relation with it as text 4180 states.
					faction.DeclareWar(targetFactionId);
					owner.mainCtrl.ShowResource();
					player.ModifyRelation(factionId, 30);
					owner.ClearFocusFleet();
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(Controller.playFaction);
					owner.CreateFleets();
					owner.CreatePlanets();
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.ShowPlayer();
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}else{
					string speak = "";
					switch(result){
					case 2:
						speak = LanguageCollect.Instance.GetMenuName(4189, leaderTitle);
						break;
					case 3:
						speak = LanguageCollect.Instance.GetMenuName(4190, leaderTitle);
						break;
					case 4:
						speak = LanguageCollect.Instance.GetMenuName(4182, leaderTitle, playerName, targetFactionName);
						break;
					case 5:
						speak = LanguageCollect.Instance.GetMenuName(4185, leaderTitle, targetFactionName);
						break;
					case 6:
						speak = LanguageCollect.Instance.GetMenuName(4187, leaderTitle, targetFactionName);
						break;
					}
					string speak2 = LanguageCollect.Instance.GetMenuName(4183, factionName, targetFactionName, factionName, "10");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					player.ModifyRelation(factionId, -10);
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				yield return StartCoroutine(owner.diplomacyCtrl.ShowAskForAssist());
				onAskForAssist = true;
				owner.diplomacyCtrl.NoStarSelectd();
				InitAskForAssistButtons(factionId);
			}
		}
	}

	/// <summary>
	/// Starts a planet gift to the overlord. Unlike the other pickers, the player can mark several
	/// planets and then confirms with the separate offer button.
	/// </summary>
	private IEnumerator IOfferPlanet(int factionId){																//Offer Planet Button
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string a =  LanguageCollect.Instance.GetMenuName(4191, leaderTitle, factionName);
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), a, true));
			yield return StartCoroutine(owner.diplomacyCtrl.ShowOfferPlanet());
			onOfferPlanet = true;
			InitOfferPlanetButtons(factionId);
		}
	}

	/// <summary>
	/// Target buttons only toggle selection. The offer button, wired at the end, carries the
	/// faction id and starts the actual offer.
	/// </summary>
	private void InitOfferPlanetButtons(int factionId){
		int targetCount = owner.diplomacyCtrl.targetButtons.Count;
		if(targetCount > 0){
			for(int i = 0; i < targetCount; i ++){
				int order = i;
				owner.diplomacyCtrl.targetButtons[i].onClick.AddListener(() => StartCoroutine(SelectOfferPlanets(order)));	//Click on Target Button
			}
		}
		owner.diplomacyCtrl.offerButton.onClick.AddListener(() => StartCoroutine(IOfferPlanetNext(factionId)));	//Click on Offer Button
	}

	/// <summary>
	/// Passes the position to SelectTargetPlanets with no state flag check or clear, so several
	/// planets can be marked before the offer button is pressed.
	/// </summary>
	private IEnumerator SelectOfferPlanets(int order){
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		owner.diplomacyCtrl.SelectTargetPlanets(order);
	}

	/// <summary>
	/// Sends the marked planets. It hides the list and the offer button, confirms, then hands each
	/// planet over in turn.
	/// </summary>
	private IEnumerator IOfferPlanetNext(int factionId){															//Offer Planet Button
		if(onOfferPlanet){
			owner.diplomacyCtrl.targetButtonBack.sizeDelta = new Vector2(owner.diplomacyCtrl.targetButtonBack.sizeDelta.x, 0.0f);
			onOfferPlanet = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			List<int> planetIds = owner.diplomacyCtrl.selectPlanets;
			for(int i = owner.diplomacyCtrl.targetButtonBack.childCount - 1; i >= 0; i --){
				Destroy(owner.diplomacyCtrl.targetButtonBack.GetChild(i).gameObject);
			}
			owner.diplomacyCtrl.offerButton.gameObject.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction faction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			int count = planetIds.Count;

			// The message names the first marked planet. With more than one, it switches to text
			// 4345 with the count, for example "3" for three planets.
			string a = LanguageCollect.Instance.GetMenuName(4192, leaderTitle, factionName, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(planetIds[0]).name));
			if(count > 1){
				a = LanguageCollect.Instance.GetMenuName(4345, leaderTitle, factionName, count.ToString());
			}
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				string speak = LanguageCollect.Instance.GetMenuName(4193, leaderTitle);
				string speak2 = LanguageCollect.Instance.GetMenuName(4194, factionName, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(planetIds[0]).name), factionName, "20");
				if(count > 1){
					speak2 = LanguageCollect.Instance.GetMenuName(4346, factionName, count.ToString(), factionName, "20");
				}
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak, false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
				// Each planet is handed over and has its mission check run before the next one, so
				// the checks see ownership as it stands after each transfer.
				for(int i = 0; i < count; i ++){
					player.GiveUpPlanet(planetIds[i], factionId);
					yield return StartCoroutine(owner.ICheckPlanetMission(planetIds[i]));
				}
				// A single +20 relation, whatever the number of planets, as text 4194 or 4346
				// states.
				player.ModifyRelation(factionId, 20);
				owner.ClearFocusFleet();
				owner.FactionFleetOut(factionId);
				owner.FactionFleetOut(Controller.playFaction);
				owner.CreateFleets();
				owner.CreatePlanets();
				owner.mainCtrl.ShowResource();
				player.diplomacyOver[factionId] = true;
				owner.diplomacyCtrl.ShowPlayer();
				owner.diplomacyCtrl.ShowStars();
				owner.diplomacyCtrl.SelectNoFaction();
				yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
				InitFlagButtons();
				onBaseState = true;
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				yield return StartCoroutine(owner.diplomacyCtrl.ShowOfferPlanet());
				onOfferPlanet = true;
				owner.diplomacyCtrl.NoStarSelectd();
				InitOfferPlanetButtons(factionId);
			}
		}
	}

	/// <summary>
	/// Asks the overlord to declare war on a chosen faction. The pick is handled by
	/// ISelectProposalFaction.
	/// </summary>
	private IEnumerator IWarProposal(int factionId){																//War Proposal Button
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string a =  LanguageCollect.Instance.GetMenuName(4196, leaderTitle);
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), a, true));
			yield return StartCoroutine(owner.diplomacyCtrl.ShowWarProposal());
			onWarProposal = true;
			InitWarProposalButtons(factionId);
		}
	}

	private void InitWarProposalButtons(int factionId){
		int targetCount = owner.diplomacyCtrl.targetButtons.Count;
		if(targetCount > 0){
			for(int i = 0; i < targetCount; i ++){
				int order = i;
				owner.diplomacyCtrl.targetButtons[i].onClick.AddListener(() => StartCoroutine(ISelectProposalFaction(factionId, order)));	//Click on Target Button
			}
		}
	}

	/// <summary>
	/// Mirrors ISelectTargetFaction, but with CheckProposalForWar, codes 1 to 7 and a 20-point
	/// relation gain on success.
	/// </summary>
	private IEnumerator ISelectProposalFaction(int factionId, int order){											//Select Proposal Faction
		if(onWarProposal){
			owner.diplomacyCtrl.targetButtonBack.sizeDelta = new Vector2(owner.diplomacyCtrl.targetButtonBack.sizeDelta.x, 0.0f);
			onWarProposal = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.SelectTargetFaction(order);
			int targetFactionId = owner.diplomacyCtrl.targetButtons[order].GetComponent<TargetFlactionButton>().faId;
			for(int i = owner.diplomacyCtrl.targetButtonBack.childCount - 1; i >= 0; i --){
				Destroy(owner.diplomacyCtrl.targetButtonBack.GetChild(i).gameObject);
			}
			owner.tipBack.SetActive(false);
			Faction faction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			Faction targetFaction = Informations.Instance.GetFaction (targetFactionId);
			string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string targetFactionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);


			// 1 accepts. Codes 5 and 6 reuse the refusal lines of the assist request, and the rest
			// have their own.
			int result = player.CheckProposalForWar(factionId, targetFactionId);
			string txt = "";
			switch(result){
			case 1:
				txt = LanguageCollect.Instance.GetMenuName(4134);
				break;
			case 2:
				txt = LanguageCollect.Instance.GetMenuName(4204);
				break;
			case 3:
				txt = LanguageCollect.Instance.GetMenuName(4208);
				break;
			case 4:
				txt = LanguageCollect.Instance.GetMenuName(4200);
				break;
			case 5:
				txt = LanguageCollect.Instance.GetMenuName(4202);
				break;
			case 6:
				txt = LanguageCollect.Instance.GetMenuName(4203);
				break;
			case 7:
				txt = LanguageCollect.Instance.GetMenuName(4206);
				break;
			}
			string a =  LanguageCollect.Instance.GetMenuName(4197, leaderTitle, factionName, targetFactionName, txt);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				if(result == 1){
					string speak = LanguageCollect.Instance.GetMenuName(4198, leaderTitle, targetFactionName);
					string speak2 = LanguageCollect.Instance.GetMenuName(4199, factionName, targetFactionName, factionName, "20");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					// As with assist, it is the asked faction that declares war, not the player.
					faction.DeclareWar(targetFactionId);
					owner.mainCtrl.ShowResource();
					player.ModifyRelation(factionId, 20);
					owner.ClearFocusFleet();
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(Controller.playFaction);
					owner.CreateFleets();
					owner.CreatePlanets();
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.ShowPlayer();
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}else{
					string speak = "";
					switch(result){
					case 2:
						speak = LanguageCollect.Instance.GetMenuName(4205, leaderTitle);
						break;
					case 3:
						speak = LanguageCollect.Instance.GetMenuName(4209, leaderTitle);
						break;
					case 4:
						speak = LanguageCollect.Instance.GetMenuName(4201, leaderTitle, targetFactionName);
						break;
					case 5:
						speak = LanguageCollect.Instance.GetMenuName(4185, leaderTitle, targetFactionName);
						break;
					case 6:
						speak = LanguageCollect.Instance.GetMenuName(4187, leaderTitle, targetFactionName);
						break;
					case 7:
						speak = LanguageCollect.Instance.GetMenuName(4207, leaderTitle);
						break;
					}
					string speak2 = LanguageCollect.Instance.GetMenuName(4183, factionName, targetFactionName, factionName, "10");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					player.ModifyRelation(factionId, -10);
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				yield return StartCoroutine(owner.diplomacyCtrl.ShowWarProposal());
				onWarProposal = true;
				owner.diplomacyCtrl.NoStarSelectd();
				InitWarProposalButtons(factionId);
			}
		}
	}

	/// <summary>
	/// Starts an attempt to turn the faction against a third faction. When the faction is the
	/// player's overlord, the counsellor's line changes.
	/// </summary>
	private IEnumerator IAlienate(int factionId){																//Alienate Button
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string a =  LanguageCollect.Instance.GetMenuName(4223, leaderTitle, factionName);
			if(player.suzerain == factionId){
				a = LanguageCollect.Instance.GetMenuName(4210, leaderTitle);
			}
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), a, true));
			yield return StartCoroutine(owner.diplomacyCtrl.ShowAlienate());
			onAlienate = true;
			InitAlienateButtons(factionId);
		}
	}

	private void InitAlienateButtons(int factionId){
		int targetCount = owner.diplomacyCtrl.targetButtons.Count;
		if(targetCount > 0){
			for(int i = 0; i < targetCount; i ++){
				int order = i;
				owner.diplomacyCtrl.targetButtons[i].onClick.AddListener(() => StartCoroutine(ISelectAlienateFaction(factionId, order)));	//Click on Target Button
			}
		}
	}

	/// <summary>
	/// Handles the third faction picked for alienation. Acceptance leads to one of five events
	/// decided by the asked faction. A refusal costs 10 relation.
	/// </summary>
	private IEnumerator ISelectAlienateFaction(int factionId, int order){											//Select Alienate Faction
		if(onAlienate){
			owner.diplomacyCtrl.targetButtonBack.sizeDelta = new Vector2(owner.diplomacyCtrl.targetButtonBack.sizeDelta.x, 0.0f);
			onAlienate = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.SelectTargetFaction(order);
			int targetFactionId = owner.diplomacyCtrl.targetButtons[order].GetComponent<TargetFlactionButton>().faId;
			for(int i = owner.diplomacyCtrl.targetButtonBack.childCount - 1; i >= 0; i --){
				Destroy(owner.diplomacyCtrl.targetButtonBack.GetChild(i).gameObject);
			}
			owner.tipBack.SetActive(false);
			Faction faction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			Faction targetFaction = Informations.Instance.GetFaction (targetFactionId);
			string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string targetFactionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);

			// txt is chosen twice. The general hint is built first and then replaced with overlord
			// wording when the asked faction is the player's suzerain.
			bool result = player.CheckAlienate(factionId, targetFactionId);
			string txt = LanguageCollect.Instance.GetMenuName(4227);
			if(result){
				txt = LanguageCollect.Instance.GetMenuName(4225);
			}
			string a =  LanguageCollect.Instance.GetMenuName(4224, leaderTitle, factionName, targetFactionName, txt);
			if(player.suzerain == factionId){
				txt = LanguageCollect.Instance.GetMenuName(4220);
				if(result){
					txt = LanguageCollect.Instance.GetMenuName(4212);
				}
				a =  LanguageCollect.Instance.GetMenuName(4211, leaderTitle, factionName, targetFactionName, txt);
			}
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				if(result){
					string speak = LanguageCollect.Instance.GetMenuName(4226, leaderTitle, targetFactionName, targetFactionName);
					if(player.suzerain == factionId){
						speak = LanguageCollect.Instance.GetMenuName(4213, leaderTitle, targetFactionName, targetFactionName);
					}
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak, false));
					// The event type decides the result. 1 changes nothing here beyond the text, 2
					// is a war declaration, 3 and 4 are the target's peaceful or violent
					// independence, and 5 breaks an alliance. Any other value leaves speak2 empty.
					int type = faction.CheckAlienateEvent(targetFactionId);
					string speak2 = "";
					switch(type){
					case 1:
						speak2 = LanguageCollect.Instance.GetMenuName(4214, factionName, targetFactionName, "20");
						break;
					case 2:
						faction.DeclareWar(targetFactionId);
						speak2 = LanguageCollect.Instance.GetMenuName(4215, factionName, targetFactionName, "20");
						break;
					case 3:
						targetFaction.IndependencePeace();
						speak2 = LanguageCollect.Instance.GetMenuName(4216, factionName, targetFactionName, "20", targetFactionName, factionName);
						break;
					case 4:
						targetFaction.IndependenceWar();
						speak2 = LanguageCollect.Instance.GetMenuName(4217, factionName, targetFactionName, "20", targetFactionName, factionName);
						break;
					case 5:
						faction.BreakUp(targetFactionId);
						speak2 = LanguageCollect.Instance.GetMenuName(4218, factionName, targetFactionName, "20");
						break;
					default:
						break;
					}
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					owner.ClearFocusFleet();
					// Only the two factions involved are rebuilt, since the player's own relations
					// are not changed by this event.
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(targetFactionId);
					owner.CreateFleets();
					owner.CreatePlanets();
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.ShowPlayer();
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}else{
					// The refusal lines switch to overlord wording in the same way as the prompt
					// did.
					string speak = LanguageCollect.Instance.GetMenuName(4228, leaderTitle);
					string speak2 = LanguageCollect.Instance.GetMenuName(4077, factionName, "10");
					if(player.suzerain == factionId){
						speak = LanguageCollect.Instance.GetMenuName(4221, leaderTitle);
						speak2 = LanguageCollect.Instance.GetMenuName(4222, factionName, "10");
					}
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					player.ModifyRelation(factionId, -10);
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				yield return StartCoroutine(owner.diplomacyCtrl.ShowAlienate());
				onAlienate = true;
				owner.diplomacyCtrl.NoStarSelectd();
				InitAlienateButtons(factionId);
			}
		}
	}

	/// <summary>
	/// Hires the faction for a mission against a planet. The planet list comes from
	/// ShowMercenaryTask and the pick is handled by ISelectTaskPlanet.
	/// </summary>
	private IEnumerator IMercenaryTask(int factionId){												//Mercenary Task Button
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string a =  LanguageCollect.Instance.GetMenuName(4229, leaderTitle, factionName);
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), a, true));
			yield return StartCoroutine(owner.diplomacyCtrl.ShowMercenaryTask());
			onMercenaryTask = true;
			InitMercenaryButtons(factionId);
		}
	}

	private void InitMercenaryButtons(int factionId){
		int targetCount = owner.diplomacyCtrl.targetButtons.Count;
		if(targetCount > 0){
			for(int i = 0; i < targetCount; i ++){
				int order = i;
				owner.diplomacyCtrl.targetButtons[i].onClick.AddListener(() => StartCoroutine(ISelectTaskPlanet(factionId, order)));	//Click on Target Button
			}
		}
	}

	/// <summary>
	/// Handles the planet picked for a mercenary mission. The planet id is read from the button's
	/// TargetPlanetButton before the list is destroyed.
	/// </summary>
	private IEnumerator ISelectTaskPlanet(int factionId, int order){											//Select Task Planet
		if(onMercenaryTask){
			owner.diplomacyCtrl.targetButtonBack.sizeDelta = new Vector2(owner.diplomacyCtrl.targetButtonBack.sizeDelta.x, 0.0f);
			onMercenaryTask = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.SelectTargetPlanet(order);
			int planetId = owner.diplomacyCtrl.targetButtons[order].GetComponent<TargetPlanetButton>().pId;
			for(int i = owner.diplomacyCtrl.targetButtonBack.childCount - 1; i >= 0; i --){
				Destroy(owner.diplomacyCtrl.targetButtonBack.GetChild(i).gameObject);
			}
			owner.tipBack.SetActive(false);
			Faction faction = Informations.Instance.GetFaction (factionId);
			Planet planet = Informations.Instance.GetPlanet(planetId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
			// The target faction's name is the current owner of the planet, looked up through
			// planet.faction.
			string targetFactionName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(planet.faction).name);


			// 1 and 2 accept, payable in gold or in supply. 3 to 7 refuse for different reasons,
			// and 7 names the planet in its hint.
			int result = player.CheckMercenaryTask(planetId, factionId);
			string txt = "";
			switch(result){
			case 1:
			case 2:
				txt = LanguageCollect.Instance.GetMenuName(4231);
				break;
			case 3:
			case 4:
				txt = LanguageCollect.Instance.GetMenuName(4237);
				break;
			case 5:
				txt = LanguageCollect.Instance.GetMenuName(4240);
				break;
			case 6:
				txt = LanguageCollect.Instance.GetMenuName(4245);
				break;
			case 7:
				txt = LanguageCollect.Instance.GetMenuName(4243, planetName);
				break;
			default:
				break;
			}
			string a =  LanguageCollect.Instance.GetMenuName(4230, leaderTitle, factionName, planetName, planetName, txt);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				// An acceptance opens a second dialogue showing the price. Codes 3 and up go
				// straight to the refusal branch.
				if(result < 3){
					int needCount = player.GetMercenaryTaskCost(planetId);
					string countStr = needCount.ToString();
					string speak = LanguageCollect.Instance.GetMenuName(4232, leaderTitle, countStr);
					if(result == 2){
						speak = LanguageCollect.Instance.GetMenuName(4235, leaderTitle, countStr);
					}
					yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, speak, 10, 12));
					owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
					owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
					// OK is enabled only when the player can pay in the currency the result asks
					// for. For example, a cost of 800 with 500 gold leaves only Cancel usable.
					if(result == 1){
						owner.dialogueCtrl.okButton.GetComponent<CommonButton>().Enable(player.gold >= needCount);
					}else{
						owner.dialogueCtrl.okButton.GetComponent<CommonButton>().Enable(player.supply >= needCount);
					}
					answer = -1;
					while(answer == -1){
						yield return 0;
					}
					RemoveTalkListener();

					if(answer == 1){
						SoundController.Instance.PlaySound("Effect/UI/buttonH");
						yield return new WaitForSeconds(0.2f);
						string speak2 = "";
						if(result == 1){
							// The boolean picks the currency: true for gold with result 1, false
							// for supply with result 2.
							player.MercenaryTask(factionId, planetId, true);
							speak2 = LanguageCollect.Instance.GetMenuName(4233, factionName, countStr, factionName, planetName);
						}else{
							player.MercenaryTask(factionId, planetId, false);
							speak2 = LanguageCollect.Instance.GetMenuName(4236, factionName, countStr, factionName, planetName);
						}
						yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
						owner.mainCtrl.ShowResource();
						owner.ClearFocusFleet();
						owner.FactionFleetOut(factionId);
						owner.FactionFleetOut(Controller.playFaction);
						owner.CreateFleets();
						owner.CreatePlanets();
						player.diplomacyOver[factionId] = true;
						owner.diplomacyCtrl.ShowPlayer();
						owner.diplomacyCtrl.SelectNoFaction();
						// Here the base view is set before ShowFlags. The flag buttons can
						// therefore respond while the flags are still being rebuilt.
						onBaseState = true;
						yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
						InitFlagButtons();
					}else{
						// Declining the price shows event 4234 and goes back to the
						// selected-faction view with its actions wired again.
						SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
						yield return new WaitForSeconds(0.2f);
						yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4234), true));
						owner.diplomacyCtrl.ShowButtons();
						yield return new WaitForSeconds(0.2f);
						onSelectFaction = true;
						InitActionButtons();
					}
				}else{
					string speak = "";
					switch(result){
					case 3:
						speak = LanguageCollect.Instance.GetMenuName(4238, leaderTitle, targetFactionName);
						break;
					case 4:
						speak = LanguageCollect.Instance.GetMenuName(4239, leaderTitle, targetFactionName);
						break;
					case 5:
						speak = LanguageCollect.Instance.GetMenuName(4241, leaderTitle, targetFactionName);
						break;
					case 6:
						speak = LanguageCollect.Instance.GetMenuName(4246, leaderTitle);
						break;
					case 7:
						speak = LanguageCollect.Instance.GetMenuName(4244, leaderTitle);
						break;
					}
					string speak2 = LanguageCollect.Instance.GetMenuName(4242, factionName, planetName);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				yield return StartCoroutine(owner.diplomacyCtrl.ShowMercenaryTask());
				onMercenaryTask = true;
				owner.diplomacyCtrl.NoStarSelectd();
				InitMercenaryButtons(factionId);
			}
		}
	}

	/// <summary>
	/// Hires the faction to strike a fleet. The fleet list is shown without waiting for it to
	/// finish: a fixed 0.2 seconds passes and then the picks are enabled.
	/// </summary>
	private IEnumerator IAssassinationTask(int factionId){												//Assassination Task Button
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string a =  LanguageCollect.Instance.GetMenuName(4250, leaderTitle, factionName);
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), a, true));
			// Not yielded on, so this handler carries on while ShowAssassinationTask is still
			// running.
			StartCoroutine(owner.diplomacyCtrl.ShowAssassinationTask());
			yield return new WaitForSeconds(0.2f);
			onAssassinationTask = true;
			InitAssassinationButtons(factionId);
		}
	}

	private void InitAssassinationButtons(int factionId){
		int targetCount = owner.diplomacyCtrl.targetButtons.Count;
		if(targetCount > 0){
			for(int i = 0; i < targetCount; i ++){
				int order = i;
				owner.diplomacyCtrl.targetButtons[i].onClick.AddListener(() => StartCoroutine(ISelectTaskFleet(factionId, order)));	//Click on Target Button
			}
		}
	}

	/// <summary>
	/// Handles the fleet picked for an assassination. The button gives faction, commander and
	/// planet ids, which are used to look the fleet up in that faction's fleet list.
	/// </summary>
	private IEnumerator ISelectTaskFleet(int factionId, int order){											//Select Task Fleet
		if(onAssassinationTask){
			owner.diplomacyCtrl.targetButtonBack.sizeDelta = new Vector2(owner.diplomacyCtrl.targetButtonBack.sizeDelta.x, 0.0f);
			onAssassinationTask = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.SelectTargetFleet(order);
			// All three ids are read from the button before the list is destroyed below.
			int fId = owner.diplomacyCtrl.targetButtons[order].GetComponent<TargetFleetButton>().faId;
			int coId = owner.diplomacyCtrl.targetButtons[order].GetComponent<TargetFleetButton>().coId;
			int pId = owner.diplomacyCtrl.targetButtons[order].GetComponent<TargetFleetButton>().pId;
			for(int i = owner.diplomacyCtrl.targetButtonBack.childCount - 1; i >= 0; i --){
				Destroy(owner.diplomacyCtrl.targetButtonBack.GetChild(i).gameObject);
			}
			owner.tipBack.SetActive(false);
			Faction faction = Informations.Instance.GetFaction (factionId);
			Faction targetFaction = null;
			Fleet fleet = null;
			targetFaction = Informations.Instance.GetFaction (fId);
			int fleetCount = targetFaction.fleets.Count;
			// The first fleet whose commander and rebelPlanet both match is used. If none matches,
			// fleet stays null and is passed on as it is.
			for(int i = 0; i < fleetCount; i ++){
				Fleet fl = targetFaction.fleets[i];
				if(fl.commander == coId && fl.rebelPlanet == pId){
					fleet = fl;
					break;
				}
			}
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string targetFactionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string targetFleetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(coId).name);


			// The codes follow the mercenary task: 1 and 2 accept, paid in gold or supply, and 3
			// to 7 refuse, with code 7 naming the commander.
			int result = player.CheckAssassinationTask(factionId, fleet);
			string txt = "";
			switch(result){
			case 1:
			case 2:
				txt = LanguageCollect.Instance.GetMenuName(4231);
				break;
			case 3:
			case 4:
				txt = LanguageCollect.Instance.GetMenuName(4237);
				break;
			case 5:
				txt = LanguageCollect.Instance.GetMenuName(4240);
				break;
			case 6:
				txt = LanguageCollect.Instance.GetMenuName(4258);
				break;
			case 7:
				txt = LanguageCollect.Instance.GetMenuName(4255, targetFleetName);
				break;
			default:
				break;
			}
			string a =  LanguageCollect.Instance.GetMenuName(4251, leaderTitle, factionName, targetFleetName, targetFleetName, txt);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();
			// The fleet icon is hidden once the player answers, whichever button was pressed.
			owner.diplomacyCtrl.fleetIcon.SetActive(false);
			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				// The price dialogue works as in the mercenary task, with the cost from
				// GetAssassinationTaskCost and OK gated by gold or supply.
				if(result < 3){
					int needCount = player.GetAssassinationTaskCost(fleet);
					string countStr = needCount.ToString();
					string speak = LanguageCollect.Instance.GetMenuName(4232, leaderTitle, countStr);
					if(result == 2){
						yield return new WaitForSeconds(0.2f);
						speak = LanguageCollect.Instance.GetMenuName(4235, leaderTitle, countStr);
					}
					yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, speak, 10, 12));
					owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
					owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
					if(result == 1){
						owner.dialogueCtrl.okButton.GetComponent<CommonButton>().Enable(player.gold >= needCount);
					}else{
						owner.dialogueCtrl.okButton.GetComponent<CommonButton>().Enable(player.supply >= needCount);
					}
					answer = -1;
					while(answer == -1){
						yield return 0;
					}
					RemoveTalkListener();

					if(answer == 1){
						SoundController.Instance.PlaySound("Effect/UI/buttonH");
						yield return new WaitForSeconds(0.2f);
						string speak2 = "";
						if(result == 1){
							player.AssassinationTask(factionId, fleet, true);
							speak2 = LanguageCollect.Instance.GetMenuName(4252, factionName, countStr, factionName, targetFleetName);
						}else{
							player.AssassinationTask(factionId, fleet, false);
							speak2 = LanguageCollect.Instance.GetMenuName(4254, factionName, countStr, factionName, targetFleetName);
						}
						yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
						owner.mainCtrl.ShowResource();
						owner.ClearFocusFleet();
						owner.FactionFleetOut(factionId);
						owner.FactionFleetOut(Controller.playFaction);
						owner.CreateFleets();
						owner.CreatePlanets();
						player.diplomacyOver[factionId] = true;
						owner.diplomacyCtrl.ShowPlayer();
						owner.diplomacyCtrl.SelectNoFaction();
						yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
						InitFlagButtons();
						onBaseState = true;
					}else{
						SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
						yield return new WaitForSeconds(0.2f);
						yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4253), true));
						owner.diplomacyCtrl.ShowButtons();
						yield return new WaitForSeconds(0.2f);
						onSelectFaction = true;
						InitActionButtons();
					}
				}else{
					string speak = "";
					switch(result){
					case 3:
						speak = LanguageCollect.Instance.GetMenuName(4238, leaderTitle, targetFactionName);
						break;
					case 4:
						speak = LanguageCollect.Instance.GetMenuName(4239, leaderTitle, targetFactionName);
						break;
					case 5:
						speak = LanguageCollect.Instance.GetMenuName(4241, leaderTitle, targetFactionName);
						break;
					case 6:
						speak = LanguageCollect.Instance.GetMenuName(4258, leaderTitle);
						break;
					case 7:
						speak = LanguageCollect.Instance.GetMenuName(4256, leaderTitle);
						break;
					}
					string speak2 = LanguageCollect.Instance.GetMenuName(4257, factionName, targetFleetName);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak, false));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
					player.diplomacyOver[factionId] = true;
					owner.diplomacyCtrl.SelectNoFaction();
					yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
					InitFlagButtons();
					onBaseState = true;
				}
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				// On cancel the list is rebuilt without waiting, as in IAssassinationTask, and the
				// pick handlers are re-added.
				StartCoroutine(owner.diplomacyCtrl.ShowAssassinationTask());
				onAssassinationTask = true;
				owner.diplomacyCtrl.NoStarSelectd();
				InitAssassinationButtons(factionId);
			}
		}
	}

	/// <summary>
	/// Declares war on a neutral faction. A peace time above 6 with that faction switches the text
	/// and costs 50 prestige when confirmed.
	/// </summary>
	private IEnumerator IDeclareWar(int factionId){															//Declare War Button
		if(onSelectFaction){
			onSelectFaction = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.diplomacyCtrl.mainButtonBack.SetActive(false);
			owner.tipBack.SetActive(false);
			Faction targetFaction = Informations.Instance.GetFaction (factionId);
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			string factionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			string playerName = LanguageCollect.Instance.GetMenuName(player.name);
			string a =  LanguageCollect.Instance.GetMenuName(4092, leaderTitle, factionName);
			// For example, a peace time of 7 picks text 4093, while 6, the value BowDown's
			// follow-up writes, keeps 4092.
			if(player.peaceTime[factionId] > 6){
				a =  LanguageCollect.Instance.GetMenuName(4093, leaderTitle, factionName);
			}
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), a, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(() => answer = 1);
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => answer = 0);
			answer = -1;
			while(answer == -1){
				yield return 0;
			}
			RemoveTalkListener();

			if(answer == 1){
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				string speak = LanguageCollect.Instance.GetMenuName(4166, leaderTitle);
				string speak2 = LanguageCollect.Instance.GetMenuName(4167, factionName, factionName, "50");
				// The peace time is read before DeclareWar runs, so the penalty uses the value
				// from before the war.
				if(player.peaceTime[factionId] > 6){
					player.ModifyPrestige(-50);
					speak2 = LanguageCollect.Instance.GetMenuName(4168, factionName, factionName, "50", "50");
				}
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(targetFaction.leader, speak, false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, true));
				player.DeclareWar(factionId);
				owner.ClearFocusFleet();
				owner.FactionFleetOut(factionId);
				owner.FactionFleetOut(Controller.playFaction);
				owner.CreateFleets();
				owner.CreatePlanets();
				player.diplomacyOver[factionId] = true;
				owner.diplomacyCtrl.ShowPlayer();
				owner.diplomacyCtrl.SelectNoFaction();
				yield return StartCoroutine(owner.diplomacyCtrl.ShowFlags());
				InitFlagButtons();
				onBaseState = true;
			}else{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.talkUI.SetActive(false);
				owner.diplomacyCtrl.ShowButtons();
				yield return new WaitForSeconds(0.2f);
				onSelectFaction = true;
				// Only this cancel path clears the star highlight before the actions are wired
				// again.
				owner.diplomacyCtrl.NoStarSelectd();
				InitActionButtons();
			}
		}
	}

	/// <summary>
	/// Leaves the diplomacy screen. The base flag is cleared first so repeated back clicks are
	/// ignored. The listeners are removed before the state change runs Exit.
	/// </summary>
	private IEnumerator IBackButton(){																			//Click on Back Button
		if(onBaseState){
			onBaseState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyMainState>();
		}
	}

	/// <summary>
	/// Switches which relation group of the player is listed. 0 to 3 follow the tag buttons wired
	/// in AddListeners.
	/// </summary>
	private IEnumerator IPlayerRelationTagButton(int relationType){												//Click on Player Relation Tag Button
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		owner.diplomacyCtrl.ShowPlayerRelationTag(relationType);
	}

	/// <summary>
	/// Switches which relation group of the selected faction is listed, using the same 0 to 3
	/// mapping.
	/// </summary>
	private IEnumerator IFactionRelationTagButton(int relationType){											//Click on Faction Relation Tag Button
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		owner.diplomacyCtrl.ShowFactionRelationTag(relationType);
	}

	/// <summary>
	/// Goes through each prisoner the player holds after an annexation. A line is spoken for each,
	/// the hire panel opens, and the loop waits until the recruit or release handler clears
	/// prisonerDeal.
	/// </summary>
	private IEnumerator PrisonerDeal(){
		Faction player = Informations.Instance.GetFaction (Controller.playFaction);
		if(player.prisoners.Count > 0){
			string speak = LanguageCollect.Instance.GetMenuName(5809, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), speak, true));
			// Walks from the end of the list because each recruit or release removes that prisoner
			// from player.prisoners before the next step.
			for(int i = player.prisoners.Count - 1; i >= 0; i --){
				Commander prisoner = Informations.Instance.GetCommander(player.prisoners[i]);
				Commander leader = Informations.Instance.GetCommander(player.leader);
				string s = "";
				// The prestige needed starts from the prisoner's needPrestige, less 100 for each
				// available policy with effect type 6. For example, 200 with one such policy gives
				// 100.
				int effectPrestige = prisoner.needPrestige;
				List<Policy> policys = player.GetAvailablePolicys();
				bool barbarianTelent = false;
				if(policys.Count > 0){
					for(int j = policys.Count - 1; j >= 0; j --){
						Policy policy = policys[j];
						if(policy.effectType == 6){
							effectPrestige -= 100;
						}
						// barbarianTelent is set only when the player faction id is 10, a policy
						// has effect type 11 and history event 44 is flagged. The loop stops
						// there, so policies earlier in the list are not counted toward the
						// discount.
						if(Controller.playFaction == 10 && policy.effectType == 11 && Controller.historyEvents[44]){
							barbarianTelent = true;
							break;
						}
					}
				}
				// The line spoken follows this order. Side 6 without barbarianTelent speaks by
				// species. Side 6 with it speaks only for species 2. Otherwise a personality
				// difference of 40 or more comes first, and then the prestige test.
				if(player.factionSide == 6 && !barbarianTelent){
					if(prisoner.species == 2){
						s = LanguageCollect.Instance.GetMenuName(440);
					}else{
						s = LanguageCollect.Instance.GetMenuName(439);
					}
				}else if(player.factionSide == 6 && barbarianTelent && prisoner.species == 2){
					s = LanguageCollect.Instance.GetMenuName(440);
				}else if(leader.PersonalityDValue(player.prisoners[i]) >= 40){
					s = LanguageCollect.Instance.GetMenuName(438);
				}else if(player.prestige >= leader.PersonalityDValue(player.prisoners[i]) * 10 + effectPrestige){
					if(leader.PersonalityDValue(player.prisoners[i]) < 20){
						s = LanguageCollect.Instance.GetMenuName(434, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
					}else{
						s = LanguageCollect.Instance.GetMenuName(436, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
					}
				}else{
					if(leader.PersonalityDValue(player.prisoners[i]) < 20){
						s = LanguageCollect.Instance.GetMenuName(435, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
					}else{
						s = LanguageCollect.Instance.GetMenuName(437, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
					}
				}
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(prisoner.id, s, true));
				yield return StartCoroutine(IPrisoner(prisoner.id));	
				// Set after IPrisoner has wired the panel. WaitUntil then holds the loop until
				// IPrisonerRecruit or IIPrisonerRelease writes false.
				prisonerDeal = true;
				yield return new WaitUntil(()=> prisonerDeal == false);
			}
		}
		// A short wait so the coroutine takes at least one delay even when there are no prisoners.
		yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// The handshake between PrisonerDeal and the panel handlers: true while the hire panel is
	/// waiting, false once a choice has been handled.
	/// </summary>
	private bool prisonerDeal;

	/// <summary>
	/// Opens the hire panel for one prisoner with execution hidden. The hire button is enabled or
	/// disabled with a matching tip by the same rules as PrisonerDeal's spoken line, and then
	/// recruit and release are wired.
	/// </summary>
	private IEnumerator IPrisoner(int co){
		owner.hireCtrl.gameObject.SetActive(true);
		owner.hireCtrl.ShowPrisoner(co);
		owner.hireCtrl.executeButton.gameObject.SetActive(false);
		Faction player = Informations.Instance.GetFaction (Controller.playFaction);
		Commander prisoner = Informations.Instance.GetCommander (co);
		Commander leader = Informations.Instance.GetCommander (player.leader);
		string coName = LanguageCollect.Instance.GetMenuName(prisoner.name);

		int effectPrestige = prisoner.needPrestige;
		List<Policy> policys = player.GetAvailablePolicys();
		bool barbarianTelent = false;
		if(policys.Count > 0){
			for(int i = policys.Count - 1; i >= 0; i --){
				Policy policy = policys[i];
				if(policy.effectType == 6){
					effectPrestige -= 100;
				}
				// Here barbarianTelent needs only an effect-type-11 policy and history event 44.
				// As in PrisonerDeal, the loop stops at that policy.
				if(policy.effectType == 11 && Controller.historyEvents[44]){
					barbarianTelent = true;
					break;
				}
			}
		}

		// Each branch enables or disables hiring and sets a help tip explaining why. For example,
		// a personality difference of 40 or more disables hiring with tip 3840.
		if(player.factionSide == 6 && !barbarianTelent){
			if(prisoner.species == 2){
				owner.hireCtrl.prisonerHireButton.GetComponent<CommonButton>().Enable(true);
				owner.hireCtrl.prisonerHireButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3838, coName));
			}else{
				owner.hireCtrl.prisonerHireButton.GetComponent<CommonButton>().Enable(false);
				owner.hireCtrl.prisonerHireButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3841));
			}
		}else if(player.factionSide == 6 && barbarianTelent && prisoner.species == 2){
			owner.hireCtrl.prisonerHireButton.GetComponent<CommonButton>().Enable(true);
			owner.hireCtrl.prisonerHireButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3838, coName));
		}else if(leader.PersonalityDValue(co) >= 40){
			owner.hireCtrl.prisonerHireButton.GetComponent<CommonButton>().Enable(false);
			owner.hireCtrl.prisonerHireButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3840, coName));
		}else if(player.prestige >= leader.PersonalityDValue(co) * 10 + effectPrestige){
			owner.hireCtrl.prisonerHireButton.GetComponent<CommonButton>().Enable(true);
			owner.hireCtrl.prisonerHireButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3838, coName));
		}else{
			owner.hireCtrl.prisonerHireButton.GetComponent<CommonButton>().Enable(false);
			owner.hireCtrl.prisonerHireButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3839, coName));
		}

		// Old panel listeners are cleared first because the panel objects are shared, so each
		// prisoner gets handlers bound to its own id.
		owner.hireCtrl.prisonerHireButton.onClick.RemoveAllListeners ();
		owner.hireCtrl.releaseButton.onClick.RemoveAllListeners ();
		owner.hireCtrl.prisonerHireButton.onClick.AddListener (() => StartCoroutine (IPrisonerRecruit(co)));							//Click on Prisoner Button
		owner.hireCtrl.releaseButton.onClick.AddListener (() => StartCoroutine (IIPrisonerRelease(co)));								//Click on Release Button
		yield return new WaitForSeconds (0.2f);
	}

	/// <summary>
	/// Hires the prisoner. Both panel buttons are unwired at once so the other choice cannot also
	/// run. A fleet is made for the commander and the prisoner is dropped from the list.
	/// </summary>
	private IEnumerator IPrisonerRecruit(int co){				//Recruit Prisoner
		owner.hireCtrl.prisonerHireButton.onClick.RemoveAllListeners ();
		owner.hireCtrl.releaseButton.onClick.RemoveAllListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		yield return new WaitForSeconds (0.2f);
		owner.hireCtrl.gameObject.SetActive(false);
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		// The fleet is created for the player with position (-1, -1) and lost set to 1, then added
		// through AddSortFleet.
		Fleet f = new Fleet (Controller.playFaction, co, new BiasPoint(-1, -1), 0, false);		//Init Fleet

		f.lost = 1;
		player.AddSortFleet (f);
		player.prisoners.Remove (co);
		string speak = LanguageCollect.Instance.GetMenuName(442, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(co).name));
		yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), speak, true));
		// Releases PrisonerDeal's wait only after the confirmation line has finished. The
		// collection check that follows runs independently of that wait.
		prisonerDeal = false;
		// Unlocks the first collection entry for this commander with need 0 that the player does
		// not yet have.
		for(int i = 0; i < Informations.commanderCollectionCount; i ++){
			CollectionCommander c = Informations.Instance.GetCollectionCommander(i);
			if(Controller.commanderCollections[i] == false && co == c.commander && c.need == 0){
				RecordController.GainCommanderCollection(i);
				break;
			}
		}
	}

	/// <summary>
	/// Releases the prisoner. Both buttons are unwired, the commander is added to rogueList with
	/// value 1 and removed from the prisoners.
	/// </summary>
	private IEnumerator IIPrisonerRelease(int co){				//Release Prisoner
		owner.hireCtrl.prisonerHireButton.onClick.RemoveAllListeners ();
		owner.hireCtrl.releaseButton.onClick.RemoveAllListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds (0.2f);

		owner.hireCtrl.gameObject.SetActive (false);
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		Informations.Instance.rogueList.Add(new Rogue(co, 1));

		player.prisoners.Remove (co);
		string speak = LanguageCollect.Instance.GetMenuName(444, 
			LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(co).name));
		yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), speak, true));
		// Clearing the flag last lets PrisonerDeal move to the next prisoner only after the
		// release line has been shown.
		prisonerDeal = false;
	}
}
