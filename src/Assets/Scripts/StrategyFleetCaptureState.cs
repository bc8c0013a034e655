/*
 * Runs the turn step in which a fleet on a planet's map point attacks that planet. Enter reads the
 * fleet and planet from the selected point, opens the capture panel and wires one button for each
 * attack the fleet can make. A chosen attack runs ICaptureResult, which applies the damage, plays
 * the sound, animation and dialogue, and ends the fleet's action. ICaptureSuccessCheck then
 * handles a planet whose defense reached zero: it changes ownership or leaves the planet a
 * wasteland, checks whether the losing faction has fallen and handles its prisoners, and awards
 * commander experience. The coroutines run one after another through yield return, and the flags
 * inState, isCheck and prisonerDeal let input and button callbacks end each wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;




public class StrategyFleetCaptureState : StrategyState
{
	/// <summary>
	/// True while the capture panel waits for a choice. Every exit path clears it first, so a later
	/// right-click in Update does not start another cancel.
	/// </summary>
	private bool inState = false;

	private Fleet currentFleet = null ;
	private Planet currentPlanet = null ;

	/// <summary>
	/// Handshake for the prisoner loop: PrisonerDeal sets it and waits, and the recruit, execute
	/// and release coroutines clear it to move on to the next prisoner.
	/// </summary>
	private bool prisonerDeal = false;

	/// <summary>
	/// True while the level-up panel is open; ILevelUpUI polls it each frame, and the OK listener
	/// or a right-click in Update clears it.
	/// </summary>
	private bool isCheck = false ;







	public override void Enter ()
		{
			base.Enter ();

			inState = true ;

			owner.isCamControll = false ;


			prisonerDeal = false;


			isCheck = false ;


			// The panel opens only when the selected point is valid and holds both a fleet and a
			// planet. Otherwise nothing is shown and no action button is wired, but inState is
			// still true, so a right-click still runs the cancel path.
			if (owner.CheckPoint (owner.selectPoint) && owner.GetStrategyPoint (owner.selectPoint).fleet != null && owner.GetStrategyPoint (owner.selectPoint).planet != null) {
				currentFleet = owner.GetStrategyPoint (owner.selectPoint).fleet;
				currentPlanet = owner.GetStrategyPoint (owner.selectPoint).planet;

				owner.SetCam (owner.PointtoPos (owner.selectPoint));

				owner.captureCtrl.gameObject.SetActive(true);

				owner.captureCtrl.Show(currentFleet, currentPlanet) ;


				// Called after Show so the tip appears with the panel. Exit hides it through
				// tipBack.
				owner.ShowTip(4033) ;

				// Action buttons are wired here, per fleet, rather than in AddListeners, because
				// which ones respond depends on the fleet's abilities.
				InitButtons();


			}

		}

	protected override void AddListeners ()
		{
		// Only the cancel button is wired here. RemoveListeners clears it together with the four
		// action buttons wired in InitButtons.
		owner.captureCtrl.cancelButton.onClick.AddListener (() => {
			StartCoroutine (ICancel ());
		} );

		}

	protected override void RemoveListeners ()
	{

		owner.captureCtrl.cancelButton.onClick.RemoveAllListeners();

		owner.captureCtrl.assaultButton.onClick.RemoveAllListeners();
		owner.captureCtrl.bombingButton.onClick.RemoveAllListeners();
		owner.captureCtrl.nuclearButton.onClick.RemoveAllListeners();
		owner.captureCtrl.plagueButton.onClick.RemoveAllListeners();
		
	}

	void Update ()
		{

			// This check comes before the inState check. While the level-up panel is open, a
			// right-click is routed to its OK button, and inState is already false by then, so the
			// capture panel is not cancelled.
			if (isCheck && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
			{
				owner.commanderLevelUpCtrl.okButton.GetComponent<CommonButton>().Click() ;
				isCheck = false ;
				
			}
			if (inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
			{
			
				inState = false ;
				// The cancel button's click and the explicit ICancel both run from here. Clearing
				// inState first keeps the next frames from repeating this branch.
				owner.captureCtrl.cancelButton.GetComponent<CommonButton>().Click() ;
				StartCoroutine(ICancel());

				return ;
			}
		}


	/// <summary>
	/// Backs out without attacking. Listeners are removed before the 0.2 second delay so no button
	/// can start a second coroutine while the sound plays, and control returns to
	/// StrategyFleetMainState.
	/// </summary>
	IEnumerator ICancel()
	{
		inState = false ;
		RemoveListeners();
		
		SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");
		yield return new WaitForSeconds(0.2f);
		owner.captureCtrl.gameObject.SetActive(false);
		owner.ChangeState<StrategyFleetMainState>();
	}


	public override void Exit ()
		{
		inState = false ;
			owner.tipBack.SetActive (false);
			base.Exit ();
		}


	void InitButtons()
	{


		// The number passed to ICaptureResult selects the attack: 1 assault, 2 bombing, 3 nuclear,
		// 4 plague. A fleet with no assault or bombing strength, or without the nuclear or plague
		// flag, leaves that button with no listener.
		if (currentFleet.TotalAssault > 0)
		{
			owner.captureCtrl.assaultButton.onClick.AddListener (() => {
				StartCoroutine (ICaptureResult (1));
			} );
		}
		if (currentFleet.TotalBombing > 0)
		{
			owner.captureCtrl.bombingButton.onClick.AddListener (() => {
				StartCoroutine (ICaptureResult (2));
			} );
		}
		if (currentFleet.Nuclear)
		{
			owner.captureCtrl.nuclearButton.onClick.AddListener (() => {
				StartCoroutine (ICaptureResult (3));
			} );
		}
		if (currentFleet.Plague)
		{
			owner.captureCtrl.plagueButton.onClick.AddListener (() => {
				StartCoroutine (ICaptureResult (4));
			} );
		}
	}


	/// <summary>
	/// Resolves one attack of the given type against currentPlanet, then always hands off to
	/// ICaptureSuccessCheck, which ends the state.
	/// </summary>
	IEnumerator ICaptureResult(int type)
		{
		inState = false ;
		RemoveListeners();
		
		SoundController.Instance.PlaySound ("Effect/UI/buttonH");
		yield return new WaitForSeconds(0.2f);
		owner.captureCtrl.gameObject.SetActive(false);
		owner.tipBack.SetActive (false);


		string speak = "" ;

		string planetName = LanguageCollect.Instance.GetMenuName(currentPlanet.name);


		// Captured before the attack changes the planet, so DefenseAnim can animate from the old
		// defense to the new one.
		int beforeDefense = currentPlanet.defense ;

		switch (type)
		{
		case 1:
			// The message is built from GetAssaultResult before Asault is applied, so it reports
			// the computed result and not a value read after the change.
			speak = LanguageCollect.Instance.GetMenuName(510, planetName, currentPlanet.GetAssaultResult(currentFleet).ToString());


			SoundController.Instance.PlaySound("Effect/Siege/assault");



			currentPlanet.Asault(currentFleet) ;

			yield return StartCoroutine(currentPlanet.controller.DefenseAnim(beforeDefense, currentPlanet.defense));

			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(currentFleet.commander, speak, true));





			break;
		case 2:

			int bombingCount = currentPlanet.GetBombingResult(currentFleet) ;

			speak = LanguageCollect.Instance.GetMenuName(511, planetName, bombingCount.ToString()) ;

			SoundController.Instance.PlaySound("Effect/Siege/bombling");


			// One surface slot is destroyed per full 100 of bombing result, plus one. For example,
			// a result of 250 gives 250/100+1 = 3.
			int count = currentPlanet.GetBombingResult(currentFleet) / 100 + 1 ;



			// Holds surface building slots as 0 to 8 and surface defense slots shifted to 9 to 14.
			// Only its Count is used below, to cap how many slots can be destroyed.
			List<int> wastelandList = new List<int>() ;

			for (int i = 0; i < 9; i++)
			{
				if (currentPlanet.surfaceBuilding[i] > 0)
				{
					int add = i ;
					wastelandList.Add(add) ;

				}
			}

			for (int i = 0; i < 6; i++)
			{
				if (currentPlanet.surfaceDefense[i] > 0)
				{
					int add = i + 9 ;
					wastelandList.Add(add) ;

				}
			}


			// Caps the destroy count at the number of occupied slots. With 3 computed but only 2
			// occupied, count becomes 2, and with none occupied the destroy loop does not run.
			if (count > wastelandList.Count)
			{
				count = wastelandList.Count ;

			}






			currentPlanet.Bombing(currentFleet) ;

			yield return StartCoroutine(currentPlanet.controller.DefenseAnim(beforeDefense, currentPlanet.defense));



			List<int> destoryList = new List<int>() ;
			for (int i = 0; i < count; i++)
			{

				destoryList.Add(currentPlanet.SurfaceDestory()) ;




			}

			// When anything was destroyed, this message replaces the earlier one and lists the
			// destroyed buildings' names in reverse order of destruction. With a count of zero,
			// the plain bombing message is kept.
			if (destoryList.Count > 0)
			{
				 speak = LanguageCollect.Instance.GetMenuName(3355, planetName, bombingCount.ToString(), planetName)+" " ;
				for (int i = destoryList.Count - 1; i >= 0; i--)
				{
					speak += LanguageCollect.Instance.GetMenuName(Informations.Instance.GetBuilding(destoryList[i]).name);
					speak += " " ;
				}
			}

			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(currentFleet.commander, speak, true));


			break;
		case 3:
			// The message names the player's faction (Controller.playFaction), not the fleet's
			// faction.
			speak = LanguageCollect.Instance.GetMenuName(512, planetName, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(Controller.playFaction).name));


			SoundController.Instance.PlaySound("Effect/Siege/nuclearBomb");



			currentPlanet.Nuclear(currentFleet) ;
			yield return StartCoroutine(currentPlanet.controller.DefenseAnim(beforeDefense, currentPlanet.defense));




			// The final false and true flags follow the same pattern in cases 3 and 4: the
			// commander's line passes false, and the event line that closes the sequence passes
			// true.
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(currentFleet.commander, speak, false));

			yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(199, planetName), true));

			break;
		case 4:
			speak = LanguageCollect.Instance.GetMenuName(513, planetName);



			SoundController.Instance.PlaySound("Effect/Siege/plague");



			currentPlanet.Plague(currentFleet);
			yield return StartCoroutine(currentPlanet.controller.DefenseAnim(beforeDefense, currentPlanet.defense));




			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(currentFleet.commander, speak, false));
			yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(200, planetName), true));

			break;
		}

		// After any attack type, the resources are refreshed, the planet view is redrawn and the
		// fleet's action for the turn is marked over.
		owner.mainCtrl.ShowResource();
		
		currentPlanet.controller.Show();

		
		currentFleet.actOver = true;
		currentFleet.controller.CheckActOver ();

		// Resets the fleet's stored move-back point to (-1,-1), the same value used elsewhere in
		// this file for "no point".
		currentFleet.moveBackPoint = new BiasPoint(-1,-1);



		Faction planetFaction = Informations.Instance.GetFaction(currentPlanet.faction);


        // A planet that survives an attack from a fleet with total power over 10000 makes its
        // faction add that commander to its focus list, but only when the planet's faction has
        // factionStatus 1.
        if (currentPlanet.defense > 0 && currentFleet.TotalPower > 10000 && planetFaction.factionStatus == 1)
        {
            planetFaction.AddFocusFleet(currentFleet.commander);
        }



		yield return StartCoroutine(ICaptureSuccessCheck ());
		

	}

	/// <summary>
	/// Runs after every attack. Ownership logic applies only when the planet's defense is at or
	/// below zero, but the commander always gains 10 experience and the state always returns to
	/// StrategyMainState with the selection cleared.
	/// </summary>
	IEnumerator ICaptureSuccessCheck()
	{
		Faction playFaction = Informations.Instance.GetFaction(currentFleet.faction) ;
		Commander commander = Informations.Instance.GetCommander(currentFleet.commander) ;
		if (currentPlanet.defense <= 0)
		{
			SoundController.Instance.PlaySound ("Effect/UI/battleWin");

			// The previous owner is saved before any branch changes currentPlanet.faction, because
			// IFactionFallCheck needs it later.
			int beforeFaction = currentPlanet.faction ;

			// An attacker with factionStatus 2 does not take the planet. The planet leaves its
			// owner's list, is set to faction 0 with no resistance or labour, becomes a wasteland,
			// and the attacker gains life gene.
			if (playFaction.factionStatus == 2)
				{
				Informations.Instance.GetFaction(beforeFaction).planets.Remove(currentPlanet.id);



				// Reward is 20% of the planet's value plus 300 per planetType. For example, a
				// value of 5000 and type 2 give 1000+600 = 1600.
				int geneReward = (int)(currentPlanet.Value * 0.2) + currentPlanet.planetType * 300 ;


				currentPlanet.faction = 0 ;
				currentPlanet.resistance = 0 ;

				currentPlanet.labourPoint = 0 ;


				currentPlanet.isWasteland = true ;




				double geneRate = 1 ;
				List<Policy> available = playFaction.GetAvailablePolicys () ;
				if (available.Count > 0)
				{
					for (int i = available.Count - 1; i >= 0; i--)
					{
						if (available[i].effectType == 143)
						{
							// Each available policy with effectType 143 adds parameter1 percent.
							// One such policy with parameter1 25 gives a rate of 1.25, so 1600
							// becomes 2000 after the cast to int.
							geneRate = geneRate + 0.01 * available[i].parameter1 ;
                        }


						
                    }
				}

				geneReward = (int)(geneReward * geneRate) ;



				playFaction.lifeGene += geneReward ;
				Informations.Instance.planetGene += geneReward ;

				for (int i = 0; i < 9; i++)
				{
					// Occupied slots are reset to 0, while slots holding -1 keep that value.
					// Levels are always zeroed.
					if (currentPlanet.surfaceBuilding[i] > -1)
					{
						currentPlanet.surfaceBuilding[i] = 0 ;
					}
					currentPlanet.surfaceBuildingLevel[i] = 0 ;
				}

				for (int i = 0; i < 6; i++)
				{
					if (currentPlanet.surfaceDefense[i] > -1)
					{
						currentPlanet.surfaceDefense[i] = 0 ;
					}

					if (currentPlanet.orbitalBuilding[i] > -1)
					{
						currentPlanet.orbitalBuilding[i] = 0 ;
					}

					currentPlanet.orbitalBuildingLevel[i] = 0 ;

					if (currentPlanet.orbitalDefense[i] > -1)
					{
						currentPlanet.orbitalDefense[i] = 0 ;
					}
				}


				currentPlanet.HQlevel = 1 ;





				// Rebuilt after the planet's data changes so the strategy map reflects the new
				// owner or wasteland state.
				owner.CreatePlanets() ;

				string speak2 = LanguageCollect.Instance.GetMenuName(3422) ;
				string winSpeak2 = LanguageCollect.Instance.GetMenuName(3424, LanguageCollect.Instance.GetMenuName(currentPlanet.name), geneReward.ToString());


				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(currentFleet.commander, speak2, false));

				yield return StartCoroutine(owner.dialogueCtrl.EventShort(winSpeak2, true));

			} else if (playFaction.factionStatus == 1)
			{
				Informations.Instance.GetFaction(beforeFaction).planets.Remove(currentPlanet.id);
				playFaction.planets.Add(currentPlanet.id);


				currentPlanet.HQlevel = 1 ;

				currentPlanet.faction = currentFleet.faction ;

				currentPlanet.CaptureDiscontent(currentFleet) ;



				owner.CreatePlanets() ;

				string speak2 = LanguageCollect.Instance.GetMenuName(448, LanguageCollect.Instance.GetMenuName(currentPlanet.name)) ;


				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(currentFleet.commander, speak2, true));


			}





			// Commanders with talent 108 loot 500 to 1999 gold on every successful capture,
			// because Random.Range with int arguments excludes the upper bound.
			if (commander.talent == 108)
			{
				int goldAdd = Random.Range(500, 2000) ;
				playFaction.gold += goldAdd ;

				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(currentFleet.commander, LanguageCollect.Instance.GetMenuName(3469), true));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(31, goldAdd.ToString()), true));

				owner.mainCtrl.ShowResource() ;
			}



			
			yield return StartCoroutine(owner.ICheckPlanetMission(currentPlanet.id)) ;


            


            // Checks the faction that lost the planet, using the owner saved before the branches
            // above changed it.
            yield return StartCoroutine(IFactionFallCheck(currentFleet.faction, beforeFaction)) ;


			
		}
		


		commander.GetCommanderExp(10) ;
		// Run after the experience is added, so a commander who just reached the threshold levels
		// up before the state exits.
		yield return StartCoroutine(CheckCommanderLevelUp (currentFleet.commander)) ;

		


		
		

		owner.SelectFleetShow(false) ;
		owner.selectPoint = new BiasPoint(-1, -1);
		owner.mainCtrl.Show () ;
		owner.ChangeState<StrategyMainState> ();
	}






	IEnumerator IFactionFallCheck(int winFaction, int defeatFaction)
	{
		Faction defeatFactionConfig = Informations.Instance.GetFaction(defeatFaction);
		
		// A faction falls only when its planet list is empty, and only factions with factionStatus
		// 1 or 3 trigger the fall result and the prisoner handling.
		if (defeatFactionConfig.planets.Count == 0)
		{


			if (defeatFactionConfig.factionStatus == 1 || defeatFactionConfig.factionStatus == 3)
			{
				yield return StartCoroutine(owner.IFactionFallResult (winFaction, defeatFaction, false));

				yield return StartCoroutine(PrisonerDeal());
			}



			

			




		}

		
		
	}




	/// <summary>
	/// Levels the commander up once and then calls itself again, so enough experience for several
	/// levels is resolved one panel at a time. It stops when star reaches 10 or NextExp is no
	/// longer 0.
	/// </summary>
	IEnumerator CheckCommanderLevelUp(int co)
	{
		Commander commanderConfig = Informations.Instance.GetCommander(co);
		Faction playFaction = Informations.Instance.GetFaction (Controller.playFaction);

		if (commanderConfig.star < 10 && commanderConfig.NextExp == 0)
		{
			CommanderLevelUpReport report = commanderConfig.CommanderLevelUp ();
			
			string levelup = LanguageCollect.Instance.GetMenuName(3342, LanguageCollect.Instance.GetMenuName(commanderConfig.name)) ;




			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playFaction.GetCounsellor(), levelup, true));

			yield return StartCoroutine(ILevelUpUI(report));


			
			yield return StartCoroutine(CheckCommanderLevelUp(co));
			
		}

	}




	IEnumerator ILevelUpUI(CommanderLevelUpReport report)
	{

		owner.commanderLevelUpCtrl.gameObject.SetActive(true);

		owner.commanderLevelUpCtrl.Show(report) ;


		// Set before the listener is added. The loop below then yields one frame at a time until
		// the OK listener or a right-click in Update clears it.
		isCheck = true ;

		// Clears listeners left from an earlier level-up, so one click clears isCheck only once.
		owner.commanderLevelUpCtrl.okButton.onClick.RemoveAllListeners() ;
		owner.commanderLevelUpCtrl.okButton.onClick.AddListener (() => {
			isCheck = false ;
		} );

		while (isCheck)
		{


			yield return 0 ;
		}

		owner.commanderLevelUpCtrl.okButton.onClick.RemoveAllListeners() ;



		SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");
		yield return new WaitForSeconds(0.2f);
		owner.commanderLevelUpCtrl.gameObject.SetActive(false);



	}





	/// <summary>
	/// Goes through the player faction's prisoners one by one. For each, it shows a line chosen by
	/// the same rules IPrisoner uses to enable hiring, opens the prisoner panel, and waits until
	/// the player recruits, executes or releases.
	/// </summary>
	IEnumerator PrisonerDeal()
		{
		Faction playFaction = Informations.Instance.GetFaction(Controller.playFaction);
		if (playFaction.prisoners.Count > 0)
			{


			string speak = LanguageCollect.Instance.GetMenuName(441, LanguageCollect.Instance.GetMenuName(playFaction.leaderTitle));
			
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playFaction.GetCounsellor(), speak, true));

			// Runs from the last prisoner to the first because each handler removes its prisoner
			// from this list, which keeps the lower indices still to be visited valid.
			for (int i = playFaction.prisoners.Count - 1; i >= 0; i--)
				{
				Commander prisoner = Informations.Instance.GetCommander(playFaction.prisoners[i]) ;
				Commander leader = Informations.Instance.GetCommander(playFaction.leader) ;
				
				string spea = "";
				int prisonerPrestige = prisoner.needPrestige;
				List<Policy> available = playFaction.GetAvailablePolicys () ;
				bool nazi = false ;
				if (available.Count > 0)
				{
					for (int j = available.Count - 1; j >= 0; j--)
					{
						if (available[j].effectType == 6)
						{
							// Each available policy with effectType 6 lowers the prestige needed
							// by 100. The break below stops the scan, so effectType 6 policies at
							// lower indices than the break are not counted.
							prisonerPrestige = prisonerPrestige - 100 ;
                        }



						// This flag is set only for faction 10 with an effectType 11 policy while
						// history event 44 is set. It lets the side-6 check below fall through to
						// the personality and prestige rules for non-species-2 prisoners.
						if (Controller.playFaction == 10 && available[j].effectType == 11 && Controller.historyEvents[44])
						{
							nazi = true ;
							break ;
                        }
                    }
				}




				if (playFaction.factionSide == 6 && !nazi)
				{
					if (prisoner.species == 2)
						{
						spea = LanguageCollect.Instance.GetMenuName(440);
					} else
						{
						spea = LanguageCollect.Instance.GetMenuName(439) ;
						}
                } else if (playFaction.factionSide == 6 && nazi && prisoner.species == 2)
				{
					spea = LanguageCollect.Instance.GetMenuName(440) ;
                } else if (leader.PersonalityDValue(playFaction.prisoners[i]) >= 40)
					{
					spea = LanguageCollect.Instance.GetMenuName(438);
				} else if (playFaction.prestige >= leader.PersonalityDValue(playFaction.prisoners[i]) * 10 + prisonerPrestige)
					{
					if (leader.PersonalityDValue(playFaction.prisoners[i]) < 20)
						{
						spea = LanguageCollect.Instance.GetMenuName(434, LanguageCollect.Instance.GetMenuName(playFaction.leaderTitle));
					} else
						{
						spea = LanguageCollect.Instance.GetMenuName(436, LanguageCollect.Instance.GetMenuName(playFaction.leaderTitle)) ;
					}
				} else
				{
					if (leader.PersonalityDValue(playFaction.prisoners[i]) < 20)
						{
						spea = LanguageCollect.Instance.GetMenuName(435, LanguageCollect.Instance.GetMenuName(playFaction.leaderTitle)) ;
					} else
						{
						spea = LanguageCollect.Instance.GetMenuName(437, LanguageCollect.Instance.GetMenuName(playFaction.leaderTitle)) ;
					}
				}
				
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(prisoner.id, spea, true));
				
				yield return StartCoroutine(IPrisoner(prisoner.id));







                // Set only after IPrisoner has wired the buttons and returned. The wait below ends
                // when a recruit, execute or release coroutine clears it.
                prisonerDeal = true;

				yield return new WaitUntil(() => !prisonerDeal);

			}

		}

		yield return new WaitForSeconds(0.1f);

	}







	/// <summary>
	/// Opens the hire panel for one prisoner and sets whether hiring is enabled, using the same
	/// branch order as PrisonerDeal. Its own nazi check does not test the player faction number. It
	/// returns after wiring the buttons and does not wait for a choice.
	/// </summary>
	IEnumerator IPrisoner(int co)
	{
		owner.hireCtrl.gameObject.SetActive(true);
		owner.hireCtrl.ShowPrisoner(co) ;
		owner.hireCtrl.executeButton.gameObject.SetActive(true);
		
		
		Faction playFaction = Informations.Instance.GetFaction(Controller.playFaction);
		Commander commander = Informations.Instance.GetCommander(co);
		Commander leader = Informations.Instance.GetCommander(playFaction.leader) ;

		string coName = LanguageCollect.Instance.GetMenuName(commander.name) ;
		int prisonerPrestige = commander.needPrestige;
		List<Policy> available = playFaction.GetAvailablePolicys () ;
		bool nazi = false ;
		if (available.Count > 0)
		{
			for (int j = available.Count - 1; j >= 0; j--)
			{
				if (available[j].effectType == 6)
				{
					prisonerPrestige = prisonerPrestige - 100 ;
                }


				if (available[j].effectType == 11 && Controller.historyEvents[44])
				{
					nazi = true ;
					break ;
                }
            }
		}

		if (playFaction.factionSide == 6 && !nazi)
		{
			if (commander.species == 2)
			{
				owner.hireCtrl.prisonerHireButton.GetComponent<CommonButton>().Enable(true) ;
				owner.hireCtrl.prisonerHireButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3838, coName)) ;
			} else
			{
				owner.hireCtrl.prisonerHireButton.GetComponent<CommonButton>().Enable(false) ;
				owner.hireCtrl.prisonerHireButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3841)) ;
			}
		} else if (playFaction.factionSide == 6 && nazi && commander.species == 2)
		{
			owner.hireCtrl.prisonerHireButton.GetComponent<CommonButton>().Enable(true) ;
			owner.hireCtrl.prisonerHireButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3838, coName)) ;
		} else if (leader.PersonalityDValue(co) >= 40)
		{
			owner.hireCtrl.prisonerHireButton.GetComponent<CommonButton>().Enable(false) ;
			owner.hireCtrl.prisonerHireButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3840, coName)) ;
		} else if (playFaction.prestige >= leader.PersonalityDValue(co) * 10 + prisonerPrestige)
		{
			owner.hireCtrl.prisonerHireButton.GetComponent<CommonButton>().Enable(true) ;
			owner.hireCtrl.prisonerHireButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3838, coName)) ;
		} else
		{
			owner.hireCtrl.prisonerHireButton.GetComponent<CommonButton>().Enable(false) ;
			owner.hireCtrl.prisonerHireButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3839, coName)) ;
		}


		// Listeners are cleared before new ones are added, so each button calls only the handler
		// for this prisoner.
		owner.hireCtrl.prisonerHireButton.onClick.RemoveAllListeners();
		owner.hireCtrl.executeButton.onClick.RemoveAllListeners();
		owner.hireCtrl.releaseButton.onClick.RemoveAllListeners();
		
		owner.hireCtrl.prisonerHireButton.onClick.AddListener(() => {
			StartCoroutine(IPrisonerRecruit(co));
		});
		
		owner.hireCtrl.executeButton.onClick.AddListener(() => {
			StartCoroutine(IIPrisonerExecute(co));
		});
		
		owner.hireCtrl.releaseButton.onClick.AddListener(() => {
			StartCoroutine(IIPrisonerRelease(co));
		});
		
		yield return new WaitForSeconds(0.2f);
		
	}
	
	
	IEnumerator IPrisonerRecruit(int co)
	{
		
		// Every handler first clears all three buttons, so a second click during the 0.2 second
		// delay cannot start another handler for the same prisoner.
		owner.hireCtrl.prisonerHireButton.onClick.RemoveAllListeners();
		owner.hireCtrl.executeButton.onClick.RemoveAllListeners();
		owner.hireCtrl.releaseButton.onClick.RemoveAllListeners();
		



		SoundController.Instance.PlaySound ("Effect/UI/buttonH");
		yield return new WaitForSeconds(0.2f);
		owner.hireCtrl.gameObject.SetActive(false);
		
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		
		// The recruited commander gets a new fleet at point (-1,-1) with lost set to 1, and is
		// added through AddSortFleet.
		Fleet fleet = new Fleet(Controller.playFaction,co,new BiasPoint(-1,-1),0, false);
		fleet.lost = 1 ;
		player.AddSortFleet(fleet);
		
		
		
		player.prisoners.Remove(co);
		
		string speak = LanguageCollect.Instance.GetMenuName(442, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(co).name));





		yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), speak, true));
		
		// Cleared before the collection check, so PrisonerDeal's wait can end while this loop
		// finishes.
		prisonerDeal = false;

		for (int i = 0; i < Informations.commanderCollectionCount; i++)
		{
			CollectionCommander cc = Informations.Instance.GetCollectionCommander(i) ;
			// Unlocks the first collection entry for this commander that has a need of 0 and is
			// not yet gained.
			if (!Controller.commanderCollections[i] && co == cc.commander && cc.need == 0)
			{
				RecordController.GainCommanderCollection(i) ;
				break ;
            }
		}

	}
	
	
	IEnumerator IIPrisonerExecute(int co)
	{
		owner.hireCtrl.prisonerHireButton.onClick.RemoveAllListeners();
		owner.hireCtrl.executeButton.onClick.RemoveAllListeners();
		owner.hireCtrl.releaseButton.onClick.RemoveAllListeners();
		



		SoundController.Instance.PlaySound ("Effect/UI/buttonH");
		yield return new WaitForSeconds(0.2f);
		owner.hireCtrl.gameObject.SetActive(false);
		
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		
		
		player.prisoners.Remove(co);
		
		
		// The 20 here matches the "20" passed into the message text; the two values must be
		// changed together.
		player.ModifyPrestige(-20);
		owner.mainCtrl.ShowResource();
		
		string speak = LanguageCollect.Instance.GetMenuName(443, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(co).name), "20");

		yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), speak, true));







		// Clears only the first imperial rank held by the executed commander.
		for (int i = 0; i < Informations.rankNum; i++)
		{
			if (Informations.Instance.imperialRanks[i] == co)
			{
				Informations.Instance.imperialRanks[i] = 0 ;
				break ;
			}
		}

		
		prisonerDeal = false;
		
	}
	
	IEnumerator IIPrisonerRelease(int co)
	{
		owner.hireCtrl.prisonerHireButton.onClick.RemoveAllListeners();
		owner.hireCtrl.executeButton.onClick.RemoveAllListeners();
		owner.hireCtrl.releaseButton.onClick.RemoveAllListeners();
		



		SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");
		yield return new WaitForSeconds(0.2f);
		owner.hireCtrl.gameObject.SetActive(false);
		
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);



		// A released commander is added to the rogue list with 1 as its second argument before
		// being removed from the prisoners.
		Informations.Instance.rogueList.Add(new Rogue(co, 1)) ;


		player.prisoners.Remove(co);
		
		string speak = LanguageCollect.Instance.GetMenuName(444, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(co).name));

		yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), speak, true));
		
		prisonerDeal = false;
		
	}


}
