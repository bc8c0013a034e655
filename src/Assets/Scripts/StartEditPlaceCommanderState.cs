/*
 * Edits where commanders start. Enter shows the placement panel and binds each placer button to
 * its index, and a pick runs SelectPlacer after a 0.2 s delay. The wander button sets the selected
 * placer's commander back to idle status and stays in this state. The faction button moves to
 * faction choice; end or a right click returns to the scenario main state. The instate flag keeps
 * every handler from starting while another one runs.
 */
using UnityEngine;

// “≥√Ê£∫—°‘Ò =Õºƒ–Ãÿ÷∞Ωµ°
public class StartEditPlaceCommanderState : StartState
{
    /// <summary>
    /// Input gate. It is set true on Enter and after each in-state action, and false otherwise.
    /// </summary>
    private bool instate;

    public override void Enter()
    {
        base.Enter();

        owner.editSnrCtrl.PlaceShow();

        PlacerAddListeners();

        instate = true;
    }

    protected override void AddListeners()
    {
        // ”√Œ™±‡º≠Õ‚π€£¨Õº∆¨“™«–≥…id≤¢÷ÿ–Ã

        owner.editSnrCtrl.factionButton.onClick.AddListener(() => StartCoroutine(IFactionButton()));

        owner.editSnrCtrl.wanderButton.onClick.AddListener(() => StartCoroutine(IWanderButton()));

        owner.editSnrCtrl.endButton.onClick.AddListener(() => StartCoroutine(IEndButton()));
    }

    protected override void RemoveListeners()
    {
        // ”√Œ™±‡º≠Õ‚π€£¨Õº∆¨“™«–≥…id≤¢÷ÿ–Ã

        owner.editSnrCtrl.factionButton.onClick.RemoveAllListeners();

        owner.editSnrCtrl.wanderButton.onClick.RemoveAllListeners();

        owner.editSnrCtrl.endButton.onClick.RemoveAllListeners();
    }

    public override void Exit()
    {
        instate = false;

        base.Exit();
    }

    private void Update()
    {
        // A right click runs the end button's CommonButton.Click and starts IEndButton; the
        // instate check makes a second start in the same frame return at once.
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && instate)
        {
            owner.editSnrCtrl.endButton.GetComponent<CommonButton>().Click();
            StartCoroutine(IEndButton());
        }
    }

    private void PlacerAddListeners()
    {
        for (int i = owner.editSnrCtrl.placers.Count, _i = 0; _i < i; ++_i)
        {
            // Copied on each pass so each lambda captures its own index.
            int order = _i;

            owner.editSnrCtrl.placers[_i].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => StartCoroutine(ISelectPlaceCommander(order)));
        }
    }
   
    private System.Collections.IEnumerator ISelectPlaceCommander(int order)
    {
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new UnityEngine.WaitForSeconds(0.2f);

            owner.editSnrCtrl.SelectPlacer(order);

            instate = true;
        }
    }

    // FACTION
    private System.Collections.IEnumerator IFactionButton()
    {
        if (instate)
        {
            // RemoveListeners is called before leaving; IWanderButton skips it because it stays in
            // this state.
            instate = false;

            RemoveListeners();

            SoundController.Instance.PlaySound("Effect/UI/buttonH");

            yield return new UnityEngine.WaitForSeconds(0.2f);

            owner.ChangeState<StartEditChooseFactionState>();
        }
    }

    // Œﬁº“
    private System.Collections.IEnumerator IWanderButton()
    {
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new UnityEngine.WaitForSeconds(0.2f);

            // selectplacerOrder must index a placer here. The first active commander with the same
            // ccId is set to Idle and its placer is redrawn with Show; nothing changes if no id
            // matches.
            for (int i = owner.activeCommanders.Count, _i = 0; _i < i; ++_i)
            {
                if (owner.activeCommanders[_i].ccId == owner.editSnrCtrl.placers[owner.editSnrCtrl.selectplacerOrder].ccId)
                {
                    owner.activeCommanders[_i].status = (int)GameConst.CCStatus.Idle;

                    owner.editSnrCtrl.placers[owner.editSnrCtrl.selectplacerOrder].Show(owner.activeCommanders[_i]);
                    break;
                }
            }

            // Passes -1 instead of a placer index once the wander change is done.
            owner.editSnrCtrl.SelectPlacer(-1);

            instate = true;
        }
    }

    // END
    private System.Collections.IEnumerator IEndButton()
    {
        if (instate)
        {
            instate = false;

            RemoveListeners();

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new UnityEngine.WaitForSeconds(0.2f);

            owner.ChangeState<StartEditSnrMainState>();
        }
    }
}
