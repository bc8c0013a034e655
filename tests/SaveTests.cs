/*
 * Tests the start screen's custom commander editor and the save and load screen against the files
 * written under dataPath. Restart is used to show that a custom commander, a quick-save slot or a
 * whole saved game survives a new start. World and its helpers turn every faction, fleet, planet
 * and commander into one text line each. A save made before a restart can then be compared with
 * the game loaded after it, line for line.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// S06 custom commander editor, S07 saving and loading a game, S08 the quick-save slot.
public class SaveTests : Play
{
    /// <summary>
    /// Reads the in-memory table entry, so changes show up without reading the file.
    /// </summary>
    CustomCommander Slot(int i) => Informations.Instance.customCommanderTable[i];

    [Fact]
    public void S06_CustomCommanderIsWrittenAndReadBackAtTheNextStart()
    {
        FirstRun();
        Do("click customButton");
        // The tens-up click raises personality from its default of 50 to 60, the value checked
        // after the restart.
        MakeCommander(0, "Orla Venn", "click customCoCtrl/editTensUpButton");
        Assert.IsType<StartCustomCoMainState>(CurrentState("StartGame"));
        Assert.True(File.Exists(Path.Combine(dataPath, "customCommander.cg2")));

        // After the restart, the commander can only come back through customCommander.cg2.
        Restart();
        Assert.Equal(("Orla Venn", 2, 270, 60), (Slot(0).name, Slot(0).figure, Slot(0).flagUnit, Slot(0).personality));
        Assert.Contains("customCommanderButtons[0]/commanderName: Orla Venn", Do("click customButton"));
        NoErrors();
    }

    [Fact]
    public void S06_OkNeedsPortraitFlagshipAndANameOtherThanThePlaceholder()
    {
        FirstRun();
        // The name typed is the editor's own placeholder, menu entry 6084, which does not count as
        // a name.
        Do("click customButton", "click customCoCtrl/newButton", "type customCoCtrl/nameInputFiled " + LanguageCollect.Instance.GetMenuName(6084));
        Assert.Contains("Needs a portrait, a flagship and a name.", Do("click customCoCtrl/editOKButton"));
        // A refused OK leaves the slot empty and writes no file.
        Assert.Equal("", Slot(0).name);
        Assert.IsType<StartCustomEditState>(CurrentState("StartGame"));
        Assert.False(File.Exists(Path.Combine(dataPath, "customCommander.cg2")));
        NoErrors();
    }

    [Fact]
    public void S06_PortraitInUseCannotBeChosenTwice()
    {
        FirstRun();
        Do("click customButton");
        MakeCommander(0, "Orla Venn");
        // Slot 1 asks for the portrait already taken by slot 0.
        Do("click customCoCtrl/customCommanderButtons[1]", "click customCoCtrl/newButton", "click customCoCtrl/replacePortraitButton");
        Assert.Contains("customPortraitButton(Clone)/inUseText: In use", Do("show"));
        Do("click customCoCtrl/portraitsBack/customPortraitButton(Clone)[1]", "click customCoCtrl/choosePortraitOKButton");
        Assert.IsType<StartCustomChoosePortraitState>(CurrentState("StartGame"));
        // The OK is refused: the state stays in portrait choice and slot 1 keeps figure 0.
        Assert.Equal(0, Slot(1).figure);
        NoErrors();
    }

    [Fact]
    public void S06_HistoricalPortraitCopiesTheCommanderOnlyWhenAsked()
    {
        FirstRun();
        // Cancelling the copy prompt keeps the historical portrait but leaves the name empty.
        Do("click customButton", "click customCoCtrl/newButton", "click customCoCtrl/replacePortraitButton", "click customCoCtrl/tagHistoricalButton",
            "click customCoCtrl/portraitsBack/customPortraitButton(Clone)[0]", "click customCoCtrl/choosePortraitOKButton", "click startCheckCtrl/cancelButton");
        Assert.True(Slot(0).figure > 0);
        Assert.Equal("", Slot(0).name);

        Do("click customCoCtrl/editBackButton", "click startCheckCtrl/OKButton", "click customCoCtrl/newButton", "click customCoCtrl/replacePortraitButton",
            "click customCoCtrl/tagHistoricalButton", "click customCoCtrl/portraitsBack/customPortraitButton(Clone)[0]",
            "click customCoCtrl/choosePortraitOKButton", "click startCheckCtrl/OKButton");
        // The copy is checked against the commander linked through the figure's historyCoId.
        Commander copied = Informations.Instance.GetCommander(Informations.Instance.GetCustomFigure(Slot(0).figure).historyCoId);
        Assert.Equal((LanguageCollect.Instance.GetMenuName(copied.name), copied.flagUnit, copied.military), (Slot(0).name, Slot(0).flagUnit, Slot(0).military));
        NoErrors();
    }

    [Fact]
    public void S06_EditBackAndDeleteAskFirst()
    {
        FirstRun();
        Do("click customButton");
        MakeCommander(0, "Orla Venn");
        // Ones-up takes personality from 50 to 51. Cancelling the back prompt stays in the editor
        // with the change still made.
        Do("click customCoCtrl/editButton", "click customCoCtrl/editOnesUpButton", "click customCoCtrl/editBackButton", "click startCheckCtrl/cancelButton");
        Assert.Equal(51, Slot(0).personality);
        Do("click customCoCtrl/editBackButton", "click startCheckCtrl/OKButton");
        // Confirming back discards the edit and restores 50.
        Assert.Equal(50, Slot(0).personality);

        Do("click customCoCtrl/deleteButton", "click startCheckCtrl/cancelButton");
        Assert.Equal("Orla Venn", Slot(0).name);
        Do("click customCoCtrl/deleteButton", "click startCheckCtrl/OKButton");
        // The deletion is checked after a restart, so it must have reached the file.
        Restart();
        Assert.Equal(0, Slot(0).figure);
        NoErrors();
    }

    [Fact]
    public void S07_EmptyAndForeignSlotsCannotBeLoaded()
    {
        FirstRun();
        // A config file copied in as savedata2 gives a slot whose data is not a save.
        File.Copy(Path.Combine(dataPath, "config.cg2"), Path.Combine(dataPath, "savedata2.cg2"));
        Assert.Contains("slots[2]/nodataText: " + LanguageCollect.Instance.GetMenuName(3935), Do("click continueButton"));
        Assert.Contains("This slot is empty.", Do("click loadCtrl/slots[0]"));
        // Loading an empty or foreign slot leaves the start scene and the continue state as they
        // were.
        Do("click loadCtrl/saveLoadButton", "wait 2");
        Assert.Contains(LanguageCollect.Instance.GetMenuName(3936), Do("click loadCtrl/slots[2]"));
        Do("click loadCtrl/saveLoadButton", "wait 2");
        Assert.Equal("StartGame", Engine.CurrentScene);
        Assert.IsType<StartContinueState>(CurrentState("StartGame"));
        Do("key MouseRightButton");
        Assert.IsType<StartMainState>(CurrentState("StartGame"));
        NoErrors();
    }

    [Fact]
    public void S08_QuickSlotIsKeptInConfigForTheNextStart()
    {
        FirstRun();
        // Marking slot 3 stores it in Controller.quickSaveSlot and moves the marker away from slot
        // 1.
        Do("click continueButton", "click loadCtrl/slots[3]", "click loadCtrl/setQuickButton");
        Assert.Equal(3, Controller.quickSaveSlot);
        Assert.True(Get<SaveLoadUIController>("loadCtrl").slots[3].quick.activeSelf);
        Assert.False(Get<SaveLoadUIController>("loadCtrl").slots[1].quick.activeSelf);

        Restart();
        Assert.Equal(3, Controller.quickSaveSlot);
        NoErrors();
    }

    [Fact]
    public void S08_QuickButtonIsHiddenForTheAutosaveAndTheCurrentQuickSlot()
    {
        FirstRun();
        // Slot 0 is the autosave and slot 1 the quick slot at first, so only slot 2 offers the
        // button.
        Do("click continueButton", "click loadCtrl/slots[0]");
        Assert.False(Shown("loadCtrl/setQuickButton"));
        Do("click loadCtrl/slots[1]");
        Assert.False(Shown("loadCtrl/setQuickButton"));
        Do("click loadCtrl/slots[2]");
        Assert.True(Shown("loadCtrl/setQuickButton"));
        NoErrors();
    }

    // S07 and the save round trip: what RecordController.SaveGame writes, Continue loads after a fresh start, into the
    // strategy scene.
    [Fact]
    public void S07_ContinueLoadsASavedGameWithItsFactionsPlanetsCommandersAndFleets()
    {
        NewCampaign();
        int fleets = Informations.Instance.GetFaction(Controller.playFaction).fleets.Count;
        EndMonth();
        // Ending the month writes the autosave in slot 0, moves to month 26 and leaves the player
        // one fleet more.
        Assert.True(File.Exists(Path.Combine(dataPath, "savedata0.cg2")));
        Assert.Equal(26, Controller.month);
        Assert.Equal(fleets + 1, Informations.Instance.GetFaction(Controller.playFaction).fleets.Count);
        SaveTo(2);
        // The snapshot is taken right after saving to slot 2, so it matches what the file holds.
        List<string> saved = World();

        Restart();
        Assert.Contains("slots[2]/factionName: Solar Concord", Do("click continueButton"));
        Do("click loadCtrl/slots[2]", "click loadCtrl/saveLoadButton", "wait 5");
        Assert.Equal("Strategy", Engine.CurrentScene);
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        Assert.Equal(26, Controller.month);
        // Every line of the loaded world must equal the saved one, in the same order.
        Assert.Equal(saved, World());
        NoErrors();
    }

    // The factions, planets, commanders and fleets, one line each, in the fields that a save holds.
    static List<string> World()
    {
        Informations info = Informations.Instance;
        var lines = new List<string>();
        // Factions are numbered from 0, while planets and commanders below are numbered from 1.
        // Commander ids with no commander are skipped.
        for (int i = 0; i < Informations.factionNum; i++)
        {
            Faction f = info.GetFaction(i);
            lines.Add("faction " + i + Fields(f, "name", "factionStatus", "factionFlag", "leader", "prestige", "gold", "supply", "learningPoint",
                "alienKnowledge", "lifeGene", "essence", "chips", "suzerain", "vassals", "allies", "enemies", "relationTable", "capital",
                "alienUnlocked", "influence", "planets") + " policies " + string.Join(",", f.policyStatus.Select(p => p.learned + "/" + p.learningTime)));
            // Fleets are ordered by commander so the lines do not depend on the order of the fleet
            // list.
            foreach (Fleet fleet in f.fleets.OrderBy(x => x.commander))
                lines.Add("fleet" + Fields(fleet, "commander", "faction", "lost", "point", "status", "hateFleet", "actOver", "rebelPlanet", "deadPoint",
                    "isSleep", "dir", "breedingUsed", "strategyPoint", "fromFaction", "moveBackPoint")
                    + " units " + string.Join(",", fleet.units.Select(u => u.Mold + "/" + u.Exp + "/" + u.power + "/" + u.energy + "/" + u.flagShip)));
        }
        for (int i = 1; i <= Informations.planetNum; i++)
            lines.Add("planet " + i + Fields(info.GetPlanet(i), "faction", "isWasteland", "defense", "resistance", "labourPoint", "HQlevel",
                "orbitalBuilding", "orbitalBuildingLevel", "orbitalDefense", "orbitalMine", "surfaceBuilding", "surfaceBuildingLevel",
                "surfaceDefense", "shipProduced", "armProduced", "laborSetting"));
        for (int i = 1; i <= Informations.commanderNum; i++)
            if (info.GetCommander(i) != null)
                lines.Add("commander " + i + Fields(info.GetCommander(i), "military", "intellect", "admin", "skills", "breeding", "star", "exp"));
        return lines;
    }

    /// <summary>
    /// Type.GetField(string) finds only public fields. A misspelt or non-public name gives null,
    /// and GetValue then throws, which fails the test.
    /// </summary>
    static string Fields(object o, params string[] names) =>
        string.Concat(names.Select(n => " " + n + "=" + Text(o.GetType().GetField(n).GetValue(o))));

    /// <summary>
    /// Turns a field value into text that compares equal across a reload.
    /// </summary>
    static string Text(object v)
    {
        if (v is BiasPoint p) return p.x + ":" + p.y;
        // Dictionary keys are sorted, so order does not matter. The keys must be mutually
        // comparable or OrderBy throws.
        if (v is IDictionary d) return string.Join(",", d.Keys.Cast<object>().OrderBy(k => k).Select(k => k + ">" + d[k]));
        // Strings are skipped here because they are enumerable too and would come out as bracketed
        // characters.
        if (v is IEnumerable e && !(v is string)) return "[" + string.Join(",", e.Cast<object>()) + "]";
        // Concatenating with an empty string turns null into an empty string.
        return v + "";
    }
}
