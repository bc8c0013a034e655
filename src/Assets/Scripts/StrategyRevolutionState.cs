/*
 * Runs the strategy-map screen where the player's faction spends gold on covert actions against a
 * chosen planet: placing an agent, sabotage that lowers the planet's defense, or a revolt that
 * frees it. Enter shows the revolution panel and waits for it to finish building before it wires
 * the planet buttons. Picking a planet stores its id. Each action coroutine then asks for
 * confirmation in the shared dialogue panel, rolls against a success rate, charges the cost and
 * redraws the panel. The instate flag lets only one handler run at a time, and answer carries the
 * dialogue reply between the button callbacks, the waiting coroutine and the right-click handling
 * in Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StrategyRevolutionState : StrategyState
{

    private bool instate;       //当前状态正执行时的输入反馈标记
    /// <summary>
    /// Holds -1 while a confirmation dialogue waits for a reply, 1 after OK and 0 after cancel;
    /// Update reads -1 as a sign that a right click should cancel the dialogue.
    /// </summary>
    private int answer;         //关于攻略和策反的提示对话框的回应标记
    /// <summary>
    /// Id of the planet picked through ISelectPlanet, reset to 0 on Enter; every action uses it to
    /// look up the Planet and, as planetId - 1, to index the faction's per-planet arrays.
    /// </summary>
    private int planetId;       //当前选定的行星Id


    public override void Enter()
    {
        base.Enter();
        owner.revolutionCtrl.gameObject.SetActive(true);
        // Camera control stays off while the panel is open.
        owner.isCamControll = false;
        planetId = 0;
        owner.ShowTip(5595);
        // Init sets instate only after the panel's show routine completes and the planet buttons
        // have listeners.
        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        // InitShow must finish before InitButtons so that the action buttons exist when they are
        // wired.
        yield return StartCoroutine(owner.revolutionCtrl.InitShow());
        InitButtons();
        instate = true;
    }

    protected override void AddListeners()
    {
        // Each button only starts its coroutine, and the coroutine checks instate, so a click made
        // while another action runs is dropped.
        owner.revolutionCtrl.agentButton.onClick.AddListener(() =>
        {
            StartCoroutine(IAgentButton());
        });
        owner.revolutionCtrl.sabotageButton.onClick.AddListener(() =>
        {
            StartCoroutine(ISabotageButton());
        });
        owner.revolutionCtrl.revoltButton.onClick.AddListener(() =>
        {
            StartCoroutine(IRevoltButton());
        });
        owner.revolutionCtrl.backButton.onClick.AddListener(() =>
        {
            StartCoroutine(IBackButton());
        });
    }

    protected override void RemoveListeners()
    {
        owner.revolutionCtrl.agentButton.onClick.RemoveAllListeners();
        owner.revolutionCtrl.sabotageButton.onClick.RemoveAllListeners();
        owner.revolutionCtrl.revoltButton.onClick.RemoveAllListeners();
        owner.revolutionCtrl.backButton.onClick.RemoveAllListeners();
    }

    private void RemoveTalkListener()
    {
        // Clears the OK and cancel listeners added for one confirmation and resets their hover
        // tips, so a later dialogue's buttons no longer write to answer.
        owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.None);
        owner.dialogueCtrl.cancelButton.GetComponent<HoverTipController>().SetData(TipType.None);
    }

    public override void Exit()
    {
        // Hides the tip backing panel together with the revolution panel before the base class
        // exits.
        owner.tipBack.SetActive(false);
        owner.revolutionCtrl.gameObject.SetActive(false);
        base.Exit();
    }
    private void Update()
    {
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            // A right click first answers an open confirmation as cancel; only when no dialogue is
            // pending does it act as the back button.
            if (answer == -1)
            {
                owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
                // Setting answer to 0 ends the wait loop in the running action coroutine, which
                // then takes its cancel branch.
                answer = 0;
            }
            //界面存在的情况下才能执行相应右键功能
            else
            {
                if (instate)
                {
                    // Gives the back button's CommonButton click feedback; IBackButton is started
                    // directly to leave the state.
                    owner.revolutionCtrl.backButton.GetComponent<CommonButton>().Click();
                    StartCoroutine(IBackButton());
                }
            }
        }
    }

  

    /// <summary>
    /// Adds one listener for each entry in actionButtons that starts ISelectPlanet with that
    /// entry's index; it runs again after every redraw of the panel.
    /// </summary>
    private void InitButtons()
    {
        for (int i = owner.revolutionCtrl.actionButtons.Count, j = 0; j < i; j++)
        {
            // The loop variable is copied on each pass so that each lambda keeps its own index
            // instead of the value j ends with.
            int order = j;
            owner.revolutionCtrl.actionButtons[j].onClick.AddListener(() =>
            {
                StartCoroutine(ISelectPlanet(order));
            });
        }
    }

    private IEnumerator IAgentButton()
    {
        if (instate)
        {
            // Cleared before the first yield so that repeat clicks during the sound delay are
            // ignored.
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            Planet planet = Informations.Instance.GetPlanet(planetId);
            Commander leader = Informations.Instance.GetCommander(player.GetCounsellor());
            string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
            string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);

            //基本攻略成功率为50%
            //将星10点整不受影响,将星每高于10点,增加0.2%成功率,每低于10点则降低0.2%成功率
            int rate = 50 - (planet.Value - 10000) / 2000 + (leader.Intellect - 10) / 5;
            // rate uses integer division: a Value of 14000 with Intellect 20 gives 50 - 4000/2000
            // + 10/5 = 50 - 2 + 2 = 50, while a Value of 11999 subtracts nothing because 1999/2000
            // truncates to 0; the prompt shows the sabotage cost and this rate.
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5609, leaderTitle, planetName, planet.GetSabotageCost().ToString(), rate.ToString()), 10, 12));

            owner.dialogueCtrl.okButton.onClick.AddListener(() =>
            {
                answer = 1;
            });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
            {
                answer = 0;
            });
            // answer is set to -1 only after both listeners are attached, and the loop then yields
            // one frame at a time until OK, cancel or a right click changes it.
            answer = -1;
            while (answer == -1)
            {
                yield return 0;
            }
            RemoveTalkListener();

            if (answer == 1)
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                yield return new WaitForSeconds(0.2f);

                // Random.Range(0, 100) returns 0 to 99, so a rate of 50 succeeds on 50 of the 100
                // values; a rate of 0 or below never succeeds and 100 or above always does.
                if (Random.Range(0, 100) < rate)
                {
                    SoundController.Instance.PlaySound("Effect/UI/join");
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5612, planetName), true));
                    // Success records an agent for this planet in the faction's planetAgents
                    // array.
                    player.planetAgents[planetId - 1] = true;
                }
                else
                {
                    SoundController.Instance.PlaySound("Effect/UI/fail");
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5613, planetName), true));
                }
                // The cost is charged whether the roll succeeded or failed, from both the
                // faction's gold and the global revolutionGold total, and the planet is marked as
                // having used its action.
                player.gold -= planet.GetSabotageCost();
                Informations.Instance.revolutionGold -= planet.GetSabotageCost();
                player.revolutionActionsOver[planetId - 1] = true;
                // The redraw is followed by InitButtons so that the planet buttons get listeners
                // again, and then the resource display shows the new gold.
                yield return StartCoroutine(owner.revolutionCtrl.Show());
                InitButtons();
                owner.mainCtrl.ShowResource();
                instate = true;

            }
            else 
            {
                // Cancel charges nothing; it only closes the dialogue and accepts input again.
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                yield return new WaitForSeconds(0.2f);
                owner.dialogueCtrl.talkUI.SetActive(false);
                instate = true;
            }
        }
    }

    /// <summary>
    /// Follows the same confirm, roll and charge steps as IAgentButton, but success lowers the
    /// planet's defense.
    /// </summary>
    private IEnumerator ISabotageButton()
    {
        if (instate)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            Commander leader = Informations.Instance.GetCommander(player.GetCounsellor());
            Planet planet = Informations.Instance.GetPlanet(planetId);
            string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
            string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);

            //基本策反成功率为50%
            //将星10点整不受影响,将星每高于10点,增加0.2%成功率,每低于10点则降低0.2%成功率
            int rate = 50 - (planet.Value - 10000) / 2000 + (leader.Intellect - 10) / 5;
            // The rate formula matches the agent action, so a Value of 20000 with Intellect 10
            // gives 50 - 5 + 0 = 45.
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5610, leaderTitle, planetName, planet.GetSabotageCost().ToString(), rate.ToString()), 10, 12));

            owner.dialogueCtrl.okButton.onClick.AddListener(() =>
            {
                answer = 1;
            });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
            {
                answer = 0;
            });
            answer = -1;
            while (answer == -1)
            {
                yield return 0;
            }
            RemoveTalkListener();

            if (answer == 1)
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                yield return new WaitForSeconds(0.2f);

                if (Random.Range(0, 100) < rate)
                {
                    SoundController.Instance.PlaySound("Effect/UI/join");

                    //降低晋伐值（50 + 将星智略）
                    int damage = 50 + leader.Intellect;
                    // damage is 50 plus the counsellor's Intellect: with defense 60 and Intellect
                    // 20, damage is 70, defense drops to -10 and is clamped to 0 below.
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5614, planetName, damage.ToString()), true));
                    planet.defense -= damage;
                    if (planet.defense < 0)
                    {
                        planet.defense = 0;
                    }
                    // Refreshes the planet's own display so that the lowered defense is shown.
                    planet.controller.Show();
                }
                else
                {
                    SoundController.Instance.PlaySound("Effect/UI/fail");
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5615, planetName), true));
                }
                player.gold -= planet.GetSabotageCost();
                Informations.Instance.revolutionGold -= planet.GetSabotageCost();
                player.revolutionActionsOver[planetId - 1] = true;
                yield return StartCoroutine(owner.revolutionCtrl.Show());
                InitButtons();
                owner.mainCtrl.ShowResource();
                instate = true;
            }
            else
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                yield return new WaitForSeconds(0.2f);
                owner.dialogueCtrl.talkUI.SetActive(false);
                instate = true;
            }
        }
    }


    /// <summary>
    /// A revolt uses a lower base rate and the revolt cost, and on success it hands the planet over
    /// through FreedomRebel.
    /// </summary>
    private IEnumerator IRevoltButton()
    {
        if (instate)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);

            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            Planet planet = Informations.Instance.GetPlanet(planetId);
            Commander leader = Informations.Instance.GetCommander(player.GetCounsellor());
            string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
            string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);

            //基本起义策略成功率为20%
            int rate = 20 + planet.resistance / 5 - (planet.Value - 30000) / 2000 + (leader.Intellect - 10) / 5;
            // rate adds resistance/5 and measures Value from 30000: resistance 50, a Value of
            // 34000 and Intellect 15 give 20 + 10 - 2 + 1 = 29.
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5611, leaderTitle, planetName, planet.GetRevoltCost().ToString(), rate.ToString()), 10, 12));

            owner.dialogueCtrl.okButton.onClick.AddListener(() =>
            {
                answer = 1;
            });

            owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
            {
                answer = 0;
            });
            answer = -1;
            while (answer == -1)
            {
                yield return 0;
            }
            RemoveTalkListener();

            if (answer == 1)
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                yield return new WaitForSeconds(0.2f);

                if (Random.Range(0, 100) < rate)
                {
                    SoundController.Instance.PlaySound("Effect/UI/join");
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5616, leaderTitle, planetName, planetName), true));
                    // FreedomRebel is given the planet id and the player's faction, and
                    // CreateFleets runs right after it, before the cost is charged.
                    owner.FreedomRebel(planetId, Controller.playFaction);
                    owner.CreateFleets();
                }
                else
                {
                    SoundController.Instance.PlaySound("Effect/UI/fail");
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5617), true));
                }
                // The revolt cost is charged regardless of the outcome, as in the other actions.
                player.gold -= planet.GetRevoltCost();
                Informations.Instance.revolutionGold -= planet.GetRevoltCost();
                player.revolutionActionsOver[planetId - 1] = true;
                yield return StartCoroutine(owner.revolutionCtrl.Show());
                InitButtons();
                owner.mainCtrl.ShowResource();
                instate = true;
            }
            else
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                yield return new WaitForSeconds(0.2f);
                owner.dialogueCtrl.talkUI.SetActive(false);
                instate = true;
            }
        }
    }

    private IEnumerator IBackButton()
    {
        if (instate)
        {
            instate = false;
            // Listeners are removed before the delay, so no panel button can start another
            // coroutine while the state switches to StrategyMainState.
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.2f);
            owner.ChangeState<StrategyMainState>();
        }
    }

    private IEnumerator ISelectPlanet(int order)
    {
        if (instate)
        {
            instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            // Highlights the chosen entry and then reads the planet id from its
            // SelecPlanetActionButton component; the actions use planetId only after this has run.
            owner.revolutionCtrl.SelectPlanet(order);
            planetId = owner.revolutionCtrl.actionButtons[order].GetComponent<SelecPlanetActionButton>().planetId;
            instate = true;
        }
    }

}
