/*
 * Runs the dialogue box. It types text into talkText one character at a time, shows a speaker
 * portrait and name, and switches the box's panels on and off for plain narration, speech,
 * reinforcement choice, blueprint, building and faction-fall reports. Scripted conversations start
 * at Dialogue, which looks up a Dialogue record and passes it to Event, Talk or RoomDialogue. Each
 * of those writes one line and then starts the coroutine for nextId, until a record with nextId of
 * 0 or less closes the box. The button and reinforcement coroutines end with buttons active and
 * listeners cleared, so callers attach click handlers once they finish. The talking flag stops
 * those one-shot coroutines from running over each other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Rewired;

/// <summary>
/// 관련 이벤트 총괄
/// </summary>
public class DialogueController : MonoBehaviour {
    public delegate void TalkCallback();

    public GameObject talkUI;
    public GameObject eventBack;
    public GameObject talkBack;
    public RectTransform reinforcementBack;
    public GameObject bluePrintUI;
    public RectTransform bluePrintPicBack;
    public RectTransform bluePrintIconBack;
    public Text bluePrintText;
    public GameObject buildingBack;
    public ImageController buildingImage;
    public GameObject factionFallBack;
    public PortraitController fallLeaderImage;
    public ImageController fallFlagImage;

    /// <summary>
    /// Used only by ShowSpeaker, which scales it open over 0.2 s and then hides it again.
    /// </summary>
    public RectTransform screen;
    public PortraitController portrait;
    public Text nameText;
    public Text talkText;
    public GameObject arrow;

    /// <summary>
    /// Every method that shows these buttons first clears their onClick listeners, so the handlers
    /// always come from the caller that asked the question.
    /// </summary>
    public Button checkButton;
    public Button okButton;
    public Button cancelButton;
    public Text checkButtonText;
    public Text okButtonText;
    public Text cancelButtonText;

    /// <summary>
    /// Set while a short, button or report coroutine is writing. A call that arrives while it is
    /// true skips its main body, so overlapping requests are dropped rather than queued.
    /// </summary>
    bool talking;

    public EventShow eventShow;

    /// <summary>
    /// The panel that is toggled on and off. reinforcementBack is the container that
    /// SelectReinforcement fills with instantiated fleet buttons.
    /// </summary>
    public GameObject reinforceBack;
    /// <summary>
    /// Rebuilt by SelectReinforcement. Index 0 is refuseButton and index a + 1 holds the button for
    /// fleets[a], which is the numbering that SelectReinforce and selectOrder use.
    /// </summary>
    public List<Button> reinforceButtons = new List<Button>();
    public Button refuseButton;
    public Text refuseButtonText;
    public Text fightAloneText;

    public Text enemyText;
    public Text ourText;
    public Text enemyCount;
    public Text ourCount;

    /// <summary>
    /// Index into reinforceButtons of the current choice; 0 means refuseButton.
    /// </summary>
    public int selectOrder;
    /// <summary>
    /// Callers set enemyPower and ourPower before SelectReinforcement, which prints them.
    /// SelectReinforce adds the chosen fleet's power to ourPower only in the displayed text and
    /// leaves the field unchanged.
    /// </summary>
    public int enemyPower;
    public int ourPower;

    public IEnumerator Dialogue(int id)
    {
        // TalkWriter clears the text too, but only when typing starts, which can be after a
        // portrait or scene animation. Clearing here keeps the previous line off screen during
        // that wait.
        talkText.text = "";

        Dialogue dialogue = Informations.Instance.GetDialogue(id);

        // Records of type 1 are played through eventShow using roomData. Other records go to Event
        // when speaker is 0 and to Talk otherwise. Passing previous 0 means no line came before,
        // so the first Talk line always plays the portrait animation.
        if (dialogue.type == 1)
        {
            yield return StartCoroutine(RoomDialogue(id, dialogue.roomData));
        }
        else
        {
            if (dialogue.speaker == 0)//음성
            {
                yield return StartCoroutine(Event(id, 0));
            }
            else//화자
            {
                yield return StartCoroutine(Talk(id, 0));
            }
        }
    }

    /// <summary>
    /// Writes one narration line on the event panel with no portrait, then follows now.nextId using
    /// the same type and speaker dispatch as Dialogue. It passes its own id as previous, so a
    /// following Talk can tell who spoke last. Each link waits on the next, so the coroutine
    /// started by Dialogue ends only after the last line is confirmed.
    /// </summary>
    public IEnumerator Event(int id, int previous)
    {
        talkUI.SetActive(true);
        Dialogue now = Informations.Instance.GetDialogue(id);

        // Each step sets every panel's state explicitly, because the step before it may have left
        // talkBack, the buttons or a report panel switched on.
        eventBack.SetActive(true);
        talkBack.SetActive(false);
        reinforceBack.SetActive(false);
        bluePrintUI.SetActive(false);
        factionFallBack.SetActive(false);
        checkButton.gameObject.SetActive(false);
        okButton.gameObject.SetActive(false);
        cancelButton.gameObject.SetActive(false);
        buildingBack.SetActive(false);

        yield return StartCoroutine(TalkWriter(LanguageCollect.Instance.GetMenuName(now.dialogue)));
        // A nextId of 0 or below ends the chain and hides the whole dialogue UI. A positive id
        // keeps the box open across the 0.1 s gap before the next line.
        if (now.nextId > 0)
        {
            Dialogue next = Informations.Instance.GetDialogue(now.nextId);

            yield return new WaitForSeconds(0.1f);
            if (next.type == 1)
            {
                yield return StartCoroutine(RoomDialogue(now.nextId, next.roomData));
            }
            else if (next.speaker == 0)
            {
                yield return StartCoroutine(Event(now.nextId, id));

            }
            else
            {
                yield return StartCoroutine(Talk(now.nextId, id));

            }
        }
        else
        {
            talkUI.SetActive(false);
        }
    }

    /// <summary>
    /// The same chain step as Event, but on the talk panel with a speaker portrait and name.
    /// </summary>
    public IEnumerator Talk(int id, int previous)
    {
        talkUI.SetActive(true);
        Dialogue now = Informations.Instance.GetDialogue(id);

        eventBack.SetActive(false);
        talkBack.SetActive(true);
        reinforceBack.SetActive(false);
        bluePrintUI.SetActive(false);
        factionFallBack.SetActive(false);
        checkButton.gameObject.SetActive(false);
        okButton.gameObject.SetActive(false);
        cancelButton.gameObject.SetActive(false);
        buildingBack.SetActive(false);

        // same is true only when the previous line had a real speaker (above 0) equal to this one,
        // for example 7 followed by 7. Then ShowSpeaker is skipped and the portrait and name
        // already on screen stay. After a narration line, or when previous is 0, the animation
        // always plays again.
        bool same = false;

        if (previous != 0)
        {
            Dialogue dialogue = Informations.Instance.GetDialogue(previous);
            if (dialogue.speaker > 0)
            {
                if (dialogue.speaker == now.speaker)
                {
                    same = true;
                }
            }
        }

        if (!same)
        {
            yield return StartCoroutine(ShowSpeaker(now.speaker));

        }

        yield return StartCoroutine(TalkWriter(LanguageCollect.Instance.GetMenuName(now.dialogue)));

        if (now.nextId > 0)
        {
            Dialogue next = Informations.Instance.GetDialogue(now.nextId);

            yield return new WaitForSeconds(0.1f);
            if (next.type == 1)
            {
                yield return StartCoroutine(RoomDialogue(now.nextId, next.roomData));
            }
            else if (next.speaker == 0)
            {
                yield return StartCoroutine(Event(now.nextId, id));

            }
            else
            {
                yield return StartCoroutine(Talk(now.nextId, id));

            }
        }
        else
        {
            talkUI.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the eventShow scene with the first six entries of roomData, so the array needs at
    /// least six, and waits for Show to finish before writing any line. From there the chain stays
    /// in RoomEvent and RoomTalk, which choose the next step by speaker only and not by type. The
    /// last line hides both talkUI and eventShow.
    /// </summary>
    public IEnumerator RoomDialogue(int id, int[] roomData)
    {
        talkUI.SetActive(true);
        eventShow.gameObject.SetActive(true);

        yield return StartCoroutine(eventShow.Show(roomData[0], roomData[1], roomData[2], roomData[3], roomData[4], roomData[5]));

        talkText.text = "";

        Dialogue now = Informations.Instance.GetDialogue(id);

        if (now.speaker == 0)
        {
            yield return StartCoroutine(RoomEvent(id, 0));
        }
        else  
        {
            yield return StartCoroutine(RoomTalk(id, 0));
        }
    }

    public IEnumerator RoomEvent(int id, int previous)
    {
        eventBack.SetActive(true);
        talkBack.SetActive(false);
        reinforceBack.SetActive(false);
        bluePrintUI.SetActive(false);
        factionFallBack.SetActive(false);
        checkButton.gameObject.SetActive(false);
        okButton.gameObject.SetActive(false);
        cancelButton.gameObject.SetActive(false);
        buildingBack.SetActive(false);


        Dialogue now = Informations.Instance.GetDialogue(id);
        yield return StartCoroutine(TalkWriter(LanguageCollect.Instance.GetMenuName(now.dialogue)));

        // Same ending rule as Event, except that closing also deactivates eventShow so the scene
        // leaves the screen with the box.
        if (now.nextId > 0)
        {
            Dialogue next = Informations.Instance.GetDialogue(now.nextId);

            yield return new WaitForSeconds(0.1f);
            if (next.speaker == 0)
            {
                yield return StartCoroutine(RoomEvent(now.nextId, id));
            }
            else
            {
                yield return StartCoroutine(RoomTalk(now.nextId, id));

            }
        }
        else
        {
            talkUI.SetActive(false);
            eventShow.gameObject.SetActive(false);
        }
    }
    IEnumerator RoomTalk(int id, int previous)
    {
        eventBack.SetActive(false);
        talkBack.SetActive(true);
        reinforceBack.SetActive(false);
        factionFallBack.SetActive(false);
        bluePrintUI.SetActive(false); 
        checkButton.gameObject.SetActive(false);
        okButton.gameObject.SetActive(false);
        cancelButton.gameObject.SetActive(false);
        buildingBack.SetActive(false);

        Dialogue now = Informations.Instance.GetDialogue(id);

        bool same = false;

        if (previous != 0)
        {
            Dialogue dialogue = Informations.Instance.GetDialogue(previous);
            if (dialogue.speaker > 0)
            {
                if (dialogue.speaker == now.speaker)
                {
                    same = true;
                }
            }
        }

        // When the speaker changes, eventShow.Speak is started without waiting, so it runs
        // alongside ShowSpeaker's portrait animation. When the speaker is the same there is no
        // portrait animation, so the coroutine waits on Speak alone before typing.
        if (!same)
        {
            StartCoroutine(eventShow.Speak(now.speaker));
            yield return StartCoroutine(ShowSpeaker(now.speaker));

        }
        else
        {
            yield return StartCoroutine(eventShow.Speak(now.speaker));

        }

        yield return StartCoroutine(TalkWriter(LanguageCollect.Instance.GetMenuName(now.dialogue)));

        if (now.nextId > 0)
        {
            Dialogue next = Informations.Instance.GetDialogue(now.nextId);

            yield return new WaitForSeconds(0.1f);
            if (next.speaker == 0)
            {
                yield return StartCoroutine(RoomEvent(now.nextId, id));

            }
            else
            {
                yield return StartCoroutine(RoomTalk(now.nextId, id));

            }
        }
        else
        {
            talkUI.SetActive(false);
            eventShow.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Typewriter shared by the chain and the short coroutines. It appends one character every 0.04
    /// s with a blip sound, so a 25-character line takes at least 1 s. Holding any button on player
    /// 0 after a character shows the whole string at once. It then shows the arrow and returns only
    /// after a fresh press, which is how each chained line waits for the player.
    /// </summary>
    IEnumerator TalkWriter(string dialogue)
    {
        talkText.text = "";
        char[] cc = dialogue.ToCharArray();

        for (int a = 0; a < cc.Length; a++)
        {
            talkText.text += cc[a].ToString();
            yield return new WaitForSeconds(0.04f);
            SoundController.Instance.PlaySound("Effect/WriteSound/HighVoice");
            // The hold check runs after the wait, so at least one character and one sound play
            // even when a button is already down.
            if (ReInput.players.GetPlayer(0).GetAnyButton())
            {
                talkText.text = dialogue;
                break;
            }
        }
        arrow.SetActive(true);

        // Presses in the 0.3 s after the arrow appears are ignored. A button still held from
        // skipping does not count either, because only a new press (GetAnyButtonDown) ends the
        // loop.
        yield return new WaitForSeconds(0.3f);
        while (true)
        {
            if (ReInput.players.GetPlayer(0).GetAnyButtonDown())
            {
                arrow.SetActive(false);
                break;
            }
            yield return 0;
        }
    }

    /// <summary>
    /// If the room scene is visible, it first waits for eventShow.Speak for this commander, even
    /// when talking is already set. The body types the text itself instead of calling TalkWriter,
    /// so there is no confirm press. It ends with ok and cancel active, labelled from
    /// LanguageCollect ids, with no listeners and with talkUI still open.
    /// </summary>
    public IEnumerator TalkTwoButton(int commanderId, string speakText, int okbuttonName, int cancelbuttonName)
    {
        if (eventShow.isActiveAndEnabled)
        {
            yield return StartCoroutine(eventShow.Speak(commanderId));
        }
        if (!talking)
        {
            talkText.text = "";

            talkUI.SetActive(true);
            eventBack.SetActive(false);
            talkBack.SetActive(true);
            reinforceBack.SetActive(false);
            factionFallBack.SetActive(false); 
            bluePrintUI.SetActive(false);
            checkButton.gameObject.SetActive(false);
            okButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            buildingBack.SetActive(false);

            // talking is set only after the layout is reset and cleared once the buttons are live,
            // so another call can follow as soon as this one returns.
            talking = true;
            talkText.text = "";
            yield return StartCoroutine(ShowSpeaker(commanderId));
            talkText.text = "";
            char[] cc = speakText.ToCharArray();
            for (int a = 0; a < cc.Length; a++)
            {
                talkText.text += cc[a].ToString();
                yield return new WaitForSeconds(0.04f);
                SoundController.Instance.PlaySound("Effect/WriteSound/HighVoice");
                if (ReInput.players.GetPlayer(0).GetAnyButton())
                {
                    talkText.text = speakText;
                    break;
                }
            }
            
            okButtonText.text = LanguageCollect.Instance.GetMenuName(okbuttonName);
            cancelButtonText.text = LanguageCollect.Instance.GetMenuName(cancelbuttonName);
             
            // Removing old listeners means a click cannot still run a handler attached for an
            // earlier question.
            okButton.onClick.RemoveAllListeners();
            cancelButton.onClick.RemoveAllListeners();

            okButton.GetComponent<CommonButton>().Enable(true);
            cancelButton.GetComponent<CommonButton>().Enable(true);
            okButton.GetComponent<CommonButton>().ExitDo();
            cancelButton.GetComponent<CommonButton>().ExitDo();

            okButton.gameObject.SetActive(true);
            cancelButton.gameObject.SetActive(true);

            talking = false;
        }
    }

    /// <summary>
    /// Same flow as TalkTwoButton, with the check button shown as well as ok and cancel, each
    /// labelled from its own text id.
    /// </summary>
    public IEnumerator TalkThreeButton(int commanderId, string speakText, int okbuttonName, int checkbuttonName, int cancelbuttonName)
    {
        if (eventShow.isActiveAndEnabled)
        {
            yield return StartCoroutine(eventShow.Speak(commanderId));
        }
        if (!talking)
        {
            talkText.text = "";

            talkUI.SetActive(true);
            eventBack.SetActive(false);
            talkBack.SetActive(true);
            reinforceBack.SetActive(false);
            factionFallBack.SetActive(false);
            bluePrintUI.SetActive(false);
            checkButton.gameObject.SetActive(false);
            okButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            buildingBack.SetActive(false);

            talking = true;
            talkText.text = "";
            yield return StartCoroutine(ShowSpeaker(commanderId));
            talkText.text = "";
            char[] cc = speakText.ToCharArray();
            for (int a = 0; a < cc.Length; a++)
            {
                talkText.text += cc[a].ToString();
                yield return new WaitForSeconds(0.04f);
                SoundController.Instance.PlaySound("Effect/WriteSound/HighVoice");
                if (ReInput.players.GetPlayer(0).GetAnyButton())
                {
                    talkText.text = speakText;
                    break;
                }
            }
            okButtonText.text = LanguageCollect.Instance.GetMenuName(okbuttonName);
            checkButtonText.text = LanguageCollect.Instance.GetMenuName(checkbuttonName);
            cancelButtonText.text = LanguageCollect.Instance.GetMenuName(cancelbuttonName);

            checkButton.onClick.RemoveAllListeners();
            okButton.onClick.RemoveAllListeners();
            cancelButton.onClick.RemoveAllListeners();

            checkButton.GetComponent<CommonButton>().Enable(true);
            okButton.GetComponent<CommonButton>().Enable(true);
            cancelButton.GetComponent<CommonButton>().Enable(true);

            checkButton.GetComponent<CommonButton>().ExitDo();
            okButton.GetComponent<CommonButton>().ExitDo();
            cancelButton.GetComponent<CommonButton>().ExitDo();

            checkButton.gameObject.SetActive(true);
            okButton.gameObject.SetActive(true);
            cancelButton.gameObject.SetActive(true);

            talking = false;
        }
    }
    /// <summary>
    /// Single-button form that leaves only checkButton active. Unlike the two- and three-button
    /// forms, it never waits on eventShow.Speak.
    /// </summary>
    public IEnumerator TalkOneButton(int commanderId, string speakText, int checkButtonName)
    {
        if (!talking)
        {
            talkText.text = "";

            talkUI.SetActive(true);
            eventBack.SetActive(false);
            talkBack.SetActive(true);
            reinforceBack.SetActive(false);
            factionFallBack.SetActive(false);
            bluePrintUI.SetActive(false);
            checkButton.gameObject.SetActive(false);
            okButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            buildingBack.SetActive(false);

            talking = true;

            talkText.text = "";
            yield return StartCoroutine(ShowSpeaker(commanderId));

            talkText.text = "";
            char[] cc = speakText.ToCharArray();
             
            for (int a = 0; a < cc.Length; a++)
            {
                talkText.text += cc[a].ToString();
                yield return new WaitForSeconds(0.04f);
                SoundController.Instance.PlaySound("Effect/WriteSound/HighVoice");
                if (ReInput.players.GetPlayer(0).GetAnyButton())
                {
                    talkText.text = speakText;
                    break;
                }
            }

            checkButtonText.text = LanguageCollect.Instance.GetMenuName(checkButtonName);

            checkButton.onClick.RemoveAllListeners();

            checkButton.GetComponent<CommonButton>().Enable(true);

            checkButton.gameObject.SetActive(true);

            checkButton.GetComponent<CommonButton>().ExitDo();

            talking = false;
        }
    }

    /// <summary>
    /// Writes the speaker's line, then opens the reinforcement panel with one button per fleet and
    /// the enemy and own power totals. It leaves ok, check and cancel active with no listeners.
    /// fleets and distance are read by the same index, so distance needs at least as many entries
    /// as fleets. With fleets null, refuseButton is hidden, reinforceButtons stays empty and
    /// nothing is preselected.
    /// </summary>
    public IEnumerator SelectReinforcement(int commanderId, string speakText, int okbuttonName, int checkbuttonName, int cancelbuttonName, List<Fleet> fleets = null, List<int> distance = null)
    {
        if (!talking)
        {
            talkText.text = "";
             
            talkUI.SetActive(true);
            eventBack.SetActive(false);
            talkBack.SetActive(true);
            reinforceBack.SetActive(false);
            factionFallBack.SetActive(false);
            bluePrintUI.SetActive(false);
            checkButton.gameObject.SetActive(false);
            okButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            buildingBack.SetActive(false);

            // Removes buttons left from an earlier call, walking the children from the end.
            // Destroy takes effect at the end of the frame, long before the new buttons are added
            // after the typing.
            for (int a = reinforcementBack.childCount - 1; a >= 0; a--)
            {
                Destroy(reinforcementBack.GetChild(a).gameObject);
            }
            talking = true;

            talkText.text = "";
            yield return StartCoroutine(ShowSpeaker(commanderId));

            talkText.text = "";
            char[] cc = speakText.ToCharArray();

            for (int a = 0; a < cc.Length; a++)
            {
                talkText.text += cc[a].ToString();
                yield return new WaitForSeconds(0.04f);
                SoundController.Instance.PlaySound("Effect/WriteSound/HighVoice");
                if (ReInput.players.GetPlayer(0).GetAnyButton())
                {
                    talkText.text = speakText;
                    break;
                }
            }
            reinforceButtons = new List<Button>();
            reinforceBack.SetActive(true);
            if (fleets == null)
            {
                refuseButton.gameObject.SetActive(false);
            }
            else
            {
                refuseButton.gameObject.SetActive(true);
                refuseButton.onClick.RemoveAllListeners();
                // refuseButton takes index 0, so each fleet's button lands one index higher than
                // the fleet.
                reinforceButtons.Add(refuseButton);

                for (int a = 0; a < fleets.Count; a++)
                {
                    GameObject instance = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/reinforceButton"));

                    instance.transform.SetParent(reinforcementBack, false);

                    instance.GetComponent<ReinforceButton>().Show(fleets[a], distance[a]);
                    reinforceButtons.Add(instance.GetComponent<Button>());
                }
                // Preselects index 0, the refuse button, which sets ourCount to ourPower alone.
                // The ourCount assignment below writes the same value again.
                SelectReinforce(0);
            }

            enemyCount.text = enemyPower.ToString();
            ourCount.text = ourPower.ToString();


            enemyText.text = LanguageCollect.Instance.GetMenuName(568);
            ourText.text = LanguageCollect.Instance.GetMenuName(567);

            okButtonText.text = LanguageCollect.Instance.GetMenuName(okbuttonName);
            checkButtonText.text = LanguageCollect.Instance.GetMenuName(checkbuttonName);
            cancelButtonText.text = LanguageCollect.Instance.GetMenuName(cancelbuttonName);
            fightAloneText.text = LanguageCollect.Instance.GetMenuName(135);

            checkButton.onClick.RemoveAllListeners();
            okButton.onClick.RemoveAllListeners();
            cancelButton.onClick.RemoveAllListeners();

            checkButton.GetComponent<CommonButton>().Enable(true);
            okButton.GetComponent<CommonButton>().Enable(true);
            cancelButton.GetComponent<CommonButton>().Enable(true);

            checkButton.GetComponent<CommonButton>().ExitDo();
            okButton.GetComponent<CommonButton>().ExitDo();
            cancelButton.GetComponent<CommonButton>().ExitDo();

            checkButton.gameObject.SetActive(true);
            okButton.gameObject.SetActive(true);
            cancelButton.gameObject.SetActive(true);



            talking = false;
        }
    }

    /// <summary>
    /// Marks order as the chosen entry. Index 0 is highlighted through CommonSelectButton and every
    /// other index through ReinforceButton, so only the entry equal to order is selected. It then
    /// shows ourPower plus the chosen fleet's fleetPower. For example, ourPower 120 with a fleet of
    /// 50 at index 2 shows 170, and order 0 shows 120. reinforceButtons must hold at least order +
    /// 1 entries.
    /// </summary>
    public void SelectReinforce(int order)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        selectOrder = order;
        reinforceButtons[0].GetComponent<CommonSelectButton>().Select(order == 0);

        for (int a = 1; a < reinforceButtons.Count; a++)
        {
            int n = a;
            reinforceButtons[a].GetComponent<ReinforceButton>().Select(n == order);
        }

        int val = ourPower;

        if (selectOrder > 0)
        {
            val += reinforceButtons[selectOrder].GetComponent<ReinforceButton>().fleetPower;
        }
        ourCount.text = val.ToString();
    }

    /// <summary>
    /// A single narration line on the event panel, outside the scripted chain. It waits for the
    /// confirm press through TalkWriter and hides talkUI only when isEnd is true, so several calls
    /// in a row can share one open box.
    /// </summary>
    public IEnumerator EventShort(string speakText, bool isEnd)
    {
        if (!talking)
        {
            talkText.text = "";

            talkUI.SetActive(true);
            eventBack.SetActive(true);
            talkBack.SetActive(false);
            reinforceBack.SetActive(false);
            factionFallBack.SetActive(false);
            bluePrintUI.SetActive(false);
            checkButton.gameObject.SetActive(false);
            okButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            buildingBack.SetActive(false);

            talking = true;
            yield return StartCoroutine(TalkWriter(speakText));

            talking = false;
            if (isEnd)
            {
                talkUI.SetActive(false);
            }
        }
    }
    /// <summary>
    /// With only the text argument, C# picks this overload; when one bool is passed, the exact
    /// two-parameter overload above wins. isEnd becomes true if either flag is set.
    /// </summary>
    public IEnumerator EventShort(string speakText, bool speakAuto = false, bool eventText = false) => EventShort(speakText, speakAuto || eventText);

    /// <summary>
    /// Talk-panel form of EventShort. It plays the speaker's portrait animation on every call,
    /// whoever spoke before.
    /// </summary>
    public IEnumerator TalkShort(int speaker, string speakText, bool isEnd)
    {
        if (!talking)
        {
            talkText.text = "";

            talkUI.SetActive(true);
            eventBack.SetActive(false);
            talkBack.SetActive(true);
            reinforceBack.SetActive(false);
            factionFallBack.SetActive(false);
            bluePrintUI.SetActive(false);
            checkButton.gameObject.SetActive(false);
            okButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            buildingBack.SetActive(false);

            talking = true;

            yield return StartCoroutine(ShowSpeaker(speaker));

            yield return StartCoroutine(TalkWriter(speakText));

            talking = false;
            if (isEnd)
            {
                talkUI.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Folds the three flags into isEnd, so any one of them being true closes the box after the
    /// line.
    /// </summary>
    public IEnumerator TalkShort(int speaker, string speakText, bool eventText = false, bool speakAuto = false, bool battleSpeak = false) => TalkShort(speaker, speakText, eventText || speakAuto || battleSpeak);

    /// <summary>
    /// Turns on the eventShow scene and waits for Speak before the talking check, so the scene
    /// animation runs even when the line itself is dropped. isEnd closes both the scene and the
    /// box.
    /// </summary>
    public IEnumerator RoomTalkShort(int speaker, string speakText, bool isEnd = false)
    {
        eventShow.gameObject.SetActive(true);
        yield return StartCoroutine(eventShow.Speak(speaker));
        if (!talking)
        {
            talkText.text = "";

            talkUI.SetActive(true);
            eventBack.SetActive(false);
            talkBack.SetActive(true);
            reinforceBack.SetActive(false);
            factionFallBack.SetActive(false);
            bluePrintUI.SetActive(false);
            checkButton.gameObject.SetActive(false);
            okButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            buildingBack.SetActive(false);

            talking = true;

            yield return StartCoroutine(ShowSpeaker(speaker));

            yield return StartCoroutine(TalkWriter(speakText));

            talking = false;
            if (isEnd)
            {
                eventShow.gameObject.SetActive(false);
                talkUI.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opens screen by scaling its x from 0 to 1 over 0.2 s with the portrait hidden. It then shows
    /// the commander's portrait and localized name and hides screen again. The 0.2 s wait matches
    /// the ScaleTo duration, so callers that yield on this start typing only once the portrait is
    /// visible.
    /// </summary>
    IEnumerator ShowSpeaker(int id)
    {
        Commander commander = Informations.Instance.GetCommander(id);
        nameText.text = "";
        screen.gameObject.SetActive(true);
        portrait.gameObject.SetActive(false);
        screen.localScale = new Vector3(0f, 1, 1);
        screen.ScaleTo(new Vector3(1f, 1f, 1f), 0.2f);

        yield return new WaitForSeconds(0.2f);
        portrait.gameObject.SetActive(true);
        portrait.Show(commander.portrait, false);

         screen.gameObject.SetActive(false);
         nameText.text = LanguageCollect.Instance.GetMenuName(commander.name);
    }
    /// <summary>
    /// Reports a unit type. It clears both holders and loads prefabs named after
    /// unitTypeData.model; model 3, for instance, loads unitPicture3 and unitIcon3. Their _SwapTex
    /// is set to the texture for the player's faction colorStyle. It then writes the line, waits
    /// for the confirm press and hides talkUI, so unlike the button forms it returns with the box
    /// closed.
    /// </summary>
    public IEnumerator ReportBlueprint(int speaker, int blueprint, string speaking)
    {
        if (!talking)
        {
            talkText.text = "";

            talkUI.SetActive(true);
            eventBack.SetActive(false);
            talkBack.SetActive(true);
            reinforceBack.SetActive(false);
            bluePrintUI.SetActive(true);
            factionFallBack.SetActive(false);
            checkButton.gameObject.SetActive(false);
            okButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            buildingBack.SetActive(false);
            for (int a = bluePrintPicBack.childCount - 1; a >= 0; a--)
            {
                Destroy(bluePrintPicBack.GetChild(a).gameObject);
            }

            for (int a = bluePrintIconBack.childCount - 1; a >= 0; a--)
            {
                Destroy(bluePrintIconBack.GetChild(a).gameObject);
            }

            UnitTypeData unitTypeData = Informations.Instance.GetUnitTypeData(blueprint);

            Faction faction = Informations.Instance.GetFaction(Controller.playFaction);

            bluePrintText.text = LanguageCollect.Instance.GetMenuName(unitTypeData.name);

            GameObject unit = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitPicture/unitPicture" + unitTypeData.model));
            unit.transform.SetParent(bluePrintPicBack, false);

            unit.GetComponent<Image>().material.SetTexture("_SwapTex", Informations.factionTextures[faction.colorStyle]);

            unit = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unitTypeData.model));
            unit.transform.SetParent(bluePrintIconBack, false);

            unit.GetComponent<Image>().material.SetTexture("_SwapTex", Informations.factionTextures[faction.colorStyle]);
            talking = true;

            yield return StartCoroutine(ShowSpeaker(speaker));

            yield return StartCoroutine(TalkWriter(speaking));

            talking = false;
            talkUI.SetActive(false);
        }
    }

    /// <summary>
    /// Same pattern as ReportBlueprint, using the building's picture. buildingBack is switched off
    /// again before the box closes.
    /// </summary>
    public IEnumerator ReportBuilding(int speaker, int buildingId, string speaking)
    {
        if (!talking)
        {
            talkText.text = "";

            talkUI.SetActive(true);
            eventBack.SetActive(false);
            talkBack.SetActive(true);
            reinforceBack.SetActive(false);
            bluePrintUI.SetActive(false);
            buildingBack.SetActive(true);
            factionFallBack.SetActive(false);
            checkButton.gameObject.SetActive(false);
            okButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);

            Building building = Informations.Instance.GetBuilding(buildingId);
            buildingImage.Show(building.picture);

            talking = true;

            yield return StartCoroutine(ShowSpeaker(speaker));

            yield return StartCoroutine(TalkWriter(speaking));

            talking = false;
            buildingBack.SetActive(false);

            talkUI.SetActive(false);
        }
    }

    /// <summary>
    /// Narration with no speaker animation. The leader portrait and flag panel is shown only when
    /// the faction's leader id is not 0; otherwise only the text appears. The panel and the box are
    /// both hidden once the player confirms.
    /// </summary>
    public IEnumerator ReportFactionFall(int factionId, string speaking)
    {
        if (!talking)
        {
            talkText.text = "";

            talkUI.SetActive(true);
            eventBack.SetActive(true);
            talkBack.SetActive(false);
            reinforceBack.SetActive(false);
            bluePrintUI.SetActive(false);
            buildingBack.SetActive(false);
            checkButton.gameObject.SetActive(false);
            okButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            Faction faction = Informations.Instance.GetFaction(factionId);

            if (faction.leader != 0)
            {
                factionFallBack.SetActive(true);
                fallLeaderImage.Show(Informations.Instance.GetCommander(faction.leader).portrait, false);
                fallFlagImage.Show(faction.factionFlag);
            }
            else
            {
                factionFallBack.SetActive(false);
            }

            talking = true;

            yield return StartCoroutine(TalkWriter(speaking));

            talking = false;
            factionFallBack.SetActive(false);
            talkUI.SetActive(false);
        }
    }
}
