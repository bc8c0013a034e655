/*
 * Drives the planet picker of the faction editor. Enter shows the planet panel and gives each
 * planet button a click handler bound to its index. OK, cancel or a right click returns to the
 * faction main state. Every handler checks and clears instate before its 0.2 s sound delay, so
 * input that arrives while one action is running is dropped.
 */
using UnityEngine;
using System.Collections;

// “≥√Ê£∫—°‘Ò–««Ú
public class StartEditChoosePlanetState : StartState
{
    /// <summary>
    /// Input gate. It is true only while the state accepts input; Exit and each running coroutine
    /// set it false.
    /// </summary>
    private bool instate;

    public override void Enter()
    {
        base.Enter();

        owner.editSnrCtrl.PlanetShow();

        PlanetAddListeners();

        instate = true;
    }

    protected override void AddListeners()
    {
        // ”√Œ™±‡º≠Õ‚π€£¨Õº∆¨“™«–≥…id≤¢÷ÿ–Ã

        owner.editSnrCtrl.planetOKButton.onClick.AddListener(() => StartCoroutine(IOKButton()));

        owner.editSnrCtrl.planetCancelButton.onClick.AddListener(() => StartCoroutine(IBackButton()));
    }

    protected override void RemoveListeners()
    {
        // ”√Œ™±‡º≠Õ‚π€£¨Õº∆¨“™«–≥…id≤¢÷ÿ–Ã

        owner.editSnrCtrl.planetOKButton.onClick.RemoveAllListeners();

        owner.editSnrCtrl.planetCancelButton.onClick.RemoveAllListeners();
    }

    public override void Exit()
    {
        instate = false;

        base.Exit();
    }

    private void Update()
    {
        // A second start of IBackButton in the same frame returns at once, because the first run
        // clears instate before its first yield.
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && instate)
        {
            owner.editSnrCtrl.planetCancelButton.GetComponent<CommonButton>().Click();
            StartCoroutine(IBackButton());
        }
    }

    private void PlanetAddListeners()
    {
        for (int i = owner.editSnrCtrl.planetButtons.Count, _i = 0; _i < i; ++_i)
        {
            // Copied on each pass so each lambda captures its own index; capturing _i would make
            // every button report the final count.
            int order = _i;

            owner.editSnrCtrl.planetButtons[_i].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => StartCoroutine(ISelectPlanet(order)));
        }
    }

    private IEnumerator ISelectPlanet(int order)
    {
        if (instate)
        {
            instate = false;

            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            yield return new WaitForSeconds(0.2f);

            owner.editSnrCtrl.SelectPlanet(order);

            instate = true;
        }
    }

    // OK
    private IEnumerator IOKButton()
    {
        if (instate)
        {
            instate = false;

            RemoveListeners();

            SoundController.Instance.PlaySound("Effect/UI/buttonH");

            // The planet choice is committed before the delay; the cancel path never calls
            // SetPlanet.
            owner.editSnrCtrl.SetPlanet();

            yield return new WaitForSeconds(0.2f);

            // Destroys every child of planetButtonBack, walking from the last index down to 0,
            // before the state changes; both exit paths do this.
            for (int i = owner.editSnrCtrl.planetButtonBack.childCount - 1; i >= 0; --i)
            {
                GameObject.Destroy(owner.editSnrCtrl.planetButtonBack.GetChild(i).gameObject);
            }

            owner.ChangeState<StartEditFactionMainState>();
        }
    }

    // BACK
    private IEnumerator IBackButton()
    {
        if (instate)
        {
            instate = false;

            RemoveListeners();

            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");

            yield return new WaitForSeconds(0.2f);

            for (int i = owner.editSnrCtrl.planetButtonBack.childCount - 1; i >= 0; --i)
            {
                GameObject.Destroy(owner.editSnrCtrl.planetButtonBack.GetChild(i).gameObject);
            }

            owner.ChangeState<StartEditFactionMainState>();
        }
    }
}
