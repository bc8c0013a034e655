/*
 * Fills one save-slot card from the file savedata{slotId}.cg2, read with an Easy Save 2 reader. A
 * slot with no file, or with no PlayFaction tag, shows the no-data view with a different message
 * for each case. A save with a PlayerName tag already holds a summary (name, leader, flag, planet
 * and unit counts) that is copied straight into the card. Otherwise the card is rebuilt from
 * per-faction tags, or from the static faction table, and the planets and units are counted by
 * scanning every planet and fleet tag. Both branches show the save's real-world time and convert
 * the stored month count into an in-game year and month.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveSlotController : MonoBehaviour
{        
    public PortraitController portraitCtrl;
    public ImageController flagCtrl;
    public Text slotNumText;
    public Text factionName;
    public Text historyTimeCount;
    public Text realTimeCount;

    public Text planetText;
    public Text planetCount;

    public Text unitText;
    public Text unitCount;
    
    public Text nodataText;
    public Text quickText;

    public GameObject quick;

    public GameObject hasData;
    public GameObject noData;

    /// <summary>
    /// Slot 0 gets the combined two-line label and never shows the quick marker. Numbered slots
    /// show their number, plus the marker when they are Controller.quickSaveSlot.
    /// </summary>
    public void Show(int slotId)
    {
        if(slotId==0)
        {
            slotNumText.text=LanguageCollect.Instance.GetMenuName(50)+"\r\n"+LanguageCollect.Instance.GetMenuName(51);
            quick.gameObject.SetActive(false);
        }
        else
        {
            slotNumText.text=slotId.ToString();
            quick.gameObject.SetActive(slotId==Controller.quickSaveSlot);
        }
        
        planetText.text=LanguageCollect.Instance.GetMenuName(19);
        unitText.text=LanguageCollect.Instance.GetMenuName(49);
        quickText.text=LanguageCollect.Instance.GetMenuName(5945);


        // The existence check uses the full persistent path, while the reader is opened by file
        // name alone.
        string DataName="savedata"+slotId+".cg2";
        if(!System.IO.File.Exists(Application.persistentDataPath+"/"+DataName))
        {
            hasData.SetActive(false);
            noData.SetActive(true);
            nodataText.text=LanguageCollect.Instance.GetMenuName(1);
        }
        else
        {
            using(ES2Reader reader=ES2Reader.Create(DataName))
            {
                //获取当前存档方，是否为已开局的存档
                if(!reader.TagExists("PlayFaction"))
                {
                    // A file without this tag is shown as empty, with message 3935 instead of
                    // message 1.
                    hasData.SetActive(false);
                    noData.SetActive(true);
                    nodataText.text=LanguageCollect.Instance.GetMenuName(3935);
                }
                else
                {
                    //获取当前现实时间
                    if(reader.TagExists("PlayerName"))
                    {
                        // This branch shows the stored planet and unit totals directly, without
                        // scanning planets or fleets.
                        hasData.SetActive(true);
                        noData.SetActive(false);
                        int year=reader.Read<int>("RealYear");
                        int month=reader.Read<int>("RealMonth");
                        int day=reader.Read<int>("RealDay");
                        int hour=reader.Read<int>("RealHour");
                        int minute=reader.Read<int>("RealMinute");

                        
                        realTimeCount.text=hour+":"+minute+"  "+year+"/"+month+"/"+day;

                        //第一人称玩家
                        string playerName=reader.Read<string>("PlayerName");
                        // These are stored ids passed to the portrait and flag controllers. The
                        // player name, by contrast, is displayed as raw text.
                        int playerLeader=reader.Read<int>("PlayerLeader");
                        int playerFlag=reader.Read<int>("PlayerFlag");
                        int playerPlanet=reader.Read<int>("PlayerPlanet");
                        int playerUnit=reader.Read<int>("PlayerUnit");

                        portraitCtrl.Show(playerLeader,true);
                        flagCtrl.Show(playerFlag);
                        factionName.text=playerName;
                        planetCount.text=playerPlanet.ToString();
                        unitCount.text=playerUnit.ToString();


                        //获取历史开局时间
                        int j=reader.Read<int>("playMonth");
                        // Converts the month count so that month 12 stays in the same year. For
                        // example, playMonth 12 gives 1 + beginYear with remainder 0, which
                        // becomes month 12 of beginYear; playMonth 13 gives month 1 of beginYear +
                        // 1.
                        int year1=j/12+Informations.beginYear;
	                    j%=12;
	                    if(j==0)
	                    {
		                    j=12;
		                    year1--;
	                    }				
                        historyTimeCount.text=LanguageCollect.Instance.GetMenuName(47,year1.ToString(),j.ToString());


                    }
                    else
                    {
                        // Older-style data: the display is built from the faction index stored in
                        // PlayFaction.
                        hasData.SetActive(true);
                        noData.SetActive(false);
                        int playFaction=reader.Read<int>("PlayFaction");
                        
                        int name=1;
                        int portrait=1;
                        int flag=1;
                        //势力名称
                        if(reader.TagExists("Faction"+playFaction+"Name"))
                        {
                            // Per-faction tags in the save take priority over the static table.
                            // The leader is an id resolved to a portrait through Informations.
                            name=reader.Read<int>("Faction"+playFaction+"Name");
                            int leader=reader.Read<int>("Faction"+playFaction+"Leader");
                            portrait=Informations.Instance.GetCommander(leader).portrait;
                            flag=reader.Read<int>("Faction"+playFaction+"Flag");
                        }
                        else
                        {
                            // Fallback when the save has no name tag for this faction: the
                            // defaults come from the static faction table.
                            Faction fa=Informations.Instance.GetFaction(playFaction);
                            name=fa.name;
                            portrait=Informations.Instance.GetCommander(fa.leader).portrait;
                            flag=fa.factionFlag;
                        }
                        portraitCtrl.Show(portrait,true);
                        flagCtrl.Show(flag);
                        // In this branch the name is a menu id that needs translating, unlike
                        // PlayerName in the other branch.
                        factionName.text=LanguageCollect.Instance.GetMenuName(name);

                        //获取当前现实时间
                        int year=reader.Read<int>("RealYear");
                        int month=reader.Read<int>("RealMonth");
                        int day=reader.Read<int>("RealDay");
                        int hour=reader.Read<int>("RealHour");
                        int minute=reader.Read<int>("RealMinute");
                        
                        realTimeCount.text=hour+":"+minute+"  "+year+"/"+month+"/"+day;

                        //获取历史开局时间
                        int i=reader.Read<int>("playMonth");
                        // Same month-to-year conversion as in the PlayerName branch.
                        int year1=i/12+Informations.beginYear;
	                    i%=12;
	                    if(i==0)
	                    {
		                    i=12;
		                    year1--;
	                    }				
                        historyTimeCount.text=LanguageCollect.Instance.GetMenuName(47,year1.ToString(),i.ToString());

                        //获取当前势力军队附属行星
                        int count=0;
                        // Counts planets 1..planetNum whose stored owner equals the player's
                        // faction.
                        for(int j=1;j<=Informations.planetNum;j++)
                        {
                            int blank=reader.Read<int>("Planet"+j+"Faction");
                            if(blank==playFaction)
                            {
                                count++;
                            }
                        }
                        planetCount.text=count.ToString();

                        count=0;
                        //获取当前势力指挥官及部队数量
                        for(int j=1;j<=Informations.commanderNum;j++)
                        {
                            // A fleet counts only if it has a commander (id > 0), belongs to the
                            // player's faction and has Lost equal to 0. It adds one for itself.
                            int blank=reader.Read<int>("Fleet"+j+"Commander");
                            if(blank>0&&reader.Read<int>("Fleet"+j+"Faction")==playFaction&&reader.Read<int>("Fleet"+j+"Lost")==0)
                            {
                                count++;
                                // Each of the nine unit cells adds one when its first element is
                                // positive. A fleet with three filled cells therefore adds 4 to
                                // the total.
                                for(int k=1;k<=9;k++)
                                {
					                int[] cell=reader.ReadArray<int>("Fleet"+j+"Unit"+k);
                                    if(cell[0]>0)count++;
                                }
                            }

                        }
                        unitCount.text=count.ToString();
                    }
                }
            }
        }
    }
}
