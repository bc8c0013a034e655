/*
 * Holds the game's global state as static fields with no instances: campaign progress (month,
 * teaching steps, mission and history flags, dialogue records, ark and economy values) followed by
 * player settings such as language, resolution and volumes. Each field starts at the value shown
 * when the class is first used, and code anywhere reads and writes these fields directly. Year is
 * the only derived member; it turns the month counter into a calendar year using
 * Informations.beginYear.
 */
using System;
using UnityEngine;

/// <summary>
/// Settings (saved in config.cg2) and the state of the running campaign (saved with the game).
/// </summary>
public static class Controller
{
    // Campaign
    public static int playFaction;
    public static int actingFaction;
    /// <summary>
    /// A running month counter with no upper limit here; the start value 25 gives Year = beginYear
    /// + 2, since 25 / 12 = 2 with remainder 1.
    /// </summary>
    public static int month = 25;
    public static bool teaching;
    public static int teachStep;
    public static bool teachStepSuccess;
    public static bool missionSuccess;
    public static int missionCount;
    /// <summary>
    /// 128 flags each, so any id used to index these arrays must lie in 0..127.
    /// </summary>
    public static bool[] battleConversationFriendRecord = new bool[128];
    public static bool[] battleConversationEnemyRecord = new bool[128];
    public static bool isBeginning;
    public static bool[] historyEvents = new bool[128];
    public static int imperialFoe;
    public static bool isPrincessWandering;
    public static int alienDirection = 1;
    public static bool blackDragonDead;
    public static int suppliesSellingRate = 100;
    public static bool isAutoUpgrate;
    public static bool isAlienInvasion = true;
    public static int arkPlanet;
    public static int arkLeavingMonth;
    public static int arkKnowledge;
    public static bool isArkKnowledgeSellOut;
    public static int arkBlueprint;
    public static bool isArkBlueprintSellOut;
    public static int arkSkillchip;
    public static bool isArkSkillchipSellOut;
    public static int playerEconomicsLevel = 1;
    public static int AIEconomicsLevel = 1;

    // Settings
    public static bool checkLanguage;
    public static string languageSelect = "EN";
    public static bool needHelp = true;
    public static int quickSaveSlot = 1;
    public static bool showfightAnim = true;
    public static bool isStrategyGridView = true;
    public static bool isBattleGridView = true;
    public static int videoResolutionX = 1920;
    public static int videoResolutionY = 1080;
    public static bool isfullScreen = true;
    public static float musicVolumn = 1f;
    public static float soundVolumn = 1f;
    /// <summary>
    /// Sized from the Informations counts when Controller's static fields are initialised; the
    /// arrays keep that length afterwards.
    /// </summary>
    public static bool[] commanderCollections = new bool[Informations.commanderCollectionCount];
    public static bool[] unitCollections = new bool[Informations.unitCollectionCount];
    public static bool[] eventCollections = new bool[Informations.eventCollectionCount];

    /// <summary>
    /// The calendar year of the current month; month % 12 == 0 is December of the year before.
    /// </summary>
    public static int Year
    {
        get
        {
            // Integer division groups months 12k+1 through 12k+12 into one year. For example,
            // month 24 gives 24 / 12 = 2 with remainder 0, so the year is lowered to beginYear +
            // 1, the same year as month 13. Month 25 gives beginYear + 2.
            int year = month / 12 + Informations.beginYear;
            if (month % 12 == 0)
            {
                year--;
            }
            return year;
        }
    }
}
