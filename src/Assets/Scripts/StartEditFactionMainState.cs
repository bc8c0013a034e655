/*
 * Hub of the faction editor. From here the user sets the flag, the side and the prestige, gold,
 * supply and learning point levels in place, or moves to the leader, planet and policy sub-states,
 * each of which returns here. Save copies the edited temporary faction into the custom faction
 * slot chosen by owner.editFactionOrder, marks its leader's commander and goes to the scenario
 * main state. Back asks for confirmation through the startCheckCtrl dialog. The answer field
 * carries the result from the dialog buttons, or from a right click, back to the waiting
 * coroutine.
 */
using UnityEngine;
using System.Collections;

// “≥√Ê£∫—°‘Ò◊¥Ã¨
public class StartEditFactionMainState : StartState
{
    /// <summary>
    /// Input gate. It is false while any coroutine below runs and while the confirmation dialog is
    /// open.
    /// </summary>
    private bool instate;

    /// <summary>
    /// Confirmation result: -1 while the dialog waits, 1 for OK and 0 for cancel. It starts at 0,
    /// so it reads -1 only during the wait in IBackButton.
    /// </summary>
    private int answer;

    public override void Enter()
    {
        base.Enter();

        owner.editSnrCtrl.EditFactionShow();

        // ¥Ú»Îæ´¡È 

        instate = true;
    }

    protected override void AddListeners()
    {
        // ”√Œ™±‡º≠Õ‚π€£¨Õº∆¨“™«–≥…id≤¢÷ÿ–Ã

        owner.editSnrCtrl.changeLeaderButton.onClick.AddListener(() => StartCoroutine(IChooseLeaderButton()));

        owner.editSnrCtrl.changePlanetButton.onClick.AddListener(() => StartCoroutine(IChoosePlanetButton()));

        owner.editSnrCtrl.changePolicyButton.onClick.AddListener(() => StartCoroutine(IChoosePolicyButton()));

        owner.editSnrCtrl.saveButton.onClick.AddListener(() => StartCoroutine(ISaveButton()));

        owner.editSnrCtrl.backButton.onClick.AddListener(() => StartCoroutine(IBackButton()));

        // The flag and side button counts come from Informations.customFlagNum and customSideNum,
        // so those lists must be at least that long.
        for (int i = 0; i < Informations.customFlagNum; ++i)
        {
            int num = i;

            owner.editSnrCtrl.editFlagButtons[i].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => StartCoroutine(ISelectFlagButton(num)));
        }

        for (int i = 0; i < Informations.customSideNum; ++i)
        {
            int num = i;

            owner.editSnrCtrl.sideButtons[i].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => StartCoroutine(ISelectSideButton(num)));
        }

        // Each of the four resource rows has exactly three buttons, and the index 0 to 2 is passed
        // to the matching Select method.
        for (int i = 0; i < 3; ++i)
        {
            int num = i;
            owner.editSnrCtrl.prestigeButtons[i].onClick.AddListener(() => StartCoroutine(ISelectPrestigeButton(num)));

            owner.editSnrCtrl.goldButtons[i].onClick.AddListener(() => StartCoroutine(ISelectGoldButton(num)));

            owner.editSnrCtrl.supplyButtons[i].onClick.AddListener(() => StartCoroutine(ISelectSupplyButton(num)));

            owner.editSnrCtrl.learningPointButtons[i].onClick.AddListener(() => StartCoroutine(ISelectLPButton(num)));
            
        }
    }

    protected override void RemoveListeners()
    {
        // ”√Œ™±‡º≠Õ‚π€£¨Õº∆¨“™«–≥…id≤¢÷ÿ–Ã

        // ”–“Ï≥£«Î◊¢“‚£
        if (owner.editSnrCtrl)
        {
            owner.editSnrCtrl.changeLeaderButton.onClick.RemoveAllListeners();

            owner.editSnrCtrl.changePlanetButton.onClick.RemoveAllListeners();

            owner.editSnrCtrl.changePolicyButton.onClick.RemoveAllListeners();

            owner.editSnrCtrl.saveButton.onClick.RemoveAllListeners();

            owner.editSnrCtrl.backButton.onClick.RemoveAllListeners();

            for (int i = 0; i < Informations.customFlagNum; ++i)
            {
                owner.editSnrCtrl.editFlagButtons[i].GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
            }

            for (int i = 0; i < Informations.customSideNum; ++i)
            {
                owner.editSnrCtrl.sideButtons[i].GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
            }

            for (int i = 0; i < 3; ++i)
            {
                owner.editSnrCtrl.prestigeButtons[i].onClick.RemoveAllListeners();

                owner.editSnrCtrl.goldButtons[i].onClick.RemoveAllListeners();

                owner.editSnrCtrl.supplyButtons[i].onClick.RemoveAllListeners();

                owner.editSnrCtrl.learningPointButtons[i].onClick.RemoveAllListeners();
            }
        }
    }

    public override void Exit()
    {
        instate = false;

        base.Exit();
    }

    private void Update()
    {
        // A right click has two roles. With input open it acts as the back button; while the
        // dialog waits it acts as the dialog's cancel button.
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            if (instate)
            {
                owner.editSnrCtrl.backButton.GetComponent<CommonButton>().Click();

                StartCoroutine(IBackButton());
            }
            else if (answer == -1)
            {
                owner.startCheckCtrl.cancelButton.GetComponent<CommonButton>().Click();
                answer = 0;
            }
        }
    }

    private IEnumerator ISelectFlagButton(int order)
    {
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            owner.editSnrCtrl.SelectFlag(order);

            instate = true;
        }
    }

    private IEnumerator ISelectSideButton(int order)
    {
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            owner.editSnrCtrl.SelectSide(order);

            instate = true;
        }
    }

    // LEADER
    private IEnumerator IChooseLeaderButton()
    {
        // The three navigation coroutines leave instate false, since the state is changing.
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            owner.ChangeState<StartEditFactionLeaderState>();
        }
    }

    // PLANET
    private IEnumerator IChoosePlanetButton()
    {
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            owner.ChangeState<StartEditChoosePlanetState>();
        }
    }

    // POLICY
    private IEnumerator IChoosePolicyButton()
    {
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            owner.ChangeState<StartEditChoosePolicyState>();
        }
    }

    private IEnumerator ISelectPrestigeButton(int order)
    {
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            owner.editSnrCtrl.SelectPrestige(order);

            instate = true;
        }
    }

    private IEnumerator ISelectGoldButton(int order)
    {
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            owner.editSnrCtrl.SelectGold(order);

            instate = true;
        }
    }

    private IEnumerator ISelectSupplyButton(int order)
    {
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            owner.editSnrCtrl.SelectSupply(order);

            instate = true;
        }
    }

    private IEnumerator ISelectLPButton(int order)
    {
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            owner.editSnrCtrl.SelectLP(order);

            instate = true;
        }
    }

    // SAVE
    private IEnumerator ISaveButton()
    {
        if (instate)
        {
            instate = false;

            RemoveListeners();

            SoundController.Instance.PlaySound("Effect/UI/buttonH");

            yield return new WaitForSeconds(0.2f);

            // Builds a new CustomFaction from tempFaction and stores it in the slot, replacing
            // whatever was there.
            Informations.Instance.customFactions[owner.editFactionOrder] = new CustomFaction(owner.editSnrCtrl.tempFaction);

            // Looks for the active commander whose ccId equals the saved leader. Because of the
            // break only the first match is changed, and nothing changes if no id matches.
            for (int i = owner.activeCommanders.Count, _i = 0; _i < i; ++_i)
            {
                if (owner.activeCommanders[_i].ccId == Informations.Instance.customFactions[owner.editFactionOrder].leader)
                {
                    // The status encodes the slot: for editFactionOrder 2 it becomes
                    // (int)StartEditFaction1 + 2.
                    owner.activeCommanders[_i].status = (int)GameConst.CCStatus.StartEditFaction1 + owner.editFactionOrder;
                    break;
                }
            }

            owner.ChangeState<StartEditSnrMainState>();
        }
    }

    // BACK
    private IEnumerator IBackButton()
    {
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            owner.startCheckCtrl.gameObject.SetActive(true);
            owner.startCheckCtrl.Ask(6108, 6079, 12);

            // The dialog listeners only write answer. Answer is reset to -1 after they are added,
            // within one frame, so no click can land in between.
            owner.startCheckCtrl.OKButton.onClick.AddListener(() => answer = 1);
            owner.startCheckCtrl.cancelButton.onClick.AddListener(() => answer = 0);
            answer = -1;
            // yield return 0 resumes once per frame, so this polls until a dialog button or a
            // right click sets answer.
            while (answer == -1)
            {
                yield return 0;
            }
            // RemoveAllListeners clears every handler on the two dialog buttons, not only the two
            // added above.
            owner.startCheckCtrl.OKButton.onClick.RemoveAllListeners();
            owner.startCheckCtrl.cancelButton.onClick.RemoveAllListeners();

            if (answer == 1)
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonL");

                // On confirm, the editor listeners are removed and tempFaction is reset to a new
                // CustomFaction, which drops unsaved edits before leaving.
                RemoveListeners();

                yield return new WaitForSeconds(0.2f);

                owner.startCheckCtrl.gameObject.SetActive(false);

                owner.editSnrCtrl.tempFaction = new CustomFaction();

                owner.ChangeState<StartEditSnrMainState>();
            }
            else
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");

                yield return new WaitForSeconds(0.2f);

                owner.startCheckCtrl.gameObject.SetActive(false);

                // On cancel, the dialog is hidden and input reopens without leaving the state.
                instate = true;
            }
        }
    }
}
