using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WarTests2 : Play
{
    State Map => CurrentState("StrategyController");
    static void Log(string s) => File.AppendAllText("/tmp/jwar2/log.txt", s + "\n");

    [Fact]
    public void Explore()
    {
        AttackOrison();
        Do("click dialogueCtrl/checkButton", "wait 4", "click dialogueCtrl/okButton", "wait 2");
        for (int i = 0; i < 10 && !(Map is StrategyMainState && Informations.Instance.battleReport == null); i++)
            Do("key MouseLeftButton", "wait 2");
        EndMonth();
        Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
        ClickTile(72, 44);
        Planet orison = Informations.Instance.GetPlanet(7);
        Fleet f = Informations.Instance.GetFaction(1).fleets.First(x => x.commander == 3);
        Log($"def {orison.defense} assault {f.TotalAssault} bomb {f.TotalBombing} res {orison.GetAssaultResult(f)} fleetpower {f.TotalPower}");
        foreach (var fl in Informations.Instance.GetFaction(1).fleets) Log($"fleet {fl.commander} at {fl.point.x},{fl.point.y} assault {fl.TotalAssault} bomb {fl.TotalBombing} nuc {fl.Nuclear}");
    }
}
