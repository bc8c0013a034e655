/*
 * Saves and restores three kinds of data in tagged ES2 files: player settings in config.cg2, the
 * whole running game in numbered savedataN.cg2 slots, and twenty custom commander templates in
 * customCommander.cg2. Each save method opens a writer, writes every value under a string tag and
 * then calls Save. Each load method first checks that the file exists under
 * Application.persistentDataPath, then reads the same tags back into the static Controller fields
 * and the Informations singleton. The tag strings are the only link between a writer and its
 * reader, so both sides must agree on every tag name, value type and array shape. Loaders use
 * TagExists so that files lacking some tags still load, either with a default or with the current
 * value kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds no state of its own; everything it reads or writes lives in static Controller fields, in
/// Informations.Instance, or in LanguageCollect.Instance.
/// </summary>
public static class RecordController {
    /// <summary>
    /// Rewrites the whole settings file on every call, including the three collection arrays. The
    /// Gain*Collection methods call this each time a new entry is unlocked, so the file is always
    /// rewritten as a whole and never patched.
    /// </summary>
    public static void SaveConfig()
    {
        // LoadConfig tests for a file of this same name under Application.persistentDataPath, so
        // the name here and the name there must stay identical or saved settings will never be
        // found.
        using (ES2Writer es2Writer = ES2Writer.Create("config.cg2"))
        {
            es2Writer.Write<bool>(Controller.checkLanguage, "CheckLanguage");
            // The tag is spelled "LangeuageSet" on both sides, and LoadConfig reads it without a
            // TagExists check. Renaming it on one side only would leave existing config files
            // unreadable at this step.
            es2Writer.Write<string>(Controller.languageSelect, "LangeuageSet");
            es2Writer.Write<bool>(Controller.needHelp, "NeedHelp");
            // This slot number picks the file that QuickSave, QuickLoad and CheckQuickSave work
            // on. For example, a value of 3 points all three at savedata3.cg2.
            es2Writer.Write<int>(Controller.quickSaveSlot, "QuickSaveSlot");
            es2Writer.Write<bool>(Controller.showfightAnim, "ShowfightAnim");
            es2Writer.Write<bool>(Controller.isStrategyGridView, "StrategyGridView");
            es2Writer.Write<bool>(Controller.isBattleGridView, "BattleGridView");
            es2Writer.Write<int>(Controller.videoResolutionX, "VideoResolutionX");
            es2Writer.Write<int>(Controller.videoResolutionY, "VideoResolutionY");
            es2Writer.Write<bool>(Controller.isfullScreen, "FullScreen");
            es2Writer.Write<float>(Controller.musicVolumn, "MusicVolumn");
            es2Writer.Write<float>(Controller.soundVolumn, "SoundVolumn");
            // The three collection fields are bool arrays indexed by collection order. LoadConfig
            // reads them back with ReadArray, so each one round-trips with the length it had when
            // written.
            es2Writer.Write<bool>(Controller.commanderCollections, "CommanderCollections");
            es2Writer.Write<bool>(Controller.unitCollections, "UnitCollections");
            es2Writer.Write<bool>(Controller.eventCollections, "EventCollections");
            // Save is called inside the using block, so the tags are committed before the writer
            // is disposed.
            es2Writer.Save();
        }
    }

    /// <summary>
    /// If config.cg2 is missing, nothing is assigned and every Controller setting keeps the value
    /// it already had. The first eleven tags are read without TagExists, so an existing file has to
    /// contain all of them. Only the collection arrays and the quick-save slot are optional.
    /// </summary>
    public static void LoadConfig() {
        string name = "config.cg2";
        // The existence check builds the path by hand from persistentDataPath plus "/" plus the
        // file name. ES2Reader.Create is then given only the bare name.
        if (File.Exists(Application.persistentDataPath + "/" + name))
        {
            using (ES2Reader es2Reader = ES2Reader.Create(name))
            {
                Controller.checkLanguage = es2Reader.Read<bool>("CheckLanguage");
                Controller.languageSelect = es2Reader.Read<string>("LangeuageSet");
                Controller.needHelp = es2Reader.Read<bool>("NeedHelp");
                Controller.showfightAnim = es2Reader.Read<bool>("ShowfightAnim");
                Controller.isStrategyGridView = es2Reader.Read<bool>("StrategyGridView");
                Controller.isBattleGridView = es2Reader.Read<bool>("BattleGridView");
                Controller.videoResolutionX = es2Reader.Read<int>("VideoResolutionX");
                Controller.videoResolutionY = es2Reader.Read<int>("VideoResolutionY");
                Controller.isfullScreen = es2Reader.Read<bool>("FullScreen");
                Controller.musicVolumn = es2Reader.Read<float>("MusicVolumn");
                Controller.soundVolumn = es2Reader.Read<float>("SoundVolumn");
                // 如果这一项存在就读取
                if (es2Reader.TagExists("EventCollections"))
                {
                    Controller.eventCollections = es2Reader.ReadArray<bool>("EventCollections");
                }
                // CommanderCollections decides whether all three collection arrays are read.
                // UnitCollections and EventCollections are read inside this block without their
                // own TagExists check, so a file holding CommanderCollections must hold the other
                // two tags as well.
                if (es2Reader.TagExists("CommanderCollections"))
                {
                    Controller.commanderCollections = es2Reader.ReadArray<bool>("CommanderCollections");
                    Controller.unitCollections = es2Reader.ReadArray<bool>("UnitCollections");
                    Controller.eventCollections = es2Reader.ReadArray<bool>("EventCollections");
                }
                // 如果这一项存在就读取
                if (es2Reader.TagExists("QuickSaveSlot"))
                {
                    Controller.quickSaveSlot = es2Reader.Read<int>("QuickSaveSlot");
                }
                else
                {
                    // A file without this tag makes quick save and quick load use slot 1, that is,
                    // savedata1.cg2.
                    Controller.quickSaveSlot = 1;
                }
            }
        }
    }

    /// <summary>
    /// Sets one commander collection flag and saves the config, but only on the first unlock. The
    /// range check uses Informations.commanderCollectionCount rather than the array length. A
    /// negative order, or one at or above that count, is ignored. Example: calling with order 5
    /// while entry 5 is false sets it and rewrites config.cg2; a second call with 5 finds it
    /// already true and does no file write.
    /// </summary>
    public static void GainCommanderCollection(int order)
    {
        if (order >= 0 && order < Informations.commanderCollectionCount && !Controller.commanderCollections[order])
        {
            // Setting the flag before SaveConfig matters, because SaveConfig writes the array as
            // it is at that moment.
            Controller.commanderCollections[order] = true;
            RecordController.SaveConfig();
        }
    }

    /// <summary>
    /// Same rule as the commander version, but bounded by Informations.unitCollectionCount and
    /// writing into the unit collection array. Repeat unlocks of the same order do not trigger
    /// another save.
    /// </summary>
    public static void GainUnitCollection(int order)
    {
        if (order >= 0 && order < Informations.unitCollectionCount && !Controller.unitCollections[order])
        {
            Controller.unitCollections[order] = true;
            RecordController.SaveConfig();
        }
    }

    /// <summary>
    /// Same rule again for events, bounded by Informations.eventCollectionCount. Each first-time
    /// unlock costs one full SaveConfig.
    /// </summary>
    public static void GainEventCollection(int order)
    {
        if (order >= 0 && order < Informations.eventCollectionCount && !Controller.eventCollections[order])
        {
            Controller.eventCollections[order] = true;
            RecordController.SaveConfig();
        }
    }

    /// <summary>
    /// Writes the full game to whichever slot Controller.quickSaveSlot names, overwriting that
    /// slot's file if it already exists.
    /// </summary>
    public static void QuickSave()
    {
        RecordController.SaveGame(Controller.quickSaveSlot);
    }

    /// <summary>
    /// Loads the quick-save slot. LoadGame returns without changing anything when the file is
    /// missing, so callers can use CheckQuickSave first to tell whether there is anything to load.
    /// </summary>
    public static void QuickLoad()
    {
        RecordController.LoadGame(Controller.quickSaveSlot);
    }

    /// <summary>
    /// Reports whether the quick-save slot file exists. It does not look inside the file.
    /// </summary>
    public static bool CheckQuickSave()
    {
        bool result = false;
        // This file name is built the same way as in SaveGame and LoadGame. Changing the pattern
        // in one place only would make this check disagree with what those two methods write and
        // read.
        string name = "savedata" + Controller.quickSaveSlot.ToString() + ".cg2";
        if (File.Exists(Application.persistentDataPath + "/" + name))
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Writes a complete snapshot of the game to savedataN.cg2 in a fixed order. The order is: a
    /// wall-clock stamp and slot summary; Controller game flags; every planet; every commander;
    /// every faction with its fleets; zero sentinels for unused fleet tags up to 512; the
    /// Informations statistics; the two rogue lists; and the strategy mission. Lists of varying
    /// size are packed into fixed-size zero-padded arrays or a fixed number of slot tags, because
    /// LoadGame reads fixed tag sets and treats zero rows as empty.
    /// </summary>
    public static void SaveGame(int num)
    {
        string name = "savedata" + num.ToString() + ".cg2";
        using (ES2Writer es2Writer = ES2Writer.Create(name))
        {
            // The real date and time are stored field by field. LoadGame never reads these or the
            // Player* summary tags below; they describe the slot without restoring any game state.
            es2Writer.Write<int>(DateTime.Now.Year, "RealYear");
            es2Writer.Write<int>(DateTime.Now.Month, "RealMonth");
            es2Writer.Write<int>(DateTime.Now.Day, "RealDay");
            es2Writer.Write<int>(DateTime.Now.Hour, "RealHour");
            es2Writer.Write<int>(DateTime.Now.Minute, "RealMinute");
            // The summary uses the player's faction and that faction's leader commander. Both
            // lookups must succeed, or the dereferences that follow fail before anything else is
            // written.
            Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
            Commander commander = Informations.Instance.GetCommander(faction.leader);
            // The faction name is stored as display text resolved through LanguageCollect in the
            // current language, not as the numeric name id. A slot summary therefore shows the
            // language that was active when it was saved.
            es2Writer.Write<string>(LanguageCollect.Instance.GetMenuName(faction.name), "PlayerName");
            es2Writer.Write<int>(commander.portrait, "PlayerLeader");
            es2Writer.Write<int>(faction.factionFlag, "PlayerFlag");
            es2Writer.Write<int>(faction.planets.Count, "PlayerPlanet");
            // Counts units only in fleets whose lost value is 0. Example: fleets with 3, 5 and 2
            // units, where only the second has lost set to 1, give 3 + 2 = 5. The loop runs
            // backwards, but the total is the same either way.
            int unitCount = 0;
            for (int i = faction.fleets.Count - 1; i >= 0; i--)
            {
                Fleet fleet = faction.fleets[i];
                if (fleet.lost == 0)
                {
                    unitCount += fleet.units.Count;
                }
            }
            es2Writer.Write<int>(unitCount, "PlayerUnit");
            es2Writer.Write<int>(Controller.playFaction, "PlayFaction");
            es2Writer.Write<int>(Controller.month, "playMonth");
            es2Writer.Write<bool>(Controller.teaching, "playTeaching");
            es2Writer.Write<int>(Controller.teachStep, "playTeachStep");
            es2Writer.Write<bool>(Controller.teachStepSuccess, "playTeachStepSuccess");
            es2Writer.Write<bool>(Controller.missionSuccess, "MissionSuccess");
            es2Writer.Write<int>(Controller.missionCount, "MissionCount");
            // The two battle conversation records and historyEvents are bool arrays. LoadGame
            // reads them back with ReadArray and no TagExists check.
            es2Writer.Write<bool>(Controller.battleConversationFriendRecord, "BattleConversationFriendRecord");
            es2Writer.Write<bool>(Controller.battleConversationEnemyRecord, "BattleConversationEnemyRecord");
            es2Writer.Write<bool>(Controller.isBeginning, "IsBeginning");
            es2Writer.Write<bool>(Controller.historyEvents, "HistoryEvents");
            es2Writer.Write<int>(Controller.imperialFoe, "ImperialFoe");
            es2Writer.Write<bool>(Controller.isPrincessWandering, "IsPrincessWandering");
            es2Writer.Write<int>(Controller.alienDirection, "AlienDirection");
            es2Writer.Write<bool>(Controller.blackDragonDead, "BlackDragonDead");
            es2Writer.Write<int>(Controller.suppliesSellingRate, "SuppliesSellingRate");
            // The flags from here through AIEconomicsLevel are read by LoadGame under TagExists.
            // Files without them still load, each field either reset to a default or left as it
            // was.
            es2Writer.Write<bool>(Controller.isAutoUpgrate, "IsAutoUpgrate");
            es2Writer.Write<bool>(Controller.isAlienInvasion, "IsAlienInvasion");
            es2Writer.Write<int>(Controller.arkPlanet, "ArkPlanet");
            es2Writer.Write<int>(Controller.arkLeavingMonth, "ArkLeavingMonth");
            es2Writer.Write<int>(Controller.arkKnowledge, "ArkKnowledge");
            es2Writer.Write<bool>(Controller.isArkKnowledgeSellOut, "IsArkKnowledgeSellOut");
            es2Writer.Write<int>(Controller.arkBlueprint, "ArkBlueprint");
            es2Writer.Write<bool>(Controller.isArkBlueprintSellOut, "IsArkBlueprintSellOut");
            es2Writer.Write<int>(Controller.arkSkillchip, "ArkSkillchip");
            es2Writer.Write<bool>(Controller.isArkSkillchipSellOut, "IsArkSkillchipSellOut");
            es2Writer.Write<int>(Controller.playerEconomicsLevel, "PlayerEconomicsLevel");
            es2Writer.Write<int>(Controller.AIEconomicsLevel, "AIEconomicsLevel");
            // Planet tags are numbered by planet id, starting at 1 and including planetNum. A
            // planet that GetPlanet returns as null gets no tags at all. LoadGame reads every id
            // in this range without checking TagExists for most of these fields.
            for (int j = 1; j <= Informations.planetNum; j++)
            {
                Planet planet = Informations.Instance.GetPlanet(j);
                if (planet != null)
                {
                    es2Writer.Write<int>(planet.faction, "Planet" + j.ToString() + "Faction");
                    es2Writer.Write<bool>(planet.isWasteland, "Planet" + j.ToString() + "Wasteland");
                    es2Writer.Write<int>(planet.defense, "Planet" + j.ToString() + "Defense");
                    es2Writer.Write<int>(planet.resistance, "Planet" + j.ToString() + "Resistance");
                    es2Writer.Write<int>(planet.labourPoint, "Planet" + j.ToString() + "LabourPoint");
                    es2Writer.Write<int>(planet.HQlevel, "Planet" + j.ToString() + "HQlevel");
                    // The orbital and surface building, defense and mine fields are int arrays.
                    // LoadGame restores them with ReadArray, so their lengths come from the save
                    // rather than from the planet's current arrays.
                    es2Writer.Write<int>(planet.orbitalBuilding, "Planet" + j.ToString() + "OrbitalBuilding");
                    es2Writer.Write<int>(planet.orbitalBuildingLevel, "Planet" + j.ToString() + "OrbitalBuildingLevel");
                    es2Writer.Write<int>(planet.orbitalDefense, "Planet" + j.ToString() + "OrbitalDefense");
                    es2Writer.Write<int>(planet.orbitalMine, "Planet" + j.ToString() + "OrbitalMine");
                    es2Writer.Write<int>(planet.surfaceBuilding, "Planet" + j.ToString() + "SurfaceBuilding");
                    es2Writer.Write<int>(planet.surfaceBuildingLevel, "Planet" + j.ToString() + "SurfaceBuildingLevel");
                    es2Writer.Write<int>(planet.surfaceDefense, "Planet" + j.ToString() + "SurfaceDefense");
                    es2Writer.Write<int>(planet.shipProduced, "Planet" + j.ToString() + "ShipProduced");
                    es2Writer.Write<int>(planet.armProduced, "Planet" + j.ToString() + "ArmProduced");
                    es2Writer.Write<int>(planet.laborSetting, "Planet" + j.ToString() + "LaborSetting");
                }
            }
            // Commander tags are numbered from 1 through commanderNum. LoadGame restores a
            // commander only if its Military tag is present, so a commander skipped here keeps its
            // in-memory values when the save is loaded.
            for (int k = 1; k <= Informations.commanderNum; k++)
            {
                Commander savedCommander = Informations.Instance.GetCommander(k);
                if (savedCommander != null)
                {
                    es2Writer.Write<int>(savedCommander.military, "Commander" + k.ToString() + "Military");
                    es2Writer.Write<int>(savedCommander.intellect, "Commander" + k.ToString() + "Intellect");
                    es2Writer.Write<int>(savedCommander.admin, "Commander" + k.ToString() + "Admin");
                    // skills is an int array; LoadGame reads it with ReadArray.
                    es2Writer.Write<int>(savedCommander.skills, "Commander" + k.ToString() + "Skills");
                    es2Writer.Write<int>(savedCommander.breeding, "Commander" + k.ToString() + "Breeding");
                    es2Writer.Write<int>(savedCommander.star, "Commander" + k.ToString() + "Star");
                    es2Writer.Write<int>(savedCommander.exp, "Commander" + k.ToString() + "Exp");
                    // Ids 220 through 239, twenty in all, get extra CustomCommander tags for their
                    // portrait, traits, units and texts. All other commanders save only the seven
                    // stats above.
                    if (k > 219 && k < 240)
                    {
                        es2Writer.Write<int>(savedCommander.portrait, "CustomCommander" + k.ToString() + "Portrait");
                        es2Writer.Write<int>(savedCommander.npc, "CustomCommander" + k.ToString() + "Npc");
                        es2Writer.Write<int>(savedCommander.species, "CustomCommander" + k.ToString() + "Species");
                        es2Writer.Write<int>(savedCommander.personality, "CustomCommander" + k.ToString() + "Personality");
                        es2Writer.Write<int>(savedCommander.needPrestige, "CustomCommander" + k.ToString() + "NeedPrestige");
                        es2Writer.Write<int>(savedCommander.talent, "CustomCommander" + k.ToString() + "Talent");
                        es2Writer.Write<int>(savedCommander.strategy, "CustomCommander" + k.ToString() + "Strategy");
                        es2Writer.Write<int>(savedCommander.tactics, "CustomCommander" + k.ToString() + "Tactics");
                        es2Writer.Write<int>(savedCommander.levelUpType, "CustomCommander" + k.ToString() + "LevelUpType");
                        es2Writer.Write<int>(savedCommander.flagUnit, "CustomCommander" + k.ToString() + "FlagUnit");
                        // favourUnits is an array; LoadGame reads it back with ReadArray.
                        es2Writer.Write<int>(savedCommander.favourUnits, "CustomCommander" + k.ToString() + "FavourUnits");

                        // The name, info and two speech fields hold text ids. Their resolved
                        // strings are saved so that LoadGame can write the same text back into the
                        // language table with SetMenuName, at each id minus one.
                        es2Writer.Write<string>(LanguageCollect.Instance.GetMenuName(savedCommander.name), "CustomCommander" + k.ToString() + "NameText");
                        es2Writer.Write<string>(LanguageCollect.Instance.GetMenuName(savedCommander.info), "CustomCommander" + k.ToString() + "InfoText");
                        es2Writer.Write<string>(LanguageCollect.Instance.GetMenuName(savedCommander.strategySpeeking), "CustomCommander" + k.ToString() + "StrategySpeeking");
                        es2Writer.Write<string>(LanguageCollect.Instance.GetMenuName(savedCommander.tacticsSpeaking), "CustomCommander" + k.ToString() + "TacticsSpeakingText");
                    }
                }
            }
            // Fleet tags use one running number shared by all factions and starting at 1, not a
            // per-faction index. Each fleet's owning faction is written with it. Example: if
            // faction 0 has two fleets they become Fleet1 and Fleet2, and faction 1's first fleet
            // becomes Fleet3.
            int fleetIndex = 1;
            // Faction ids start at 0 and stop before factionNum, unlike planet and commander ids,
            // which start at 1.
            for (int l = 0; l < Informations.factionNum; l++)
            {
                Faction currentFaction = Informations.Instance.GetFaction(l);
                es2Writer.Write<int>(currentFaction.name, "Faction" + l.ToString() + "Name");
                es2Writer.Write<int>(currentFaction.factionStatus, "Faction" + l.ToString() + "Status");
                es2Writer.Write<int>(currentFaction.factionFlag, "Faction" + l.ToString() + "Flag");
                es2Writer.Write<int>(currentFaction.colorStyle, "Faction" + l.ToString() + "ColorStyle");
                es2Writer.Write<int>(currentFaction.roomStyle, "Faction" + l.ToString() + "RoomStyle");
                // Packs exactly 24 policy entries into rows of [learned, learningTime].
                // policyStatus needs at least 24 elements, and LoadGame unpacks the same 24 rows.
                int[,] policyData = new int[24, 2];
                for (int m = 0; m < 24; m++)
                {
                    policyData[m, 0] = currentFaction.policyStatus[m].learned;
                    policyData[m, 1] = currentFaction.policyStatus[m].learningTime;
                }
                es2Writer.Write<int>(policyData, "Faction" + l.ToString() + "PolicyStatus");
                // Alien study status uses the same 24-row [learned, learningTime] layout as
                // policies, restored the same way.
                int[,] alienStudyData = new int[24, 2];
                for (int n = 0; n < 24; n++)
                {
                    alienStudyData[n, 0] = currentFaction.alienStudyStatus[n].learned;
                    alienStudyData[n, 1] = currentFaction.alienStudyStatus[n].learningTime;
                }
                es2Writer.Write<int>(alienStudyData, "Faction" + l.ToString() + "AlienStudyStatus");
                es2Writer.Write<int>(currentFaction.battleFallDialogue, "Faction" + l.ToString() + "BattleFallDialogue");
                es2Writer.Write<int>(currentFaction.leader, "Faction" + l.ToString() + "Leader");
                es2Writer.Write<int>(currentFaction.leaderTitle, "Faction" + l.ToString() + "LeadTitle");
                // buildableForts, buildableUnits, allies, vassals and enemies are int lists;
                // LoadGame reads them with ReadList.
                es2Writer.Write<int>(currentFaction.buildableForts, "Faction" + l.ToString() + "BuildableForts");
                es2Writer.Write<int>(currentFaction.buildableUnits, "Faction" + l.ToString() + "BuildableUnits");
                es2Writer.Write<int>(currentFaction.prestige, "Faction" + l.ToString() + "Prestige");
                es2Writer.Write<int>(currentFaction.gold, "Faction" + l.ToString() + "Gold");
                es2Writer.Write<int>(currentFaction.supply, "Faction" + l.ToString() + "Supply");
                es2Writer.Write<int>(currentFaction.learningPoint, "Faction" + l.ToString() + "LearningPoint");
                es2Writer.Write<int>(currentFaction.alienKnowledge, "Faction" + l.ToString() + "AlienKnowledge");
                es2Writer.Write<int>(currentFaction.lifeGene, "Faction" + l.ToString() + "LifeGene");
                es2Writer.Write<int>(currentFaction.essence, "Faction" + l.ToString() + "Essence");
                es2Writer.Write<int>(currentFaction.chips, "Faction" + l.ToString() + "Chips");
                es2Writer.Write<int>(currentFaction.suzerain, "Faction" + l.ToString() + "Suzerain");
                es2Writer.Write<int>(currentFaction.allies, "Faction" + l.ToString() + "Allies");
                es2Writer.Write<int>(currentFaction.vassals, "Faction" + l.ToString() + "Vassals");
                es2Writer.Write<int>(currentFaction.enemies, "Faction" + l.ToString() + "Enemies");
                // relationTable is an int-to-int dictionary, written with the two-type Write
                // overload and read back with ReadDictionary.
                es2Writer.Write<int, int>(currentFaction.relationTable, "Faction" + l.ToString() + "RelationTable");
                // The bool flags are stored as ints, 1 for true and 0 for false, in an array sized
                // to factionNum. LoadGame maps 1 back to true and any other value to false.
                int[] diplomacyOverData = new int[Informations.factionNum];
                for (int otherFaction = 0; otherFaction < Informations.factionNum; otherFaction++)
                {
                    if (currentFaction.diplomacyOver[otherFaction])
                    {
                        diplomacyOverData[otherFaction] = 1;
                    }
                }
                es2Writer.Write<int>(diplomacyOverData, "Faction" + l.ToString() + "DiplomacyOver");
                es2Writer.Write<int>(currentFaction.peaceTime, "Faction" + l.ToString() + "PeaceTime");
                es2Writer.Write<int>(currentFaction.marshal, "Faction" + l.ToString() + "Marshal");
                es2Writer.Write<int>(currentFaction.counsellor, "Faction" + l.ToString() + "Counsellor");
                es2Writer.Write<int>(currentFaction.treasurer, "Faction" + l.ToString() + "Treasurer");
                es2Writer.Write<bool>(currentFaction.alienUnlocked, "Faction" + l.ToString() + "AlienUnlocked");
                es2Writer.Write<int>(currentFaction.skillChipProduced, "Faction" + l.ToString() + "SkillChipProduced");
                es2Writer.Write<int>(currentFaction.bioChipProduced, "Faction" + l.ToString() + "BioChipProduced");
                es2Writer.Write<int>(currentFaction.influence, "Faction" + l.ToString() + "Influence");
                es2Writer.Write<int>(currentFaction.mercenaryReputation, "Faction" + l.ToString() + "MercenaryReputation");
                es2Writer.Write<int>(currentFaction.assassinReputation, "Faction" + l.ToString() + "AssassinReputation");
                // focusFleets is an array, restored with ReadArray.
                es2Writer.Write<int>(currentFaction.focusFleets, "Faction" + l.ToString() + "FocusFleets");
                // A proposal counts as present only when its commanderId is above 0. Otherwise
                // eight zeros are written, so the tag always exists. The eight-int order is
                // commanderId, typeId, goods, location, paybackTime, amount, profitRate, failRate.
                // LoadGame hands the array straight to the Proposal constructor, so this order
                // must match what that constructor expects.
                if (currentFaction.currentProposal.commanderId > 0)
                {
                    int[] proposalData = new int[]
                    {
                        currentFaction.currentProposal.commanderId,
                        currentFaction.currentProposal.typeId,
                        currentFaction.currentProposal.goods,
                        currentFaction.currentProposal.location,
                        currentFaction.currentProposal.paybackTime,
                        currentFaction.currentProposal.amount,
                        currentFaction.currentProposal.profitRate,
                        currentFaction.currentProposal.failRate
                    };
                    es2Writer.Write<int>(proposalData, "Faction" + l.ToString() + "Proposal");
                }
                else
                {
                    es2Writer.Write<int>(new int[8], "Faction" + l.ToString() + "Proposal");
                }
                // The proposal list is stored in four fixed tags, Proposals0 to Proposals3. Only
                // the first four entries are written. Example: a list of two fills Proposals0 and
                // Proposals1 and writes zeros to Proposals2 and Proposals3, which LoadGame then
                // skips.
                if (currentFaction.proposals.Count > 0)
                {
                    int[] proposalData = new int[]
                    {
                        currentFaction.proposals[0].commanderId,
                        currentFaction.proposals[0].typeId,
                        currentFaction.proposals[0].goods,
                        currentFaction.proposals[0].location,
                        currentFaction.proposals[0].paybackTime,
                        currentFaction.proposals[0].amount,
                        currentFaction.proposals[0].profitRate,
                        currentFaction.proposals[0].failRate
                    };
                    es2Writer.Write<int>(proposalData, "Faction" + l.ToString() + "Proposals0");
                }
                else
                {
                    es2Writer.Write<int>(new int[8], "Faction" + l.ToString() + "Proposals0");
                }
                if (currentFaction.proposals.Count > 1)
                {
                    int[] proposalData = new int[]
                    {
                        currentFaction.proposals[1].commanderId,
                        currentFaction.proposals[1].typeId,
                        currentFaction.proposals[1].goods,
                        currentFaction.proposals[1].location,
                        currentFaction.proposals[1].paybackTime,
                        currentFaction.proposals[1].amount,
                        currentFaction.proposals[1].profitRate,
                        currentFaction.proposals[1].failRate
                    };
                    es2Writer.Write<int>(proposalData, "Faction" + l.ToString() + "Proposals1");
                }
                else
                {
                    es2Writer.Write<int>(new int[8], "Faction" + l.ToString() + "Proposals1");
                }
                if (currentFaction.proposals.Count > 2)
                {
                    int[] proposalData = new int[]
                    {
                        currentFaction.proposals[2].commanderId,
                        currentFaction.proposals[2].typeId,
                        currentFaction.proposals[2].goods,
                        currentFaction.proposals[2].location,
                        currentFaction.proposals[2].paybackTime,
                        currentFaction.proposals[2].amount,
                        currentFaction.proposals[2].profitRate,
                        currentFaction.proposals[2].failRate
                    };
                    es2Writer.Write<int>(proposalData, "Faction" + l.ToString() + "Proposals2");
                }
                else
                {
                    es2Writer.Write<int>(new int[8], "Faction" + l.ToString() + "Proposals2");
                }
                // This is the fourth and last slot. A fifth proposal in the list is not written
                // under any tag.
                if (currentFaction.proposals.Count > 3)
                {
                    int[] proposalData = new int[]
                    {
                        currentFaction.proposals[3].commanderId,
                        currentFaction.proposals[3].typeId,
                        currentFaction.proposals[3].goods,
                        currentFaction.proposals[3].location,
                        currentFaction.proposals[3].paybackTime,
                        currentFaction.proposals[3].amount,
                        currentFaction.proposals[3].profitRate,
                        currentFaction.proposals[3].failRate
                    };
                    es2Writer.Write<int>(proposalData, "Faction" + l.ToString() + "Proposals3");
                }
                else
                {
                    es2Writer.Write<int>(new int[8], "Faction" + l.ToString() + "Proposals3");
                }
                es2Writer.Write<int>(currentFaction.tradingTimeUsed, "Faction" + l.ToString() + "TradingTimeUsed");
                // Captured units go into a fixed 50-row table of [id, exp], with unused rows left
                // as zeros. LoadGame stops at the first row whose id is 0 or less. Example: three
                // captured units fill rows 0 to 2, and row 3 ends the list on load. Units past the
                // fiftieth are not written.
                int[,] capturedData = new int[50, 2];
                for (int capturedIndex = 0; capturedIndex < 50; capturedIndex++)
                {
                    if (capturedIndex < currentFaction.capturedUnits.Count)
                    {
                        capturedData[capturedIndex,0] = currentFaction.capturedUnits[capturedIndex].id;
                        capturedData[capturedIndex,1] = currentFaction.capturedUnits[capturedIndex].exp;
                    }
                    else
                    {
                        capturedData[capturedIndex,0] = 0;
                        capturedData[capturedIndex,1] = 0;
                    }
                }
                es2Writer.Write<int>(capturedData, "Faction" + l.ToString() + "CapturedUnits");
                es2Writer.Write<int>(currentFaction.garageLevel, "Faction" + l.ToString() + "GarageLevel");
                // A mercenary mission counts as present only when its planetId is above 0. Its
                // seven ints are planetId, fromFaction, timelimit, payment, paymentType, success,
                // failure. Empty missions are written as seven zeros so the tag always exists.
                if (currentFaction.currentMercenaryMission.planetId > 0)
                {
                    int[] missionData = new int[]
                    {
                        currentFaction.currentMercenaryMission.planetId,
                        currentFaction.currentMercenaryMission.fromFaction,
                        currentFaction.currentMercenaryMission.timelimit,
                        currentFaction.currentMercenaryMission.payment,
                        currentFaction.currentMercenaryMission.paymentType,
                        currentFaction.currentMercenaryMission.success,
                        currentFaction.currentMercenaryMission.failure
                    };
                    es2Writer.Write<int>(missionData, "Faction" + l.ToString() + "MercenaryMission");
                }
                else
                {
                    es2Writer.Write<int>(new int[7], "Faction" + l.ToString() + "MercenaryMission");
                }
                // Like proposals, the mercenary mission list is kept in four fixed tags,
                // MercenaryMission0 to MercenaryMission3, each zero-filled when the list is
                // shorter.
                if (currentFaction.mercenaryMissions.Count > 0)
                {
                    int[] missionData = new int[]
                    {
                        currentFaction.mercenaryMissions[0].planetId,
                        currentFaction.mercenaryMissions[0].fromFaction,
                        currentFaction.mercenaryMissions[0].timelimit,
                        currentFaction.mercenaryMissions[0].payment,
                        currentFaction.mercenaryMissions[0].paymentType,
                        currentFaction.mercenaryMissions[0].success,
                        currentFaction.mercenaryMissions[0].failure
                    };
                    es2Writer.Write<int>(missionData, "Faction" + l.ToString() + "MercenaryMission0");
                }
                else
                {
                    es2Writer.Write<int>(new int[7], "Faction" + l.ToString() + "MercenaryMission0");
                }
                if (currentFaction.mercenaryMissions.Count > 1)
                {
                    int[] missionData = new int[]
                    {
                        currentFaction.mercenaryMissions[1].planetId,
                        currentFaction.mercenaryMissions[1].fromFaction,
                        currentFaction.mercenaryMissions[1].timelimit,
                        currentFaction.mercenaryMissions[1].payment,
                        currentFaction.mercenaryMissions[1].paymentType,
                        currentFaction.mercenaryMissions[1].success,
                        currentFaction.mercenaryMissions[1].failure
                    };
                    es2Writer.Write<int>(missionData, "Faction" + l.ToString() + "MercenaryMission1");
                }
                else
                {
                    es2Writer.Write<int>(new int[7], "Faction" + l.ToString() + "MercenaryMission1");
                }
                if (currentFaction.mercenaryMissions.Count > 2)
                {
                    int[] missionData = new int[]
                    {
                        currentFaction.mercenaryMissions[2].planetId,
                        currentFaction.mercenaryMissions[2].fromFaction,
                        currentFaction.mercenaryMissions[2].timelimit,
                        currentFaction.mercenaryMissions[2].payment,
                        currentFaction.mercenaryMissions[2].paymentType,
                        currentFaction.mercenaryMissions[2].success,
                        currentFaction.mercenaryMissions[2].failure
                    };
                    es2Writer.Write<int>(missionData, "Faction" + l.ToString() + "MercenaryMission2");
                }
                else
                {
                    es2Writer.Write<int>(new int[7], "Faction" + l.ToString() + "MercenaryMission2");
                }
                if (currentFaction.mercenaryMissions.Count > 3)
                {
                    int[] missionData = new int[]
                    {
                        currentFaction.mercenaryMissions[3].planetId,
                        currentFaction.mercenaryMissions[3].fromFaction,
                        currentFaction.mercenaryMissions[3].timelimit,
                        currentFaction.mercenaryMissions[3].payment,
                        currentFaction.mercenaryMissions[3].paymentType,
                        currentFaction.mercenaryMissions[3].success,
                        currentFaction.mercenaryMissions[3].failure
                    };
                    es2Writer.Write<int>(missionData, "Faction" + l.ToString() + "MercenaryMission3");
                }
                else
                {
                    es2Writer.Write<int>(new int[7], "Faction" + l.ToString() + "MercenaryMission3");
                }
                // An assassin mission counts as present only when targetFa is above 0. It uses
                // nine ints: targetFa, targetCo, targetRebel, fromFaction, timelimit, payment,
                // paymentType, success, failure. That order must match the AssassinMission array
                // constructor used by LoadGame.
                if (currentFaction.currentAssassinMission.targetFa > 0)
                {
                    int[] missionData = new int[]
                    {
                        currentFaction.currentAssassinMission.targetFa,
                        currentFaction.currentAssassinMission.targetCo,
                        currentFaction.currentAssassinMission.targetRebel,
                        currentFaction.currentAssassinMission.fromFaction,
                        currentFaction.currentAssassinMission.timelimit,
                        currentFaction.currentAssassinMission.payment,
                        currentFaction.currentAssassinMission.paymentType,
                        currentFaction.currentAssassinMission.success,
                        currentFaction.currentAssassinMission.failure
                    };
                    es2Writer.Write<int>(missionData, "Faction" + l.ToString() + "AssassinMission");
                }
                else
                {
                    es2Writer.Write<int>(new int[9], "Faction" + l.ToString() + "AssassinMission");
                }
                // Assassin missions also use four fixed slot tags, AssassinMission0 to
                // AssassinMission3, each written as nine zeros when empty.
                if (currentFaction.assassinMissions.Count > 0)
                {
                    int[] missionData = new int[]
                    {
                        currentFaction.assassinMissions[0].targetFa,
                        currentFaction.assassinMissions[0].targetCo,
                        currentFaction.assassinMissions[0].targetRebel,
                        currentFaction.assassinMissions[0].fromFaction,
                        currentFaction.assassinMissions[0].timelimit,
                        currentFaction.assassinMissions[0].payment,
                        currentFaction.assassinMissions[0].paymentType,
                        currentFaction.assassinMissions[0].success,
                        currentFaction.assassinMissions[0].failure
                    };
                    es2Writer.Write<int>(missionData, "Faction" + l.ToString() + "AssassinMission0");
                }
                else
                {
                    es2Writer.Write<int>(new int[9], "Faction" + l.ToString() + "AssassinMission0");
                }
                if (currentFaction.assassinMissions.Count > 1)
                {
                    int[] missionData = new int[]
                    {
                        currentFaction.assassinMissions[1].targetFa,
                        currentFaction.assassinMissions[1].targetCo,
                        currentFaction.assassinMissions[1].targetRebel,
                        currentFaction.assassinMissions[1].fromFaction,
                        currentFaction.assassinMissions[1].timelimit,
                        currentFaction.assassinMissions[1].payment,
                        currentFaction.assassinMissions[1].paymentType,
                        currentFaction.assassinMissions[1].success,
                        currentFaction.assassinMissions[1].failure
                    };
                    es2Writer.Write<int>(missionData, "Faction" + l.ToString() + "AssassinMission1");
                }
                else
                {
                    es2Writer.Write<int>(new int[9], "Faction" + l.ToString() + "AssassinMission1");
                }
                if (currentFaction.assassinMissions.Count > 2)
                {
                    int[] missionData = new int[]
                    {
                        currentFaction.assassinMissions[2].targetFa,
                        currentFaction.assassinMissions[2].targetCo,
                        currentFaction.assassinMissions[2].targetRebel,
                        currentFaction.assassinMissions[2].fromFaction,
                        currentFaction.assassinMissions[2].timelimit,
                        currentFaction.assassinMissions[2].payment,
                        currentFaction.assassinMissions[2].paymentType,
                        currentFaction.assassinMissions[2].success,
                        currentFaction.assassinMissions[2].failure
                    };
                    es2Writer.Write<int>(missionData, "Faction" + l.ToString() + "AssassinMission2");
                }
                else
                {
                    es2Writer.Write<int>(new int[9], "Faction" + l.ToString() + "AssassinMission2");
                }
                if (currentFaction.assassinMissions.Count > 3)
                {
                    int[] missionData = new int[]
                    {
                        currentFaction.assassinMissions[3].targetFa,
                        currentFaction.assassinMissions[3].targetCo,
                        currentFaction.assassinMissions[3].targetRebel,
                        currentFaction.assassinMissions[3].fromFaction,
                        currentFaction.assassinMissions[3].timelimit,
                        currentFaction.assassinMissions[3].payment,
                        currentFaction.assassinMissions[3].paymentType,
                        currentFaction.assassinMissions[3].success,
                        currentFaction.assassinMissions[3].failure
                    };
                    es2Writer.Write<int>(missionData, "Faction" + l.ToString() + "AssassinMission3");
                }
                else
                {
                    es2Writer.Write<int>(new int[9], "Faction" + l.ToString() + "AssassinMission3");
                }
                // The two bonus fields are arrays. decodingUnits is an int-to-int dictionary, and
                // the revolution and agent flags are bool arrays; LoadGame reads each with the
                // matching Read call.
                es2Writer.Write<int>(currentFaction.mercenaryBonus, "Faction" + l.ToString() + "MercenaryBonus");
                es2Writer.Write<int>(currentFaction.assassinBonus, "Faction" + l.ToString() + "AssassinBonus");
                es2Writer.Write<int, int>(currentFaction.decodingUnits, "Faction" + l.ToString() + "DecodingUnits");
                es2Writer.Write<bool>(currentFaction.revolutionActionsOver, "Faction" + l.ToString() + "RevolutionActionsOver");
                es2Writer.Write<bool>(currentFaction.planetAgents, "Faction" + l.ToString() + "PlanetAgents");
                // Capital, ArkRelationship and ChangeCapitalTime are the faction tags that
                // LoadGame treats as optional, resetting each to 0 when it is absent.
                es2Writer.Write<int>(currentFaction.capital, "Faction" + l.ToString() + "Capital");
                es2Writer.Write<int>(currentFaction.arkRelationship, "Faction" + l.ToString() + "ArkRelationship");
                es2Writer.Write<int>(currentFaction.changeCapitalTime, "Faction" + l.ToString() + "ChangeCapitalTime");
                // Faction ids 38, 39 and 40 also store their side, fleet model, policy, officer
                // and planet, plus their name and leader title as resolved text. LoadGame puts
                // that text back into the language table.
                if (l >= 38 && l <= 40)
                {
                    es2Writer.Write<int>(currentFaction.factionSide, "CustomFaction" + l.ToString() + "FactionSide");
                    es2Writer.Write<int>(currentFaction.fleetModel, "CustomFaction" + l.ToString() + "FleetModel");
                    es2Writer.Write<int>(currentFaction.policyId, "CustomFaction" + l.ToString() + "PolicyId");
                    es2Writer.Write<int>(currentFaction.officer, "CustomFaction" + l.ToString() + "Officer");
                    es2Writer.Write<int>(currentFaction.customPlanet, "CustomFaction" + l.ToString() + "CustomPlanet");
                    es2Writer.Write<string>(LanguageCollect.Instance.GetMenuName(currentFaction.name), "CustomFaction" + l.ToString() + "NameText");
                    es2Writer.Write<string>(LanguageCollect.Instance.GetMenuName(currentFaction.leaderTitle), "CustomFaction" + l.ToString() + "leaderTitle");
                }
                // Each fleet gets its tags under the shared running number and advances it by one.
                if (currentFaction.fleets.Count > 0)
                {
                    for (int fleetOrder = 0; fleetOrder < currentFaction.fleets.Count; fleetOrder++)
                    {
                        Fleet factionFleet = currentFaction.fleets[fleetOrder];
                        es2Writer.Write<int>(factionFleet.commander, "Fleet" + fleetIndex.ToString() + "Commander");
                        es2Writer.Write<int>(factionFleet.faction, "Fleet" + fleetIndex.ToString() + "Faction");
                        // The flagship array stays all zeros when no unit is flagged, and LoadGame
                        // then creates no flagship. If more than one unit is flagged, the last one
                        // in list order is the one stored. The escort table has 14 rows filled in
                        // list order, with unused rows left as zeros.
                        int[] flagshipData = new int[4];
                        int[,] unitTable = new int[14, 4];
                        List<Unit> escorts = new List<Unit>();
                        if (factionFleet.units.Count > 0)
                        {
                            for (int unitIndex = 0; unitIndex < factionFleet.units.Count; unitIndex++)
                            {
                                if (factionFleet.units[unitIndex].flagShip)
                                {
                                    flagshipData = new int[]
                                    {
                                        factionFleet.units[unitIndex].Mold,
                                        factionFleet.units[unitIndex].Exp,
                                        factionFleet.units[unitIndex].power,
                                        factionFleet.units[unitIndex].energy
                                    };
                                }
                                else
                                {
                                    escorts.Add(factionFleet.units[unitIndex]);
                                }
                            }
                            if (escorts.Count > 0)
                            {
                                for (int escortIndex = 0; escortIndex < escorts.Count; escortIndex++)
                                {
                                    unitTable[escortIndex, 0] = escorts[escortIndex].Mold;
                                    unitTable[escortIndex, 1] = escorts[escortIndex].Exp;
                                    unitTable[escortIndex, 2] = escorts[escortIndex].power;
                                    unitTable[escortIndex, 3] = escorts[escortIndex].energy;
                                }
                            }
                        }
                        // On load, a flagship entry counts only if its first value, the Mold, is
                        // above 0.
                        es2Writer.Write<int>(flagshipData, "Fleet" + fleetIndex.ToString() + "Flagship");
                        // Escort tags are numbered Unit1 to Unit14, while the table rows are 0 to
                        // 13. All 14 tags are written even when empty, because LoadGame reads all
                        // 14 without TagExists.
                        for (int slot = 0; slot < 14; slot++)
                        {
                            int[] unitData = new int[]
                            {
                                unitTable[slot, 0],
                                unitTable[slot, 1],
                                unitTable[slot, 2],
                                unitTable[slot, 3]
                            };
                            es2Writer.Write<int>(unitData, "Fleet" + fleetIndex.ToString() + "Unit" + (slot + 1).ToString());
                        }
                        es2Writer.Write<int>(factionFleet.lost, "Fleet" + fleetIndex.ToString() + "Lost");
                        // Points are stored as two-int [x, y] arrays. LoadGame rebuilds them with
                        // new BiasPoint(x, y).
                        int[] pointData = new int[]
                        {
                            factionFleet.point.x,
                            factionFleet.point.y
                        };
                        es2Writer.Write<int>(pointData, "Fleet" + fleetIndex.ToString() + "Point");
                        // status is an int list, restored with ReadList.
                        es2Writer.Write<int>(factionFleet.status, "Fleet" + fleetIndex.ToString() + "Status");
                        es2Writer.Write<int>(factionFleet.hateFleet, "Fleet" + fleetIndex.ToString() + "HateFleet");
                        es2Writer.Write<bool>(factionFleet.actOver, "Fleet" + fleetIndex.ToString() + "ActOver");
                        es2Writer.Write<int>(factionFleet.rebelPlanet, "Fleet" + fleetIndex.ToString() + "RebelPlanet");
                        int[] deadPointData = new int[]
                        {
                            factionFleet.deadPoint.x,
                            factionFleet.deadPoint.y
                        };
                        es2Writer.Write<int>(deadPointData, "Fleet" + fleetIndex.ToString() + "DeadPoint");
                        es2Writer.Write<bool>(factionFleet.isSleep, "Fleet" + fleetIndex.ToString() + "Sleep");
                        // The direction enum is stored as its int value and cast back to
                        // Directions on load. Changing the enum's numbering would change what
                        // existing saves mean.
                        es2Writer.Write<int>((int)factionFleet.dir, "Fleet" + fleetIndex.ToString() + "Dir");
                        es2Writer.Write<int>(factionFleet.breedingUsed, "Fleet" + fleetIndex.ToString() + "BreedingUsed");
                        es2Writer.Write<int>(factionFleet.strategyPoint, "Fleet" + fleetIndex.ToString() + "StrategyPoint");
                        es2Writer.Write<int>(factionFleet.fromFaction, "Fleet" + fleetIndex.ToString() + "FromFaction");
                        int[] moveBackPointData = new int[]
                        {
                            factionFleet.moveBackPoint.x,
                            factionFleet.moveBackPoint.y
                        };
                        es2Writer.Write<int>(moveBackPointData, "Fleet" + fleetIndex.ToString() + "MoveBackPoint");
                        fleetIndex++;
                    }
                }
            }
            // Every unused fleet number up to 512 gets a Commander tag of 0. LoadGame reads
            // Fleet1Commander to Fleet512Commander without TagExists and skips zeros, so these
            // sentinels keep it from missing tags. Example: with 30 fleets, Fleet31 to Fleet512
            // are written as 0. LoadGame never reads fleet numbers above 512.
            for (int remainingIndex = fleetIndex; remainingIndex <= 512; remainingIndex++)
            {
                es2Writer.Write<int>(0, "Fleet" + remainingIndex.ToString() + "Commander");
            }
            // These are running totals and counters kept on Informations. imperialRanks is an
            // array; the rest are single ints.
            es2Writer.Write<int>(Informations.Instance.imperialRanks, "InfoImperialRanks");
            es2Writer.Write<int>(Informations.Instance.planetGold, "InfoPlanetGold");
            es2Writer.Write<int>(Informations.Instance.manageGold, "InfoManageGold");
            es2Writer.Write<int>(Informations.Instance.recruitGold, "InfoRecruitGold");
            es2Writer.Write<int>(Informations.Instance.salaryGold, "InfoSalaryGold");
            es2Writer.Write<int>(Informations.Instance.retrieveGold, "InfoRetrieveGold");
            es2Writer.Write<int>(Informations.Instance.diplomacyGold, "InfoDiplomacyGold");
            es2Writer.Write<int>(Informations.Instance.eventGold, "InfoEventGold");
            es2Writer.Write<int>(Informations.Instance.tradeGold, "InfoTradeGold");
            es2Writer.Write<int>(Informations.Instance.investGold, "InfoInvestGold");
            es2Writer.Write<int>(Informations.Instance.revolutionGold, "InfoRevolutionGold");
            es2Writer.Write<int>(Informations.Instance.planetSupply, "InfoPlanetSupply");
            es2Writer.Write<int>(Informations.Instance.recruitSupply, "InfoRecruitSupply");
            es2Writer.Write<int>(Informations.Instance.upkeepSupply, "InfoUpkeepSupply");
            es2Writer.Write<int>(Informations.Instance.disbandSupply, "InfoDisbandSupply");
            es2Writer.Write<int>(Informations.Instance.trainSupply, "InfoTrainSupply");
            es2Writer.Write<int>(Informations.Instance.diplomacySupply, "InfoDiplomacySupply");
            es2Writer.Write<int>(Informations.Instance.eventSupply, "InfoEventSupply");
            es2Writer.Write<int>(Informations.Instance.tradeSupply, "InfoTradeSupply");
            es2Writer.Write<int>(Informations.Instance.battleGene, "InfoBattleGene");
            es2Writer.Write<int>(Informations.Instance.planetGene, "InfoPlanetGene");
            es2Writer.Write<int>(Informations.Instance.policyGenen, "InfoPolicyGenen");
            es2Writer.Write<int>(Informations.Instance.breedingGene, "InfoBreedingGene");
            es2Writer.Write<int>(Informations.Instance.upkeepGene, "InfoUpkeepGene");
            es2Writer.Write<int>(Informations.Instance.disbandGene, "InfoDisbandGene");
            es2Writer.Write<int>(Informations.Instance.trainGene, "InfoTrainGene");
            es2Writer.Write<int>(Informations.Instance.eventGene, "InfoEventGene");
            es2Writer.Write<int>(Informations.Instance.essenceGet, "InfoEssenceGet");
            es2Writer.Write<int>(Informations.Instance.essenceSpent, "InfoEssenceSpent");
            // Rogues are packed into 256 fixed rows of [id, month], with zeros after the last real
            // entry. LoadGame stops at the first id of 0 or less, and entries past 256 are not
            // written.
            int[,] rogueData = new int[256, 2];
            int rogueCount = Informations.Instance.rogueList.Count;
            for (int rogueIndex = 0; rogueIndex < 256; rogueIndex++)
            {
                if (rogueIndex < rogueCount)
                {
                    rogueData[rogueIndex,0] = Informations.Instance.rogueList[rogueIndex].id;
                    rogueData[rogueIndex,1] = Informations.Instance.rogueList[rogueIndex].month;
                }
                else
                {
                    rogueData[rogueIndex,0] = 0;
                    rogueData[rogueIndex,1] = 0;
                }
            }
            es2Writer.Write<int>(rogueData, "RogueList");
            // The alien rogue list uses the same [id, month] layout in 32 rows, with the same
            // zero-id end marker.
            int[,] alienRogueData = new int[32, 2];
            int alienRogueCount = Informations.Instance.alienRogueList.Count;
            for (int alienRogueIndex = 0; alienRogueIndex < 32; alienRogueIndex++)
            {
                if (alienRogueIndex < alienRogueCount)
                {
                    alienRogueData[alienRogueIndex,0] = Informations.Instance.alienRogueList[alienRogueIndex].id;
                    alienRogueData[alienRogueIndex,1] = Informations.Instance.alienRogueList[alienRogueIndex].month;
                }
                else
                {
                    alienRogueData[alienRogueIndex,0] = 0;
                    alienRogueData[alienRogueIndex,1] = 0;
                }
            }
            es2Writer.Write<int>(alienRogueData, "AlienRogueList");
            // Both war counters are arrays, restored with ReadArray.
            es2Writer.Write<int>(Informations.Instance.spaceWarCount, "InfoSpaceWarCount");
            es2Writer.Write<int>(Informations.Instance.planetWarCount, "InfoPlanetWarCount");
            // When there is no strategy mission the array stays all zeros, and LoadGame turns a
            // first element of 0 into a null mission. When there is one, eleven ints are stored,
            // id through failCount. LoadGame reads them back by index 0 to 10 in the same order.
            int[] strategyMissionData = new int[7];
            if (Informations.Instance.strategyMission != null)
            {
                Mission strategyMission = Informations.Instance.strategyMission;
                strategyMissionData = new int[]
                {
                    strategyMission.id,
                    strategyMission.missionName,
                    strategyMission.detail,
                    strategyMission.target,
                    strategyMission.targetCount,
                    strategyMission.targetCount2,
                    strategyMission.monthLimit,
                    strategyMission.successType,
                    strategyMission.successCount,
                    strategyMission.failType,
                    strategyMission.failCount
                };
            }
            es2Writer.Write<int>(strategyMissionData, "InfoStrategyMission");
            es2Writer.Save();
        }
    }

    /// <summary>
    /// Restores a slot into the objects Informations already holds, so the game data must be set up
    /// before this runs. A missing file leaves everything unchanged. The order matters: each
    /// faction's fleet and planet lists are cleared in the faction pass before the planet pass and
    /// fleet pass add entries back. Moving the clear after those passes would wipe the restored
    /// ownership.
    /// </summary>
    public static void LoadGame(int num)
    {
        string name = "savedata" + num.ToString() + ".cg2";
        if (File.Exists(Application.persistentDataPath + "/" + name))
        {
            using (ES2Reader es2Reader = ES2Reader.Create(name))
            {
                // The Controller fields from here through SuppliesSellingRate are read without
                // TagExists, so every slot file must hold these tags.
                Controller.playFaction = es2Reader.Read<int>("PlayFaction");
                Controller.month = es2Reader.Read<int>("playMonth");
                Controller.teaching = es2Reader.Read<bool>("playTeaching");
                Controller.teachStep = es2Reader.Read<int>("playTeachStep");
                Controller.teachStepSuccess = es2Reader.Read<bool>("playTeachStepSuccess");
                Controller.missionSuccess = es2Reader.Read<bool>("MissionSuccess");
                Controller.missionCount = es2Reader.Read<int>("MissionCount");
                // These are read as bool arrays and replace the current arrays outright.
                Controller.battleConversationFriendRecord = es2Reader.ReadArray<bool>("BattleConversationFriendRecord");
                Controller.battleConversationEnemyRecord = es2Reader.ReadArray<bool>("BattleConversationEnemyRecord");
                Controller.isBeginning = es2Reader.Read<bool>("IsBeginning");
                Controller.historyEvents = es2Reader.ReadArray<bool>("HistoryEvents");
                Controller.imperialFoe = es2Reader.Read<int>("ImperialFoe");
                Controller.isPrincessWandering = es2Reader.Read<bool>("IsPrincessWandering");
                Controller.alienDirection = es2Reader.Read<int>("AlienDirection");
                Controller.blackDragonDead = es2Reader.Read<bool>("BlackDragonDead");
                Controller.suppliesSellingRate = es2Reader.Read<int>("SuppliesSellingRate");
                // If IsAutoUpgrate or IsAlienInvasion is missing, the current value is kept,
                // because there is no else branch. The Ark fields below are reset instead.
                if (es2Reader.TagExists("IsAutoUpgrate"))
                {
                    Controller.isAutoUpgrate = es2Reader.Read<bool>("IsAutoUpgrate");
                }
                if (es2Reader.TagExists("IsAlienInvasion"))
                {
                    Controller.isAlienInvasion = es2Reader.Read<bool>("IsAlienInvasion");
                }
                // Each missing Ark tag resets its field to 0 or false, so values from a previous
                // game do not carry into a save that lacks them.
                if (es2Reader.TagExists("ArkPlanet"))
                {
                    Controller.arkPlanet = es2Reader.Read<int>("ArkPlanet");
                }
                else
                {
                    Controller.arkPlanet = 0;
                }
                if (es2Reader.TagExists("ArkLeavingMonth"))
                {
                    Controller.arkLeavingMonth = es2Reader.Read<int>("ArkLeavingMonth");
                }
                else
                {
                    Controller.arkLeavingMonth = 0;
                }
                if (es2Reader.TagExists("ArkKnowledge"))
                {
                    Controller.arkKnowledge = es2Reader.Read<int>("ArkKnowledge");
                }
                else
                {
                    Controller.arkKnowledge = 0;
                }
                if (es2Reader.TagExists("IsArkKnowledgeSellOut"))
                {
                    Controller.isArkKnowledgeSellOut = es2Reader.Read<bool>("IsArkKnowledgeSellOut");
                }
                else
                {
                    Controller.isArkKnowledgeSellOut = false;
                }
                if (es2Reader.TagExists("ArkBlueprint"))
                {
                    Controller.arkBlueprint = es2Reader.Read<int>("ArkBlueprint");
                }
                else
                {
                    Controller.arkBlueprint = 0;
                }
                if (es2Reader.TagExists("IsArkBlueprintSellOut"))
                {
                    Controller.isArkBlueprintSellOut = es2Reader.Read<bool>("IsArkBlueprintSellOut");
                }
                else
                {
                    Controller.isArkBlueprintSellOut = false;
                }
                if (es2Reader.TagExists("ArkSkillchip"))
                {
                    Controller.arkSkillchip = es2Reader.Read<int>("ArkSkillchip");
                }
                else
                {
                    Controller.arkSkillchip = 0;
                }
                if (es2Reader.TagExists("IsArkSkillchipSellOut"))
                {
                    Controller.isArkSkillchipSellOut = es2Reader.Read<bool>("IsArkSkillchipSellOut");
                }
                else
                {
                    Controller.isArkSkillchipSellOut = false;
                }
                // A missing economics level defaults to 1, not 0, for both the player and the AI.
                if (es2Reader.TagExists("PlayerEconomicsLevel"))
                {
                    Controller.playerEconomicsLevel = es2Reader.Read<int>("PlayerEconomicsLevel");
                }
                else
                {
                    Controller.playerEconomicsLevel = 1;
                }
                if (es2Reader.TagExists("AIEconomicsLevel"))
                {
                    Controller.AIEconomicsLevel = es2Reader.Read<int>("AIEconomicsLevel");
                }
                else
                {
                    Controller.AIEconomicsLevel = 1;
                }
                // Commanders are restored only if they exist in memory and their Military tag is
                // present. Otherwise the commander keeps its current values.
                for (int i = 1; i <= Informations.commanderNum; i++)
                {
                    Commander commander = Informations.Instance.GetCommander(i);
                    if (commander != null && es2Reader.TagExists("Commander" + i.ToString() + "Military"))
                    {
                        commander.military = es2Reader.Read<int>("Commander" + i.ToString() + "Military");
                        commander.intellect = es2Reader.Read<int>("Commander" + i.ToString() + "Intellect");
                        commander.admin = es2Reader.Read<int>("Commander" + i.ToString() + "Admin");
                        commander.skills = es2Reader.ReadArray<int>("Commander" + i.ToString() + "Skills");
                        commander.breeding = es2Reader.Read<int>("Commander" + i.ToString() + "Breeding");
                        commander.star = es2Reader.Read<int>("Commander" + i.ToString() + "Star");
                        commander.exp = es2Reader.Read<int>("Commander" + i.ToString() + "Exp");
                        // Custom data is read only for ids 220 to 239, and only when the Portrait
                        // tag exists, so a slot without these tags leaves those commanders' extra
                        // fields untouched.
                        if (i > 219 && i < 240 && es2Reader.TagExists("CustomCommander" + i.ToString() + "Portrait"))
                        {
                            commander.portrait = es2Reader.Read<int>("CustomCommander" + i.ToString() + "Portrait");
                            commander.npc = es2Reader.Read<int>("CustomCommander" + i.ToString() + "Npc");
                            commander.species = es2Reader.Read<int>("CustomCommander" + i.ToString() + "Species");
                            commander.personality = es2Reader.Read<int>("CustomCommander" + i.ToString() + "Personality");
                            commander.needPrestige = es2Reader.Read<int>("CustomCommander" + i.ToString() + "NeedPrestige");
                            commander.talent = es2Reader.Read<int>("CustomCommander" + i.ToString() + "Talent");
                            commander.strategy = es2Reader.Read<int>("CustomCommander" + i.ToString() + "Strategy");
                            commander.tactics = es2Reader.Read<int>("CustomCommander" + i.ToString() + "Tactics");
                            commander.levelUpType = es2Reader.Read<int>("CustomCommander" + i.ToString() + "LevelUpType");
                            commander.flagUnit = es2Reader.Read<int>("CustomCommander" + i.ToString() + "FlagUnit");
                            commander.favourUnits = es2Reader.ReadArray<int>("CustomCommander" + i.ToString() + "FavourUnits");

                            // The saved text is copied into all four language fields, EN, CN, TC
                            // and JP, so the custom name reads the same whatever language is
                            // selected. It is stored at the commander's name id minus one, the
                            // same id SaveGame resolved through GetMenuName.
                            string cusName = es2Reader.Read<string>("CustomCommander" + i.ToString() + "NameText");
                            LanguageData customName = new LanguageData{
                                EN = cusName,
                                CN = cusName,
                                TC = cusName,
                                JP = cusName
                            };
                            LanguageCollect.Instance.SetMenuName(commander.name - 1, customName);
                            // Info text is restored the same way, at the info id minus one.
                            string cusInfo = es2Reader.Read<string>("CustomCommander" + i.ToString() + "InfoText");
                            LanguageData customInfo = new LanguageData{
                                EN = cusInfo,
                                CN = cusInfo,
                                TC = cusInfo,
                                JP = cusInfo
                            };
                            LanguageCollect.Instance.SetMenuName(commander.info - 1, customInfo);
                            // Strategy speech text is restored at its id minus one. The tag is
                            // read as "StrategySpeeking", matching the writer.
                            string cusStrategySpeeking = es2Reader.Read<string>("CustomCommander" + i.ToString() + "StrategySpeeking");
                            LanguageData customStrategySpeeking = new LanguageData{
                                EN = cusStrategySpeeking,
                                CN = cusStrategySpeeking,
                                TC = cusStrategySpeeking,
                                JP = cusStrategySpeeking
                            };
                            LanguageCollect.Instance.SetMenuName(commander.strategySpeeking - 1, customStrategySpeeking);
                            // Tactics speech text is restored last, under the
                            // "TacticsSpeakingText" tag, at its id minus one.
                            string cusTacticsSpeeking = es2Reader.Read<string>("CustomCommander" + i.ToString() + "TacticsSpeakingText");
                            LanguageData customTacticsSpeeking = new LanguageData{
                                EN = cusTacticsSpeeking,
                                CN = cusTacticsSpeeking,
                                TC = cusTacticsSpeeking,
                                JP = cusTacticsSpeeking
                            };
                            LanguageCollect.Instance.SetMenuName(commander.tacticsSpeaking - 1, customTacticsSpeeking);
                        }
                    }
                }
                // Factions run from 0 and are restored only if they exist and have a Status tag. A
                // skipped faction keeps its current fleets and planets, because the lists are
                // cleared only inside this block.
                for (int j = 0; j < Informations.factionNum; j++)
                {
                    Faction faction = Informations.Instance.GetFaction(j);
                    if (faction != null && es2Reader.TagExists("Faction" + j.ToString() + "Status"))
                    {
                        faction.name = es2Reader.Read<int>("Faction" + j.ToString() + "Name");
                        faction.factionStatus = es2Reader.Read<int>("Faction" + j.ToString() + "Status");
                        faction.factionFlag = es2Reader.Read<int>("Faction" + j.ToString() + "Flag");
                        faction.colorStyle = es2Reader.Read<int>("Faction" + j.ToString() + "ColorStyle");
                        faction.roomStyle = es2Reader.Read<int>("Faction" + j.ToString() + "RoomStyle");
                        // Exactly 24 rows are unpacked, so the saved table needs at least 24 rows
                        // and policyStatus at least 24 elements.
                        int[,] policyData = es2Reader.Read2DArray<int>("Faction" + j.ToString() + "PolicyStatus");
                        for (int k = 0; k < 24; k++)
                        {
                            faction.policyStatus[k].learned = policyData[k,0];
                            faction.policyStatus[k].learningTime = policyData[k,1];
                        }
                        int[,] alienStudyData = es2Reader.Read2DArray<int>("Faction" + j.ToString() + "AlienStudyStatus");
                        for (int l = 0; l < 24; l++)
                        {
                            faction.alienStudyStatus[l].learned = alienStudyData[l,0];
                            faction.alienStudyStatus[l].learningTime = alienStudyData[l,1];
                        }
                        faction.battleFallDialogue = es2Reader.Read<int>("Faction" + j.ToString() + "BattleFallDialogue");
                        faction.leader = es2Reader.Read<int>("Faction" + j.ToString() + "Leader");
                        faction.leaderTitle = es2Reader.Read<int>("Faction" + j.ToString() + "LeadTitle");
                        // These lists replace the faction's current lists outright rather than
                        // being merged into them.
                        faction.buildableForts = es2Reader.ReadList<int>("Faction" + j.ToString() + "BuildableForts");
                        faction.buildableUnits = es2Reader.ReadList<int>("Faction" + j.ToString() + "BuildableUnits");
                        faction.prestige = es2Reader.Read<int>("Faction" + j.ToString() + "Prestige");
                        faction.gold = es2Reader.Read<int>("Faction" + j.ToString() + "Gold");
                        faction.supply = es2Reader.Read<int>("Faction" + j.ToString() + "Supply");
                        faction.learningPoint = es2Reader.Read<int>("Faction" + j.ToString() + "LearningPoint");
                        faction.alienKnowledge = es2Reader.Read<int>("Faction" + j.ToString() + "AlienKnowledge");
                        faction.lifeGene = es2Reader.Read<int>("Faction" + j.ToString() + "LifeGene");
                        faction.essence = es2Reader.Read<int>("Faction" + j.ToString() + "Essence");
                        faction.chips = es2Reader.ReadArray<int>("Faction" + j.ToString() + "Chips");
                        faction.suzerain = es2Reader.Read<int>("Faction" + j.ToString() + "Suzerain");
                        faction.vassals = es2Reader.ReadList<int>("Faction" + j.ToString() + "Vassals");
                        faction.allies = es2Reader.ReadList<int>("Faction" + j.ToString() + "Allies");
                        faction.enemies = es2Reader.ReadList<int>("Faction" + j.ToString() + "Enemies");
                        // The dictionary replaces the current relation table outright.
                        faction.relationTable = es2Reader.ReadDictionary<int, int>("Faction" + j.ToString() + "RelationTable");
                        // The loop runs over the saved length, so faction.diplomacyOver must be at
                        // least that long. Any slots past the saved length keep their current
                        // value.
                        int[] diplomacyOverData = es2Reader.ReadArray<int>("Faction" + j.ToString() + "DiplomacyOver");
                        for (int m = 0; m < diplomacyOverData.Length; m++)
                        {
                            if (diplomacyOverData[m] == 1)
                            {
                                faction.diplomacyOver[m] = true;
                            }
                            else
                            {
                                faction.diplomacyOver[m] = false;
                            }
                        }
                        // If the saved array is shorter than factionNum, a new array of length
                        // factionNum is made, the first factionNum - 1 entries are copied and the
                        // last is set to 0. Example: with factionNum 41 and a saved length of 40,
                        // indices 0 to 39 are copied and index 40 becomes 0. A saved array of full
                        // length or longer is used as it is.
                        int[] peaceTimeData = es2Reader.ReadArray<int>("Faction" + j.ToString() + "PeaceTime");
                        if (peaceTimeData.Length < Informations.factionNum)
                        {
                            faction.peaceTime = new int[Informations.factionNum];
                            for (int n = 0; n < Informations.factionNum - 1; n++)
                            {
                                faction.peaceTime[n] = peaceTimeData[n];
                            }
                            faction.peaceTime[Informations.factionNum - 1] = 0;
                        }
                        else
                        {
                            faction.peaceTime = peaceTimeData;
                        }
                        faction.marshal = es2Reader.Read<int>("Faction" + j.ToString() + "Marshal");
                        faction.counsellor = es2Reader.Read<int>("Faction" + j.ToString() + "Counsellor");
                        faction.treasurer = es2Reader.Read<int>("Faction" + j.ToString() + "Treasurer");
                        faction.alienUnlocked = es2Reader.Read<bool>("Faction" + j.ToString() + "AlienUnlocked");
                        faction.skillChipProduced = es2Reader.Read<int>("Faction" + j.ToString() + "SkillChipProduced");
                        faction.bioChipProduced = es2Reader.Read<int>("Faction" + j.ToString() + "BioChipProduced");
                        faction.influence = es2Reader.Read<int>("Faction" + j.ToString() + "Influence");
                        faction.mercenaryReputation = es2Reader.Read<int>("Faction" + j.ToString() + "MercenaryReputation");
                        faction.assassinReputation = es2Reader.Read<int>("Faction" + j.ToString() + "AssassinReputation");
                        faction.focusFleets = es2Reader.ReadArray<int>("Faction" + j.ToString() + "FocusFleets");
                        // All five proposal arrays are read before any are used. The current
                        // proposal becomes an empty Proposal when its first value, the commander
                        // id, is not above 0.
                        int[] currentProposalData = es2Reader.ReadArray<int>("Faction" + j.ToString() + "Proposal");
                        int[] proposalData0 = es2Reader.ReadArray<int>("Faction" + j.ToString() + "Proposals0");
                        int[] proposalData1 = es2Reader.ReadArray<int>("Faction" + j.ToString() + "Proposals1");
                        int[] proposalData2 = es2Reader.ReadArray<int>("Faction" + j.ToString() + "Proposals2");
                        int[] proposalData3 = es2Reader.ReadArray<int>("Faction" + j.ToString() + "Proposals3");
                        if (currentProposalData[0] > 0)
                        {
                            faction.currentProposal = new Proposal(currentProposalData);
                        }
                        else
                        {
                            faction.currentProposal = new Proposal();
                        }
                        // The list is rebuilt from scratch, in slot order, from slots whose first
                        // value is above 0. An empty slot does not stop later slots from being
                        // added.
                        faction.proposals = new List<Proposal>();
                        if (proposalData0[0] > 0)
                        {
                            faction.proposals.Add(new Proposal(proposalData0));
                        }
                        if (proposalData1[0] > 0)
                        {
                            faction.proposals.Add(new Proposal(proposalData1));
                        }
                        if (proposalData2[0] > 0)
                        {
                            faction.proposals.Add(new Proposal(proposalData2));
                        }
                        if (proposalData3[0] > 0)
                        {
                            faction.proposals.Add(new Proposal(proposalData3));
                        }
                        faction.tradingTimeUsed = es2Reader.Read<int>("Faction" + j.ToString() + "TradingTimeUsed");
                        // The list is rebuilt until the first row whose id is 0 or less. Rows
                        // after such a row are ignored even if they hold data.
                        int[,] capturedData = es2Reader.Read2DArray<int>("Faction" + j.ToString() + "CapturedUnits");
                        faction.capturedUnits = new List<CapturedUnit>();
                        for (int capturedIndex = 0; capturedIndex < 50; capturedIndex++)
                        {
                            if (capturedData[capturedIndex,0] <= 0)
                            {
                                break;
                            }
                            int capturedId = capturedData[capturedIndex,0];
                            int capturedExp = capturedData[capturedIndex,1];
                            faction.capturedUnits.Add(new CapturedUnit(capturedId, capturedExp));
                        }
                        faction.garageLevel = es2Reader.Read<int>("Faction" + j.ToString() + "GarageLevel");
                        // Mercenary missions follow the proposal pattern: a first value, the
                        // planet id, of 0 or less means empty. The list is rebuilt from non-empty
                        // slots in order.
                        int[] currentMercenaryData = es2Reader.ReadArray<int>("Faction" + j.ToString() + "MercenaryMission");
                        int[] mercenaryData0 = es2Reader.ReadArray<int>("Faction" + j.ToString() + "MercenaryMission0");
                        int[] mercenaryData1 = es2Reader.ReadArray<int>("Faction" + j.ToString() + "MercenaryMission1");
                        int[] mercenaryData2 = es2Reader.ReadArray<int>("Faction" + j.ToString() + "MercenaryMission2");
                        int[] mercenaryData3 = es2Reader.ReadArray<int>("Faction" + j.ToString() + "MercenaryMission3");
                        if (currentMercenaryData[0] > 0)
                        {
                            faction.currentMercenaryMission = new MercenaryMission(currentMercenaryData);
                        }
                        else
                        {
                            faction.currentMercenaryMission = new MercenaryMission();
                        }
                        faction.mercenaryMissions = new List<MercenaryMission>();
                        if (mercenaryData0[0] > 0)
                        {
                            faction.mercenaryMissions.Add(new MercenaryMission(mercenaryData0));
                        }
                        if (mercenaryData1[0] > 0)
                        {
                            faction.mercenaryMissions.Add(new MercenaryMission(mercenaryData1));
                        }
                        if (mercenaryData2[0] > 0)
                        {
                            faction.mercenaryMissions.Add(new MercenaryMission(mercenaryData2));
                        }
                        if (mercenaryData3[0] > 0)
                        {
                            faction.mercenaryMissions.Add(new MercenaryMission(mercenaryData3));
                        }
                        // Assassin missions follow the same pattern, keyed on the first value,
                        // targetFa.
                        int[] currentAssassinData = es2Reader.ReadArray<int>("Faction" + j.ToString() + "AssassinMission");
                        int[] assassinData0 = es2Reader.ReadArray<int>("Faction" + j.ToString() + "AssassinMission0");
                        int[] assassinData1 = es2Reader.ReadArray<int>("Faction" + j.ToString() + "AssassinMission1");
                        int[] assassinData2 = es2Reader.ReadArray<int>("Faction" + j.ToString() + "AssassinMission2");
                        int[] assassinData3 = es2Reader.ReadArray<int>("Faction" + j.ToString() + "AssassinMission3");
                        if (currentAssassinData[0] > 0)
                        {
                            faction.currentAssassinMission = new AssassinMission(currentAssassinData);
                        }
                        else
                        {
                            faction.currentAssassinMission = new AssassinMission();
                        }
                        faction.assassinMissions = new List<AssassinMission>();
                        if (assassinData0[0] > 0)
                        {
                            faction.assassinMissions.Add(new AssassinMission(assassinData0));
                        }
                        if (assassinData1[0] > 0)
                        {
                            faction.assassinMissions.Add(new AssassinMission(assassinData1));
                        }
                        if (assassinData2[0] > 0)
                        {
                            faction.assassinMissions.Add(new AssassinMission(assassinData2));
                        }
                        if (assassinData3[0] > 0)
                        {
                            faction.assassinMissions.Add(new AssassinMission(assassinData3));
                        }
                        // These arrays and the decodingUnits dictionary replace the current values
                        // outright. They have no TagExists guard, so the tags must be present.
                        faction.mercenaryBonus = es2Reader.ReadArray<int>("Faction" + j.ToString() + "MercenaryBonus");
                        faction.assassinBonus = es2Reader.ReadArray<int>("Faction" + j.ToString() + "AssassinBonus");
                        faction.decodingUnits = es2Reader.ReadDictionary<int, int>("Faction" + j.ToString() + "DecodingUnits");
                        faction.revolutionActionsOver = es2Reader.ReadArray<bool>("Faction" + j.ToString() + "RevolutionActionsOver");
                        faction.planetAgents = es2Reader.ReadArray<bool>("Faction" + j.ToString() + "PlanetAgents");
                        // These three are the optional faction fields, each reset to 0 when
                        // absent.
                        if (es2Reader.TagExists("Faction" + j.ToString() + "Capital"))
                        {
                            faction.capital = es2Reader.Read<int>("Faction" + j.ToString() + "Capital");
                        }
                        else
                        {
                            faction.capital = 0;
                        }
                        if (es2Reader.TagExists("Faction" + j.ToString() + "ArkRelationship"))
                        {
                            faction.arkRelationship = es2Reader.Read<int>("Faction" + j.ToString() + "ArkRelationship");
                        }
                        else
                        {
                            faction.arkRelationship = 0;
                        }
                        if (es2Reader.TagExists("Faction" + j.ToString() + "ChangeCapitalTime"))
                        {
                            faction.changeCapitalTime = es2Reader.Read<int>("Faction" + j.ToString() + "ChangeCapitalTime");
                        }
                        else
                        {
                            faction.changeCapitalTime = 0;
                        }
                        // Custom data for factions 38 to 40 is restored only if the FactionSide
                        // tag exists.
                        if (j >= 38 && j <= 40 && es2Reader.TagExists("CustomFaction" + j.ToString() + "FactionSide"))
                        {
                            faction.factionSide = es2Reader.Read<int>("CustomFaction" + j.ToString() + "FactionSide");
                            faction.fleetModel = es2Reader.Read<int>("CustomFaction" + j.ToString() + "FleetModel");
                            faction.policyId = es2Reader.Read<int>("CustomFaction" + j.ToString() + "PolicyId");
                            faction.officer = es2Reader.Read<int>("CustomFaction" + j.ToString() + "Officer");
                            faction.customPlanet = es2Reader.Read<int>("CustomFaction" + j.ToString() + "CustomPlanet");
                            string cusName = es2Reader.Read<string>("CustomFaction" + j.ToString() + "NameText");
                            LanguageData customName = new LanguageData{
                                EN = cusName,
                                CN = cusName,
                                TC = cusName,
                                JP = cusName
                            };
                            // This uses faction.name as read earlier in this same block, so the
                            // Name tag must be restored before this line to put the text at the
                            // right id.
                            LanguageCollect.Instance.SetMenuName(faction.name - 1, customName);
                            string cusleaderTitle = es2Reader.Read<string>("CustomFaction" + j.ToString() + "leaderTitle");
                            LanguageData customleaderTitle = new LanguageData{
                                EN = cusleaderTitle,
                                CN = cusleaderTitle,
                                TC = cusleaderTitle,
                                JP = cusleaderTitle
                            };
                            // The leader title text goes to the leaderTitle id minus one, using
                            // the value read from the LeadTitle tag above.
                            LanguageCollect.Instance.SetMenuName(faction.leaderTitle - 1, customleaderTitle);
                        }
                        // Both lists are emptied here so that the planet and fleet passes below
                        // can rebuild them from the saved owner of each planet and fleet.
                        faction.fleets.Clear();
                        faction.planets.Clear();
                    }
                }
                // Every planet from 1 to planetNum is read without a null check and without
                // TagExists, apart from LaborSetting. A missing LaborSetting leaves the current
                // value.
                for (int planetIndex = 1; planetIndex <= Informations.planetNum; planetIndex++)
                {
                    Planet planet = Informations.Instance.GetPlanet(planetIndex);
                    planet.faction = es2Reader.Read<int>("Planet" + planetIndex.ToString() + "Faction");
                    planet.isWasteland = es2Reader.Read<bool>("Planet" + planetIndex.ToString() + "Wasteland");
                    planet.defense = es2Reader.Read<int>("Planet" + planetIndex.ToString() + "Defense");
                    planet.resistance = es2Reader.Read<int>("Planet" + planetIndex.ToString() + "Resistance");
                    planet.labourPoint = es2Reader.Read<int>("Planet" + planetIndex.ToString() + "LabourPoint");
                    planet.HQlevel = es2Reader.Read<int>("Planet" + planetIndex.ToString() + "HQlevel");
                    planet.orbitalBuilding = es2Reader.ReadArray<int>("Planet" + planetIndex.ToString() + "OrbitalBuilding");
                    planet.orbitalBuildingLevel = es2Reader.ReadArray<int>("Planet" + planetIndex.ToString() + "OrbitalBuildingLevel");
                    planet.orbitalDefense = es2Reader.ReadArray<int>("Planet" + planetIndex.ToString() + "OrbitalDefense");
                    planet.orbitalMine = es2Reader.ReadArray<int>("Planet" + planetIndex.ToString() + "OrbitalMine");
                    planet.surfaceBuilding = es2Reader.ReadArray<int>("Planet" + planetIndex.ToString() + "SurfaceBuilding");
                    planet.surfaceBuildingLevel = es2Reader.ReadArray<int>("Planet" + planetIndex.ToString() + "SurfaceBuildingLevel");
                    planet.surfaceDefense = es2Reader.ReadArray<int>("Planet" + planetIndex.ToString() + "SurfaceDefense");
                    planet.shipProduced = es2Reader.Read<int>("Planet" + planetIndex.ToString() + "ShipProduced");
                    planet.armProduced = es2Reader.Read<int>("Planet" + planetIndex.ToString() + "ArmProduced");
                    if (es2Reader.TagExists("Planet" + planetIndex.ToString() + "LaborSetting"))
                    {
                        planet.laborSetting = es2Reader.Read<int>("Planet" + planetIndex.ToString() + "LaborSetting");
                    }
                    // Ownership is rebuilt from each planet's saved faction id by adding the
                    // planet id to that faction's freshly cleared list. The saved faction id must
                    // resolve through GetFaction.
                    Informations.Instance.GetFaction(planet.faction).planets.Add(planetIndex);
                }
                // All 512 Commander tags are read, matching the zero sentinels SaveGame writes. A
                // value of 0 or less means no fleet under that number.
                for (int fleetIndex = 1; fleetIndex <= 512; fleetIndex++)
                {
                    int commanderId = es2Reader.Read<int>("Fleet" + fleetIndex.ToString() + "Commander");
                    if (commanderId > 0)
                    {
                        // A fresh Fleet is built for each saved one. The flagship goes into the
                        // unit list first, then escorts in slot order. Each Unit gets its mold,
                        // exp, owning fleet and flagship flag from its constructor, with power and
                        // energy set afterwards.
                        Fleet fleet = new Fleet();
                        fleet.commander = commanderId;
                        fleet.faction = es2Reader.Read<int>("Fleet" + fleetIndex.ToString() + "Faction");
                        int[] flagshipData = es2Reader.ReadArray<int>("Fleet" + fleetIndex.ToString() + "Flagship");
                        fleet.units = new List<Unit>();
                        if (flagshipData[0] > 0)
                        {
                            Unit flagshipUnit = new Unit(flagshipData[0], flagshipData[1], fleet, true);
                            flagshipUnit.power = flagshipData[2];
                            flagshipUnit.energy = flagshipData[3];
                            fleet.units.Add(flagshipUnit);
                        }
                        // Escort slots are read from 1 to 14, and only those whose first value,
                        // the Mold, is above 0 are added. Empty slots in between do not stop later
                        // ones.
                        for (int slot = 1; slot <= 14; slot++)
                        {
                            int[] unitData = es2Reader.ReadArray<int>("Fleet" + fleetIndex.ToString() + "Unit" + slot.ToString());
                            if (unitData[0] > 0)
                            {
                                Unit escortUnit = new Unit(unitData[0], unitData[1], fleet, false);
                                escortUnit.power = unitData[2];
                                escortUnit.energy = unitData[3];
                                fleet.units.Add(escortUnit);
                            }
                        }
                        fleet.lost = es2Reader.Read<int>("Fleet" + fleetIndex.ToString() + "Lost");
                        int[] pointData = es2Reader.ReadArray<int>("Fleet" + fleetIndex.ToString() + "Point");
                        fleet.point = new BiasPoint(pointData[0], pointData[1]);
                        fleet.status = es2Reader.ReadList<int>("Fleet" + fleetIndex.ToString() + "Status");
                        fleet.hateFleet = es2Reader.Read<int>("Fleet" + fleetIndex.ToString() + "HateFleet");
                        fleet.actOver = es2Reader.Read<bool>("Fleet" + fleetIndex.ToString() + "ActOver");
                        fleet.rebelPlanet = es2Reader.Read<int>("Fleet" + fleetIndex.ToString() + "RebelPlanet");
                        int[] deadPointData = es2Reader.ReadArray<int>("Fleet" + fleetIndex.ToString() + "DeadPoint");
                        fleet.deadPoint = new BiasPoint(deadPointData[0], deadPointData[1]);
                        fleet.isSleep = es2Reader.Read<bool>("Fleet" + fleetIndex.ToString() + "Sleep");
                        fleet.dir = (Directions)es2Reader.Read<int>("Fleet" + fleetIndex.ToString() + "Dir");
                        // The fleet is handed to its faction's AddSortFleet here. BreedingUsed,
                        // StrategyPoint, FromFaction and MoveBackPoint are assigned to it after
                        // this call.
                        Informations.Instance.GetFaction(fleet.faction).AddSortFleet(fleet);
                        fleet.breedingUsed = es2Reader.Read<int>("Fleet" + fleetIndex.ToString() + "BreedingUsed");
                        fleet.strategyPoint = es2Reader.Read<int>("Fleet" + fleetIndex.ToString() + "StrategyPoint");
                        fleet.fromFaction = es2Reader.Read<int>("Fleet" + fleetIndex.ToString() + "FromFaction");
                        // MoveBackPoint is optional. Without it, the fleet keeps whatever
                        // moveBackPoint a new Fleet starts with.
                        if (es2Reader.TagExists("Fleet" + fleetIndex.ToString() + "MoveBackPoint"))
                        {
                            int[] moveBackPointData = es2Reader.ReadArray<int>("Fleet" + fleetIndex.ToString() + "MoveBackPoint");
                            fleet.moveBackPoint = new BiasPoint(moveBackPointData[0], moveBackPointData[1]);
                        }
                    }
                }
                // These statistics are read without TagExists and overwrite the current values.
                Informations.Instance.imperialRanks = es2Reader.ReadArray<int>("InfoImperialRanks");
                Informations.Instance.planetGold = es2Reader.Read<int>("InfoPlanetGold");
                Informations.Instance.manageGold = es2Reader.Read<int>("InfoManageGold");
                Informations.Instance.recruitGold = es2Reader.Read<int>("InfoRecruitGold");
                Informations.Instance.salaryGold = es2Reader.Read<int>("InfoSalaryGold");
                Informations.Instance.retrieveGold = es2Reader.Read<int>("InfoRetrieveGold");
                Informations.Instance.diplomacyGold = es2Reader.Read<int>("InfoDiplomacyGold");
                Informations.Instance.eventGold = es2Reader.Read<int>("InfoEventGold");
                Informations.Instance.tradeGold = es2Reader.Read<int>("InfoTradeGold");
                Informations.Instance.investGold = es2Reader.Read<int>("InfoInvestGold");
                Informations.Instance.revolutionGold = es2Reader.Read<int>("InfoRevolutionGold");
                Informations.Instance.planetSupply = es2Reader.Read<int>("InfoPlanetSupply");
                Informations.Instance.recruitSupply = es2Reader.Read<int>("InfoRecruitSupply");
                Informations.Instance.upkeepSupply = es2Reader.Read<int>("InfoUpkeepSupply");
                Informations.Instance.disbandSupply = es2Reader.Read<int>("InfoDisbandSupply");
                Informations.Instance.trainSupply = es2Reader.Read<int>("InfoTrainSupply");
                Informations.Instance.diplomacySupply = es2Reader.Read<int>("InfoDiplomacySupply");
                Informations.Instance.eventSupply = es2Reader.Read<int>("InfoEventSupply");
                Informations.Instance.tradeSupply = es2Reader.Read<int>("InfoTradeSupply");
                Informations.Instance.battleGene = es2Reader.Read<int>("InfoBattleGene");
                Informations.Instance.planetGene = es2Reader.Read<int>("InfoPlanetGene");
                Informations.Instance.policyGenen = es2Reader.Read<int>("InfoPolicyGenen");
                Informations.Instance.breedingGene = es2Reader.Read<int>("InfoBreedingGene");
                Informations.Instance.upkeepGene = es2Reader.Read<int>("InfoUpkeepGene");
                Informations.Instance.disbandGene = es2Reader.Read<int>("InfoDisbandGene");
                Informations.Instance.trainGene = es2Reader.Read<int>("InfoTrainGene");
                Informations.Instance.eventGene = es2Reader.Read<int>("InfoEventGene");
                Informations.Instance.essenceGet = es2Reader.Read<int>("InfoEssenceGet");
                Informations.Instance.essenceSpent = es2Reader.Read<int>("InfoEssenceSpent");
                // The rogue list is cleared and rebuilt until the first id of 0 or less, so at
                // most 256 entries come back.
                Informations.Instance.rogueList.Clear();
                int[,] rogueData = es2Reader.Read2DArray<int>("RogueList");
                for (int rogueIndex = 0; rogueIndex < 256; rogueIndex++)
                {
                    int rogueId = rogueData[rogueIndex,0];
                    if (rogueId <= 0)
                    {
                        break;
                    }
                    int month = rogueData[rogueIndex,1];
                    Informations.Instance.rogueList.Add(new Rogue(rogueId, month));
                }
                // The alien rogue list is rebuilt the same way, from at most 32 rows.
                Informations.Instance.alienRogueList.Clear();
                int[,] alienRogueData = es2Reader.Read2DArray<int>("AlienRogueList");
                for (int alienRogueIndex = 0; alienRogueIndex < 32; alienRogueIndex++)
                {
                    int alienRogueId = alienRogueData[alienRogueIndex,0];
                    if (alienRogueId <= 0)
                    {
                        break;
                    }
                    int alienRogueMonth = alienRogueData[alienRogueIndex,1];
                    Informations.Instance.alienRogueList.Add(new Rogue(alienRogueId, alienRogueMonth));
                }
                Informations.Instance.spaceWarCount = new int[80];
                Informations.Instance.planetWarCount = new int[80];
                Informations.Instance.spaceWarCount = es2Reader.ReadArray<int>("InfoSpaceWarCount");
                Informations.Instance.planetWarCount = es2Reader.ReadArray<int>("InfoPlanetWarCount");
                // A first element of 0 clears the mission and returns. This is the last step, so
                // nothing is skipped, and the using block still disposes the reader on return.
                int[] strategyMissionData = es2Reader.ReadArray<int>("InfoStrategyMission");
                if (strategyMissionData[0] == 0)
                {
                    Informations.Instance.strategyMission = null;
                    return;
                }
                // A new Mission is filled from indices 0 to 10 in the order SaveGame wrote them,
                // id through failCount.
                Informations.Instance.strategyMission = new Mission();
                Informations.Instance.strategyMission.id = strategyMissionData[0];
                Informations.Instance.strategyMission.missionName = strategyMissionData[1];
                Informations.Instance.strategyMission.detail = strategyMissionData[2];
                Informations.Instance.strategyMission.target = strategyMissionData[3];
                Informations.Instance.strategyMission.targetCount = strategyMissionData[4];
                Informations.Instance.strategyMission.targetCount2 = strategyMissionData[5];
                Informations.Instance.strategyMission.monthLimit = strategyMissionData[6];
                Informations.Instance.strategyMission.successType = strategyMissionData[7];
                Informations.Instance.strategyMission.successCount = strategyMissionData[8];
                Informations.Instance.strategyMission.failType = strategyMissionData[9];
                Informations.Instance.strategyMission.failCount = strategyMissionData[10];
            }
        }
    }

    /// <summary>
    /// Writes all 20 entries of customCommanderTable under tags CustomCo0 to CustomCo19. The name,
    /// info and speech fields are stored here as raw strings, not as language ids. The id field is
    /// not written; LoadCustomCommander sets it from the index.
    /// </summary>
    public static void SaveCustomCommander()
    {
        using (ES2Writer es2Writer = ES2Writer.Create("customCommander.cg2"))
        {
            for (int i = 0; i < 20; i++)
            {
                // Each of the 20 table entries must be non-null, since its fields are read
                // directly.
                CustomCommander customCommander = Informations.Instance.customCommanderTable[i];
                es2Writer.Write<int>(customCommander.figure, "CustomCo" + i.ToString() + "Figure");
                es2Writer.Write<string>(customCommander.name, "CustomCo" + i.ToString() + "Name");
                es2Writer.Write<string>(customCommander.info, "CustomCo" + i.ToString() + "Info");
                es2Writer.Write<int>(customCommander.personality, "CustomCo" + i.ToString() + "Personality");
                es2Writer.Write<int>(customCommander.levelUpType, "CustomCo" + i.ToString() + "LevelUpType");
                es2Writer.Write<int>(customCommander.military, "CustomCo" + i.ToString() + "Military");
                es2Writer.Write<int>(customCommander.intellect, "CustomCo" + i.ToString() + "Intellect");
                es2Writer.Write<int>(customCommander.admin, "CustomCo" + i.ToString() + "Admin");
                es2Writer.Write<int>(customCommander.talent, "CustomCo" + i.ToString() + "Talent");
                es2Writer.Write<int>(customCommander.strategy, "CustomCo" + i.ToString() + "Strategy");
                es2Writer.Write<int>(customCommander.tactics, "CustomCo" + i.ToString() + "Tactics");
                es2Writer.Write<int>(customCommander.flagUnit, "CustomCo" + i.ToString() + "FlagUnit");
                // The tag spelling "StratgeySpeeking" is matched exactly by LoadCustomCommander;
                // renaming it on one side only would break loading.
                es2Writer.Write<string>(customCommander.stratgeySpeeking, "CustomCo" + i.ToString() + "StratgeySpeeking");
                es2Writer.Write<string>(customCommander.tacticsSpeaking, "CustomCo" + i.ToString() + "TacticsSpeaking");
                es2Writer.Write<int>(customCommander.faveourUnitFirst, "CustomCo" + i.ToString() + "FaveourUnitFirst");
                es2Writer.Write<int>(customCommander.faveourUnitSecond, "CustomCo" + i.ToString() + "FaveourUnitSecond");
            }
            es2Writer.Save();
        }
    }

    /// <summary>
    /// Either branch replaces all 20 table entries with new CustomCommander objects whose id equals
    /// their index. With the file, each entry is filled from its tags. Without it, each entry has
    /// only its id set and its other fields keep the type's defaults.
    /// </summary>
    public static void LoadCustomCommander()
    {
        string name = "customCommander.cg2";
        if (File.Exists(Application.persistentDataPath + "/" + name))
        {
            using (ES2Reader es2Reader = ES2Reader.Create(name))
            {
                for (int i = 0; i < 20; i++)
                {
                    // A new object per index means nothing from the previous table entry carries
                    // over into the loaded one.
                    CustomCommander customCommander = new CustomCommander();
                    customCommander.id = i;
                    customCommander.figure = es2Reader.Read<int>("CustomCo" + i.ToString() + "Figure");
                    customCommander.name = es2Reader.Read<string>("CustomCo" + i.ToString() + "Name");
                    customCommander.info = es2Reader.Read<string>("CustomCo" + i.ToString() + "Info");
                    customCommander.personality = es2Reader.Read<int>("CustomCo" + i.ToString() + "Personality");
                    customCommander.levelUpType = es2Reader.Read<int>("CustomCo" + i.ToString() + "LevelUpType");
                    customCommander.military = es2Reader.Read<int>("CustomCo" + i.ToString() + "Military");
                    customCommander.intellect = es2Reader.Read<int>("CustomCo" + i.ToString() + "Intellect");
                    customCommander.admin = es2Reader.Read<int>("CustomCo" + i.ToString() + "Admin");
                    customCommander.talent = es2Reader.Read<int>("CustomCo" + i.ToString() + "Talent");
                    customCommander.strategy = es2Reader.Read<int>("CustomCo" + i.ToString() + "Strategy");
                    customCommander.tactics = es2Reader.Read<int>("CustomCo" + i.ToString() + "Tactics");
                    customCommander.flagUnit = es2Reader.Read<int>("CustomCo" + i.ToString() + "FlagUnit");
                    customCommander.stratgeySpeeking = es2Reader.Read<string>("CustomCo" + i.ToString() + "StratgeySpeeking");
                    customCommander.tacticsSpeaking = es2Reader.Read<string>("CustomCo" + i.ToString() + "TacticsSpeaking");
                    customCommander.faveourUnitFirst = es2Reader.Read<int>("CustomCo" + i.ToString() + "FaveourUnitFirst");
                    customCommander.faveourUnitSecond = es2Reader.Read<int>("CustomCo" + i.ToString() + "FaveourUnitSecond");
                    Informations.Instance.customCommanderTable[i] = customCommander;
                }
            }
        }
        else
        {
            // With no file, the table is reset to 20 default entries, so older data in the table
            // is discarded.
            for (int j = 0; j < 20; j++)
            {
                CustomCommander defaultCommander = new CustomCommander();
                defaultCommander.id = j;
                Informations.Instance.customCommanderTable[j] = defaultCommander;
            }
        }
    }
}
