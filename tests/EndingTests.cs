using Xunit;

// T41: the AI's envoys at the end of a month.
public class EndingTests : Play
{
    static Faction F(int id) => Informations.Instance.GetFaction(id);

    [Fact]
    public void T41_FrontierLeagueEnvoysDeclareWarInTheThirdMonth()
    {
        NewCampaign();
        EndMonth();
        EndMonth();
        Assert.DoesNotContain(4, F(1).enemies);
        string seen = EndMonth();
        Assert.Contains("talkText: First Consul, envoys from Frontier League have arrived.", seen);
        Assert.Contains("talkText: First Consul, Frontier League declares war on you.", seen);
        Assert.Contains("talkText: Frontier League declared war on us. Relations -50.", seen);
        Assert.Contains(4, F(1).enemies);
        Assert.Contains(1, F(4).enemies);
        NoErrors();
    }
}
