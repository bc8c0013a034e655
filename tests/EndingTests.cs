/*
 * Starts a campaign as faction 3 and ends months one at a time. After two months, faction 4 has
 * not yet declared war on faction 1. The third month's end must show the envoys, the declaration
 * and the loss of 50 relations, after which each faction lists the other as an enemy.
 */
using Xunit;

// T41: the AI's envoys at the end of a month.
public class EndingTests : Play
{
    static Faction F(int id) => Informations.Instance.GetFaction(id);

    [Fact]
    public void T41_SolarConcordEnvoysDeclareWarInTheThirdMonth()
    {
        NewCampaign(3);   // the Frontier League
        EndMonth();
        EndMonth();
        Assert.DoesNotContain(1, F(4).enemies);
        string seen = EndMonth();
        Assert.Contains("talkText: Marshal of the Frontier, envoys from Solar Concord have arrived.", seen);
        Assert.Contains("talkText: Marshal of the Frontier, Solar Concord declares war on you.", seen);
        Assert.Contains("talkText: Solar Concord declared war on us. Relations -50.", seen);
        Assert.Contains(1, F(4).enemies);
        Assert.Contains(4, F(1).enemies);
        NoErrors();
    }
}
