using System.Linq;
using Xunit;

// T07 a siege carried to the end.
public class SiegeTests : Play
{
    // WinAtOrison, then the fleet flies onto Orison the next month.
    void OntoOrison()
    {
        WinAtOrison();
        // EndMonth refreshes the fleet's turn so it can fly onto Orison.
        EndMonth();
        Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
        ClickTile(72, 44);
    }

    [Fact]
    public void T07_BombingEveryMonthTakesTheUnclaimedPlanet()
    {
        OntoOrison();
        Planet orison = Informations.Instance.GetPlanet(7);
        Faction player = Informations.Instance.GetFaction(1);
        string screen = "";
        for (int month = 0; month < 4; month++)
        {
            // In the first month the fleet is already over Orison from OntoOrison.
            if (month > 0)
            {
                EndMonth();
                Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
                ClickTile(72, 44);   // stays over Orison: its commands
            }
            // 200, 150, 100, 50 before the four bombings; the fourth brings the defence to 0 and
            // takes the planet.
            Assert.Equal(200 - 50 * month, orison.defense);   // no recovery while besieged
            screen += Do("click FleetMenuCtrl/normalCaptureButton", "wait 1", "click captureCtrl/bombingButton", "wait 3");
            screen += ReadUntilTheMap();
        }
        Assert.Contains("Orison was bombed. Defence -50. Destroyed on Orison:", screen);   // the first bombing also razed a building
        Assert.Contains("Orison is ours now.", screen);
        Assert.Equal((0, 1, 1), (orison.defense, orison.faction, orison.HQlevel));
        Assert.Contains(7, player.planets);
        // Commander 3's fleet has used its turn after the final bombing.
        Assert.True(player.fleets.First(f => f.commander == 3).actOver);
        NoErrors();
    }
}
