/*
 * Fills a view-only panel describing one fleet: its localized labels, fixed help tips, the
 * commander's rank, portrait, stars, stats and traits, the unit grid, and fleet figures such as
 * upkeep and status. Show runs SetText, SetTipData, ShowCommander and ShowFleet in that order. The
 * panel keeps no state between calls, and each call destroys and rebuilds its star, unit and
 * status children. The fleet may belong to any faction, not just the player's; other factions see
 * different figures and tips.
 */
using UnityEngine;
using UnityEngine.UI;

public class FleetInfoController : MonoBehaviour
{
  public Text menuTitle; // 소속함대
  public Text storyTitle; // 활약
  public Text level; //등급
  public Text next; //승진
  public Text need; //까지
  public Text militaryText; //무력
  public Text intellectText; //지식
  public Text adminText; //행정
  public Text talentText; // 타고난
  public Text strategyText; // 전략
  public Text tacticsText; // 전술
  public Text skillchipText; // 스킬칩
  public Text unitListText; // 유닛 목록
  public Text leadText; //통솔
  public Text demoText; // 해체
  public Text movement; // 이동력
  public Text upkeep; // 유지비

  public Text supplyRate; // 보급률
  public Text breeding; // 물량 생산
  public Text assaultText; // 물량(부동산 내구도 피해량)
  public Text bombingText; // 폭격(부동산 피해량)
  public Text nulearTitle; // 핵무기
  public Text plagueTitle; // 생화학무기 (원정군 5.0)

  public Text statusTitle; // 상태(원정군 5.0)
  public Text backText; // 뒤로

  public GameObject rank;
  public Text rankName; // 대위(승진까지 4)
  public ImageController flag; // 함대 국가 이미지
  public PortraitController portrait; // 함대 지휘관 이미지
  public Text storyText; // 함대 지휘관 스토리
  public Text commanderName; // 함대 지휘관 이름

  public RectTransform starBack;
  public Text needCount; // 64
  public Text militaryCount;
  public Text intellectCount;
  public Text adminCount;
  public Text talentName; // 영웅의 탱고?
  public Text strategyName; // 하이라인 전략
  public Text tacticsName; // 총력전 전술

  public Button skillchipButton;

  //아래의 유닛리스트
  public GameObject unitPanel;
  public RectTransform[] unitBacks;

  public Text leadCount;

  public RectTransform statusPanel; //(원정군 5.0 상태창 )

  public Button backButton;

  public Text movementCount; // 7
  public Text upkeepCount; // 44
  public Text supplyRateCount; // 100%
  public Text breedingCount;
  public Text assaultCount; // 95
  public Text bombingCount; // 6
  public Image creditIcon;

  public GameObject tipBack;
  public Text tipText;

  //유지비
  public ImageController upkeepIconCtrl;

  /// <summary>
  /// SetText must run before ShowFleet, because it sets demoText's label and ShowFleet then hides
  /// that label.
  /// </summary>
  public void Show(Fleet fleet)
  {
    SetText();
    SetTipData();
    ShowCommander(fleet);
    ShowFleet(fleet);
  }

  /// <summary>
  /// Sets help tips that do not depend on the fleet; per-fleet tips are set in ShowCommander and
  /// ShowFleet.
  /// </summary>
  private void SetTipData()
  {
    leadText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3797));//통솔
    level.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3755));//등급
    militaryText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3752));//무력
    intellectText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3754));//지식
    adminText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3753));//행정
    movement.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3803));//이동
    supplyRate.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3805));//보급
    breeding.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3806));//생산
    skillchipButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3807));//스킬칩
    backButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3808));//뒤로
    assaultText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3766));//물량
    bombingText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3767));//폭격
    nulearTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3793));//핵무기
    plagueTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3794));//생화학무기
    creditIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3911));//신용도
  }


  private void SetText()
  {
    //메뉴 제목들 셋팅
    menuTitle.text = LanguageCollect.Instance.GetMenuName(240); //"소속함대"
    storyTitle.text = LanguageCollect.Instance.GetMenuName(241); //"활약"
    level.text = LanguageCollect.Instance.GetMenuName(245); //"등급"
    next.text = LanguageCollect.Instance.GetMenuName(246); //"승진"
    need.text = LanguageCollect.Instance.GetMenuName(247); //"까지"
    militaryText.text = LanguageCollect.Instance.GetMenuName(242); //"무력"
    intellectText.text = LanguageCollect.Instance.GetMenuName(243); //"지식"
    adminText.text = LanguageCollect.Instance.GetMenuName(244); //"행정"
    talentText.text = LanguageCollect.Instance.GetMenuName(248); //"타고난"
    strategyText.text = LanguageCollect.Instance.GetMenuName(249); //"전략"
    tacticsText.text = LanguageCollect.Instance.GetMenuName(250); //"전술"
    skillchipText.text = LanguageCollect.Instance.GetMenuName(251); //"스킬칩"
    unitListText.text = LanguageCollect.Instance.GetMenuName(253); //"유닛 목록"
    leadText.text = LanguageCollect.Instance.GetMenuName(254); //"통솔"
    demoText.text = LanguageCollect.Instance.GetMenuName(3303); //"해체"

    movement.text = LanguageCollect.Instance.GetMenuName(255); //"이동력"
    upkeep.text = LanguageCollect.Instance.GetMenuName(256); //"유지비"
    supplyRate.text = LanguageCollect.Instance.GetMenuName(257); //"보급률"
    assaultText.text = LanguageCollect.Instance.GetMenuName(259); //"물량"
    bombingText.text = LanguageCollect.Instance.GetMenuName(258); //"폭격"
    nulearTitle.text = LanguageCollect.Instance.GetMenuName(260); //"핵무기"
    plagueTitle.text = LanguageCollect.Instance.GetMenuName(261); //"생화학무기"
    statusTitle.text = LanguageCollect.Instance.GetMenuName(214); //"상태"
    breeding.text = LanguageCollect.Instance.GetMenuName(252); //"물량 생산"
    backText.text = LanguageCollect.Instance.GetMenuName(11); //"뒤로"
  }

  /// <summary>
  /// The rank row appears only when GetRank returns 0 or more, and that same order is used to look
  /// up the rank name and its tip.
  /// </summary>
  private void ShowCommander(Fleet fleet)
  {
    Commander commander = Informations.Instance.GetCommander(fleet.commander);
    Faction faction = Informations.Instance.GetFaction(fleet.faction);

    if (commander.GetRank() >= 0)
    {
      rank.SetActive(true);
      int order = commander.GetRank();
      rankName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetRank(order).name);
      rankName.GetComponent<HoverTipController>().SetData(TipType.Rank, order);
    }
    else
    {
      rank.SetActive(false);
    }

    flag.Show(faction.factionFlag);
    flag.GetComponent<HoverTipController>().SetData(TipType.Faction, fleet.faction);
    portrait.Show(commander.portrait, false);

    // An info value of 0 means the commander has no story, so menu entry 1 is shown in its place.
    if (commander.info == 0)
    {
      storyText.text = LanguageCollect.Instance.GetMenuName(1); //-
    }
    else
    {
      storyText.text = LanguageCollect.Instance.GetMenuName(commander.info);
    }

    commanderName.text = LanguageCollect.Instance.GetMenuName(commander.name);

    for (int i = starBack.childCount - 1; i >= 0; i--)
    {
      Destroy(starBack.GetChild(i).gameObject);
    }
    // The cap of 10 is written into the commander object itself, not just the display. It also
    // keeps the prefab name within star0 to star10.
    if (commander.star > 10)
    {
      commander.star = 10;
    }
    GameObject star = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Star/star" + commander.star));
    star.transform.SetParent(starBack, false);

    // Shows the experience still needed for the next star. Example: a table entry of 100 and exp
    // of 36 shows 64. At 10 stars there is no next step, so the count is replaced.
    if (commander.star < 10)
    {
      needCount.text = (Informations.commanderStarTable[commander.star]-commander.exp).ToString();
    }
    else
    {
      needCount.text = "--";
    }


    militaryCount.text = commander.Military.ToString();
    intellectCount.text = commander.Intellect.ToString();
    adminCount.text = commander.Admin.ToString();
    // A trait id of 0 means none: menu entry 2 is shown and the tip is set to TipType.None. The
    // same rule applies to strategy and tactics below.
    if (commander.talent == 0)
    {
      talentName.text = LanguageCollect.Instance.GetMenuName(2);
      talentName.GetComponent<HoverTipController>().SetData(TipType.None);
    }
    else
    {
      talentName.text = "" + LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(commander.talent).name);
      talentName.GetComponent<HoverTipController>().SetData(TipType.Talent, commander.talent);
    }

    if (commander.strategy == 0)
    {
      strategyName.text = LanguageCollect.Instance.GetMenuName(2);
      strategyName.GetComponent<HoverTipController>().SetData(TipType.None);
    }
    else
    {
      strategyName.text = "" + LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderStrategy(commander.strategy).name);
      strategyName.GetComponent<HoverTipController>().SetData(TipType.Strategy, commander.strategy);
    }

    if (commander.tactics == 0)
    {
      tacticsName.text = LanguageCollect.Instance.GetMenuName(2);
      tacticsName.GetComponent<HoverTipController>().SetData(TipType.None);
    }
    else
    {
      tacticsName.text = "" + LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTactics(commander.tactics).name);
      tacticsName.GetComponent<HoverTipController>().SetData(TipType.Tactics, commander.tactics);
    }

    // Rebel factions lose the skill chip button, and each case picks its own help text. ShowTip
    // only shows that text when help is turned on.
    if(faction.factionStatus == FactionStatus.Rebel)
    {
      skillchipButton.gameObject.SetActive(false);
      ShowTip(4034);
    }
    else
    {
      skillchipButton.gameObject.SetActive(true);
      ShowTip(4035);
    }
  }
  /// <summary>
  /// Uses the same 15-slot layout as the garage's fleet grid, so unitBacks needs 15 entries. No
  /// buttons are stored here, so these slots cannot be selected.
  /// </summary>
  private void ShowFleet(Fleet fleet)
  {
    Faction faction = Informations.Instance.GetFaction(fleet.faction);
    Commander commander = Informations.Instance.GetCommander(fleet.commander);

    leadCount.text = fleet.TotalCost + " / " + commander.Military;

    demoText.gameObject.SetActive(false);
    unitPanel.gameObject.SetActive(true);
    for (int i = 0; i < 15; i++)
    {
      if (i < commander.FleetLimit)
      {
        unitBacks[i].gameObject.SetActive(true);
        for (int j = unitBacks[i].childCount - 1; j >= 0; j--)
        {
          Destroy(unitBacks[i].GetChild(j).gameObject);
        }
        if (fleet.units.Count > i)
        {
          GameObject unitButton = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/unitButton"));
          unitButton.transform.SetParent(unitBacks[i], false);
          int num = i;
          unitButton.GetComponent<UnitIconButton>().Show(fleet.units[num], false);
          unitButton.GetComponent<HoverTipController>().SetData(TipType.UnitData, fleet.units[num]);
        }
      }
      else
      {
        unitBacks[i].gameObject.SetActive(false);
      }
    }

    movementCount.text = fleet.Move.ToString();
    int upKeep = fleet.TotalUpKeep;

    //다른 국가인 경우 수치 2배
    if(fleet.faction != Controller.playFaction)
    {
      upKeep *= 2;
    }
    upkeepCount.text = upKeep.ToString();
    supplyRateCount.text = fleet.SupplyRate + "%";
    assaultCount.text = fleet.TotalAssault.ToString();
    bombingCount.text = fleet.TotalBombing.ToString();
    nulearTitle.gameObject.SetActive(fleet.Nuclear);
    plagueTitle.gameObject.SetActive(fleet.Plague);

    for (int i = statusPanel.childCount - 1; i >= 0; i--)
    {
      Destroy(statusPanel.GetChild(i).gameObject);
    }
    // The panel grows only for two or more statuses: 3 statuses give a height of 3*20+40 = 100.
    // With 0 or 1 status the panel keeps its current height.
    if (fleet.status.Count > 1)
    {
      statusPanel.sizeDelta = new Vector2(126, fleet.status.Count * 20 + 40);
    }
    // An empty status list still shows a single entry, built with id 0.
    if (fleet.status.Count == 0)
    {
      GameObject textObj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/statusName"));
      textObj.transform.SetParent(statusPanel, false);
      textObj.GetComponent<FleetStatusName>().SetName(0);
    }
    else
    {
      for (int i = 0; i < fleet.status.Count; i++)
      {
        // Each stored status value is looked up as a record, and that record's id is what gets
        // displayed.
        FleetStatus fleetStatus = Informations.Instance.GetFleetStatus(fleet.status[i]);

        GameObject textObj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/statusName"));
        textObj.transform.SetParent(statusPanel, false);
        textObj.GetComponent<FleetStatusName>().SetName(fleetStatus.id);
      }
    }

    // The breeding row is hidden when the commander's breeding is 0 or less, but its count text is
    // still written.
    breeding.gameObject.SetActive(commander.breeding > 0);
    breedingCount.text = commander.breeding.ToString();

    // Rebel factions get a different upkeep tip and icon index 2 in place of 1.
    if (faction.factionStatus == FactionStatus.Rebel)
    {
      upkeep.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5917));
      upkeepIconCtrl.Show(2);
    }
    else
    {
      upkeep.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3804));
      upkeepIconCtrl.Show(1);
    }
  }

  /// <summary>
  /// Shows the tip box only when Controller.needHelp is set. Otherwise tipBack is left as it is,
  /// not hidden.
  /// </summary>
  public void ShowTip(int textId)
  {
    if (Controller.needHelp)
    {
      tipBack.SetActive(true);
      tipText.text = LanguageCollect.Instance.GetMenuName(textId);
    }
  }
}
